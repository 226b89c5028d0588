// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui.RootComponent (a root component of MAUI's
// BlazorWebView).
namespace Microsoft.AspNetCore.Components.WebView.Maui;

/// <summary>
/// A Razor component put into the host page at a CSS selector.
/// </summary>
public class RootComponent
{
    /// <summary>
    /// CSS selector of the host page element the component replaces (e.g. #app).
    /// </summary>
    public string? Selector { get; set; }

    /// <summary>
    /// The component's type.
    /// </summary>
    public Type? ComponentType { get; set; }

    /// <summary>
    /// Parameters given to the component, or null for none.
    /// </summary>
    public IDictionary<string, object?>? Parameters { get; set; }
}
