using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ElraRix.Data;

namespace ElraRix.WorkerLib.Scanners;

/// <summary>
/// Interface for managing scanner plugins
/// </summary>
public interface IPluginManager
{
    /// <summary>
    /// Loads all enabled plugins from database configuration
    /// </summary>
    Task LoadAllPluginsAsync();
    
    /// <summary>
    /// Loads a specific plugin
    /// </summary>
    /// <param name="config">Plugin configuration from database</param>
    /// <param name="skipValidation">Skip validation</param>
    /// <returns>True if loaded successfully</returns>
    Task<bool> LoadPluginAsync(KsefScannerPluginConfiguration config, bool skipValidation = false);
    
    /// <summary>
    /// Reloads a plugin (unload and load again)
    /// </summary>
    /// <param name="configId">Configuration ID</param>
    /// <returns>True if reloaded successfully</returns>
    Task<bool> ReloadPluginAsync(int configId);
    
    /// <summary>
    /// Scans all enabled plugins for new invoices
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>List of scan results (one per plugin)</returns>
    Task<List<InvoiceSourceScanResult>> ScanAllPluginsAsync(CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets all loaded plugins
    /// </summary>
    IEnumerable<IInvoiceScannerPlugin> GetLoadedPlugins();
    
    /// <summary>
    /// Gets plugin by name
    /// </summary>
    /// <param name="name">Plugin name</param>
    /// <returns>Plugin instance or null</returns>
    IInvoiceScannerPlugin? GetPlugin(string name);
    
    /// <summary>
    /// Unloads a plugin
    /// </summary>
    /// <param name="name">Plugin name</param>
    void UnloadPlugin(string name);
    
    /// <summary>
    /// Unloads all plugins
    /// </summary>
    void UnloadAllPlugins();
}
