/*
 * Runs the built-in plug-in from its stored configuration row to a loaded, scanning plug-in, using
 * the program's own services. Registration first creates the row. Saves and toggles through
 * IPluginConfigurationService must then show up in IPluginManager: the loaded instance, its
 * settings and its removal. Priority sets the order of rows, and plug-in names must be unique.
 */
using System.Text.Json;
using ElraRix.Data;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Scanners;

namespace ElraRix.Tests.Worker;

/// <summary>
/// Plug-in rows through IPluginConfigurationService, with the built-in plug-in registered and
/// loaded by the program's own services.
/// </summary>
public sealed class PluginConfigurationTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own database and folder, and
    /// Dispose removes them.
    /// </summary>
    private readonly WorkerTestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task SaveAndToggle_ReachLoadedPlugin_PriorityOrdersRows()
    {
        // Starting the registration service creates the built-in plug-in's row, which is the only
        // row at that point.
        await _host.Get<BuiltInPluginRegistrationService>().StartAsync(default);
        var plugins = _host.Get<IPluginConfigurationService>();
        var manager = _host.Get<IPluginManager>();
        var row = Assert.Single(await plugins.GetAllConfigurationsAsync());
        row.ConfigurationJson = JsonSerializer.Serialize(new { SourceDirectory = _host.Dir });
        await plugins.SaveConfigurationAsync(row);

        // A toggle returns true for an existing id and loads the plug-in into the manager.
        Assert.True(await plugins.TogglePluginAsync(row.Id, true));
        Assert.True(manager.GetPlugin(row.PluginName)!.IsEnabled);

        // The local row still holds the value read before the toggle, so it is set to match before
        // it is saved again.
        row.IsEnabled = true;
        row.ConfigurationJson = JsonSerializer.Serialize(new { SourceDirectory = _host.Dir, ProcessedFolder = "Zaimportowane2" });
        await plugins.SaveConfigurationAsync(row);
        File.WriteAllText(Path.Combine(_host.Dir, "jpk.xml"), "<JPK><Naglowek/><Podmiot1/></JPK>");
        // The changed ProcessedFolder must reach the plug-in that is already loaded: the scanned
        // file is moved into Zaimportowane2.
        Assert.Equal(0, Assert.Single(await manager.ScanAllPluginsAsync()).InvoicesFailed);
        Assert.True(File.Exists(Path.Combine(_host.Dir, "Zaimportowane2", "jpk.xml")));

        Assert.True(await plugins.TogglePluginAsync(row.Id, false));
        // Disabling unloads the plug-in, and an unknown id (999) returns false instead of
        // throwing.
        Assert.Null(manager.GetPlugin(row.PluginName));
        Assert.False((await plugins.GetConfigurationByNameAsync(row.PluginName))!.IsEnabled);
        Assert.False(await plugins.TogglePluginAsync(999, true));

        await plugins.SaveConfigurationAsync(new KsefScannerPluginConfiguration { PluginName = "Zewnetrzny", AssemblyPath = "x.dll", ClassName = "X.Plugin", Priority = 50 });
        Assert.True(await plugins.UpdatePriorityAsync(row.Id, 60));
        Assert.False(await plugins.UpdatePriorityAsync(999, 1));
        // The rows are ordered by ascending priority: 50 for Zewnetrzny comes before 60 for the
        // built-in plug-in.
        Assert.Equal(new[] { "Zewnetrzny", row.PluginName }, (await plugins.GetAllConfigurationsAsync()).Select(c => c.PluginName));

        // A second row with an existing PluginName is refused, even when its assembly and class
        // differ.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            plugins.SaveConfigurationAsync(new KsefScannerPluginConfiguration { PluginName = "Zewnetrzny", AssemblyPath = "y.dll", ClassName = "Y.Plugin" }));
    }
}
