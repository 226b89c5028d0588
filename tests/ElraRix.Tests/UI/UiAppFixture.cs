using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Tests.UI;

/// <summary>
/// The program as it starts (MauiProgram.CreateMauiApp: settings, migrations, built-in plug-ins,
/// workers) in a scratch HOME; each test renders through a bUnit context whose services come from
/// a scope of the program's provider, as the web view's components do.
/// </summary>
public sealed class UiAppFixture : IDisposable
{
    public UiAppFixture()
    {
        var home = Path.Combine(Path.GetTempPath(), "elrarix-ui-" + Guid.NewGuid().ToString("N"));
        // Without these folders .NET reports empty ApplicationData/MyDocuments paths on Linux.
        Directory.CreateDirectory(Path.Combine(home, ".config"));
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        previousHome = Environment.GetEnvironmentVariable("HOME");
        previousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        App = global::ElraRix.MauiProgram.CreateMauiApp();
    }

    private readonly string? previousHome;
    private readonly string? previousConfigHome;

    public Microsoft.Maui.Hosting.MauiApp App { get; }

    public BunitContext NewContext()
    {
        var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        ctx.Services.AddFallbackServiceProvider(App.Services.CreateScope().ServiceProvider);
        return ctx;
    }

    /// <summary>Renders the app's root component at the given address.</summary>
    public static IRenderedComponent<global::ElraRix.Shared.Routes> Open(BunitContext ctx, string address)
    {
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(address);
        return ctx.Render<global::ElraRix.Shared.Routes>();
    }

    /// <summary>The input, select or text area under the label whose text starts with the given one.</summary>
    public static AngleSharp.Dom.IElement Field<T>(IRenderedComponent<T> cut, string label) where T : Microsoft.AspNetCore.Components.IComponent =>
        cut.FindAll("label").First(l => l.TextContent.Trim().StartsWith(label)).ParentElement!
            .QuerySelector("input, select, textarea")!;

    /// <summary>A scope of the program's services, for arranging and checking data.</summary>
    public T Service<T>() where T : notnull => App.Services.CreateScope().ServiceProvider.GetRequiredService<T>();

    public void Dispose()
    {
        App.Services.GetRequiredService<global::ElraRix.Services.BackgroundServiceManager>()
            .StopAllServicesAsync().GetAwaiter().GetResult();
        (App as IDisposable)?.Dispose();
        Environment.SetEnvironmentVariable("HOME", previousHome);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfigHome);
    }
}

// Alone: the tests set HOME for the process and one moves the build date of the expiry check.
[CollectionDefinition("UI", DisableParallelization = true)]
public sealed class UiCollection : ICollectionFixture<UiAppFixture>
{
}
