// Stand-in for Microsoft.Maui.MauiWinUIApplication (MAUI's WinUI platform): on launch it builds the MauiApp,
// sets MAUI's dispatcher, creates the window through the application, starts the window's Blazor web views
// and shows the window; when the window closes it raises the window's Destroying and ends the application.
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;

namespace Microsoft.Maui
{
    /// <summary>
    /// Base of the Windows application object of a MAUI app.
    /// </summary>
    public abstract class MauiWinUIApplication : Microsoft.UI.Xaml.Application, IPlatformApplication
    {
        private MauiApp? _mauiApp;

        /// <summary>
        /// Builds the app (MauiProgram.CreateMauiApp).
        /// </summary>
        protected abstract MauiApp CreateMauiApp();

        /// <summary>
        /// The app's services.
        /// </summary>
        public IServiceProvider Services { get; protected set; } = null!;

        /// <summary>
        /// The MAUI application.
        /// </summary>
        public IApplication Application { get; protected set; } = null!;

        /// <inheritdoc />
        protected override void OnLaunched(Microsoft.UI.Xaml.LaunchActivatedEventArgs args)
        {
            DispatcherProvider.SetCurrent(UiThread!);
            IPlatformApplication.Current = this;

            _mauiApp = CreateMauiApp();
            Services = _mauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();

            var windowScope = Services.CreateScope();
            var context = new MauiContext(windowScope.ServiceProvider);
            var window = Application.CreateWindow(new ActivationState(context));

            var windowHandler = new HostWindowHandler();
            windowHandler.SetMauiContext(context);
            window.Handler = windowHandler;
            var platformWindow = windowHandler.PlatformView;

            // The window's content: the web views are the part of it this host can show.
            var webViews = ((IVisualTreeElement)window).GetVisualTreeDescendants().OfType<BlazorWebView>().ToList();
            foreach (var webView in webViews)
            {
                var handler = webView.ToHandler(context);
                platformWindow.ContentAddress ??= ((LoopbackWebView)handler.PlatformView!).Address;
            }

            platformWindow.Closed += (s, e) =>
            {
                window.Destroying();
                foreach (var webView in webViews)
                {
                    webView.Handler?.DisconnectHandler();
                }
                windowScope.Dispose();
                Exit();
            };

            window.Created();
            platformWindow.Activate();
            window.Activated();
        }

        internal override void OnExited()
        {
            _mauiApp?.Dispose();
        }

        /// <summary>
        /// Connects a MAUI window to its platform window.
        /// </summary>
        private sealed class HostWindowHandler : ElementHandler<IWindow, Microsoft.UI.Xaml.Window>
        {
            private static readonly PropertyMapper<IWindow, HostWindowHandler> Mapper = new()
            {
                [nameof(IWindow.Title)] = (handler, window) => handler.PlatformView.Title = window.Title ?? "",
            };

            public HostWindowHandler() : base(Mapper)
            {
            }

            protected override Microsoft.UI.Xaml.Window CreatePlatformElement() => new();
        }
    }
}
