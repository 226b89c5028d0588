using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElraRix.WorkerLib.Scanners;

/// <summary>
/// Interface for invoice scanner plugins
/// Each plugin implements this interface to provide invoice scanning from different sources
/// </summary>
public interface IInvoiceScannerPlugin
{
    /// <summary>
    /// Plugin unique name
    /// </summary>
    string Name { get; }
    
    /// <summary>
    /// Plugin description
    /// </summary>
    string Description { get; }
    
    /// <summary>
    /// Plugin version
    /// </summary>
    string Version { get; }
    
    /// <summary>
    /// Scanner source type
    /// </summary>
    string SourceType { get; }
    
    /// <summary>
    /// Is this plugin enabled?
    /// </summary>
    bool IsEnabled { get; set; }
    
    /// <summary>
    /// Initializes the plugin with service provider and configuration
    /// </summary>
    /// <param name="serviceProvider">DI container for accessing services</param>
    /// <param name="configuration">Plugin configuration</param>
    /// <returns>Task</returns>
    Task InitializeAsync(IServiceProvider serviceProvider, PluginConfiguration configuration);
    
    /// <summary>
    /// Scans for new invoices from this source
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Scan result with statistics and errors</returns>
    Task<InvoiceSourceScanResult> ScanAsync(CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Validates plugin-specific configuration
    /// </summary>
    /// <param name="configuration">Configuration to validate</param>
    /// <returns>Validation result</returns>
    Task<PluginValidationResult> ValidateConfigurationAsync(PluginConfiguration configuration);
    
    /// <summary>
    /// Gets configuration schema
    /// </summary>
    /// <returns>Configuration schema as string</returns>
    string GetConfigurationSchema();
    
    /// <summary>
    /// Disposes plugin resources
    /// </summary>
    /// <returns>Task</returns>
    Task DisposeAsync();
}
