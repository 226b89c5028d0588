// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui.BlazorWebView (MAUI's Blazor web view control).
// The control only holds what the XAML sets; BlazorWebViewHandler does the web view's work.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

/// <summary>
/// A MAUI view that shows Razor components in a web view.
/// </summary>
public class BlazorWebView : View
{
    /// <summary>
    /// Path of the host page, relative to the application (e.g. wwwroot/index.html); its folder is the
    /// content root of the static files.
    /// </summary>
    public string? HostPage { get; set; }

    /// <summary>
    /// The root components put into the host page.
    /// </summary>
    public RootComponentsCollection RootComponents { get; } = new();
}

/// <summary>
/// The root components of a <see cref="BlazorWebView"/>.
/// </summary>
public class RootComponentsCollection : ObservableCollection<RootComponent>
{
}
