// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui.BlazorWebViewHandler: instead of a native web view
// its platform view is a LoopbackWebView, served to a browser on this machine.
using Microsoft.Maui;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

/// <summary>
/// Runs a <see cref="BlazorWebView"/> when the platform creates its handler, and stops it when the
/// handler is disconnected.
/// </summary>
public class BlazorWebViewHandler : ViewHandler<BlazorWebView, LoopbackWebView>
{
    /// <summary>
    /// The view has no properties to map after start.
    /// </summary>
    public static readonly PropertyMapper<BlazorWebView, BlazorWebViewHandler> BlazorWebViewMapper = new();

    /// <summary>
    /// Creates the handler.
    /// </summary>
    public BlazorWebViewHandler() : base(BlazorWebViewMapper)
    {
    }

    /// <inheritdoc />
    protected override LoopbackWebView CreatePlatformView()
    {
        var services = MauiContext!.Services;
        return new LoopbackWebView(services, services.GetRequiredService<IDispatcher>(), VirtualView);
    }

    /// <inheritdoc />
    protected override void ConnectHandler(LoopbackWebView platformView)
    {
        base.ConnectHandler(platformView);
        platformView.Start();
    }

    /// <inheritdoc />
    protected override void DisconnectHandler(LoopbackWebView platformView)
    {
        Stop(platformView);
        base.DisconnectHandler(platformView);
    }

    // Disposing the components needs the UI thread, so the stop must not block it; as an async void
    // operation it is one the UI thread's context waits for before the application ends.
    private static async void Stop(LoopbackWebView platformView)
    {
        await platformView.StopAsync();
    }
}
