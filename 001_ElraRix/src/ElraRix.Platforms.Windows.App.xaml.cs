/*
 * Builds the app's single window around MainPage and ties the background services' shutdown to the
 * Windows tray icon. CreateWindow resolves the shared BackgroundServiceManager and sets up a
 * TrayService with the start-minimized flag. Services are stopped and the tray disposed either
 * from the window's Destroying event, only once the tray reports it is exiting, or from CleanUp.
 * Errors from stopping are swallowed in both places.
 */
#pragma warning disable

#nullable enable

using Microsoft.Extensions.DependencyInjection;

namespace ElraRix
{
    public partial class App : global::Microsoft.Maui.Controls.Application
    {
        private global::ElraRix.Platforms.Windows.TrayService _trayService = null !;
        private global::ElraRix.Services.BackgroundServiceManager _backgroundServiceManager = null !;
        public App()
        {
            this.InitializeComponent();
        }

        protected override global::Microsoft.Maui.Controls.Window CreateWindow(global::Microsoft.Maui.IActivationState activationState)
        {
            var window = new global::Microsoft.Maui.Controls.Window(new global::ElraRix.MainPage())
            {
                Title = "ElraRix"
            };

            // The null-forgiving operator hides a possible null when no provider or registration
            // is found; the later is-not-null checks cover that case.
            _backgroundServiceManager = global::Microsoft.Maui.IPlatformApplication.Current?.Services.GetService<global::ElraRix.Services.BackgroundServiceManager>()!;
            _trayService = new global::ElraRix.Platforms.Windows.TrayService();
            var startMinimizedToTray = global::ElraRix.WinUI.App.StartMinimizedToTray;
            _trayService.Initialize(window, startMinimizedToTray);

            // Destroying without IsExiting does nothing here. As an async lambda, the handler
            // returns to the event's raiser at the first await while StopAllServicesAsync keeps
            // running.
            window.Destroying += async (s, e) =>
            {
                if (_trayService is not null && _trayService.IsExiting)
                {
                    if (_backgroundServiceManager is not null)
                    {
                        try
                        {
                            await _backgroundServiceManager.StopAllServicesAsync();
                        }
                        catch (global::System.Exception)
                        {
                        }
                    }

                    _trayService?.Dispose();
                }
            };

            return window;
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            if (_backgroundServiceManager is not null)
            {
                try
                {
                    // CleanUp is synchronous, so the stop is waited for by blocking on GetResult.
                    _backgroundServiceManager.StopAllServicesAsync().GetAwaiter().GetResult();
                }
                catch (global::System.Exception)
                {
                }
            }

            _trayService?.Dispose();
        }
    }
}
