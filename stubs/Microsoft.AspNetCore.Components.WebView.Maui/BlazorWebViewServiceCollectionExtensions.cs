// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui's AddMauiBlazorWebView and its XAML namespace
// mapping.
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Maui.Hosting;

[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.AspNetCore.Components.WebView.Maui")]

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Registers the Blazor web view with a MAUI application.
/// </summary>
public static class BlazorWebViewServiceCollectionExtensions
{
    /// <summary>
    /// Adds the services the components need (Microsoft.AspNetCore.Components.WebView) and the handler that
    /// runs <see cref="BlazorWebView"/>.
    /// </summary>
    public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services)
    {
        services.AddBlazorWebView();
        services.ConfigureMauiHandlers(handlers => handlers.AddHandler<BlazorWebView, BlazorWebViewHandler>());
        return services;
    }
}
