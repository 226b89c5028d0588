/*
 * Declares storage of scanner plugin configurations, looked up by id or name, with save, delete,
 * enabling or disabling, and priority changes.
 */
using ElraRix.Data;

namespace ElraRix.WorkerLib;

/// <summary>
/// Serwis konfiguracji wtyczek
/// </summary>
public interface IPluginConfigurationService
{
    Task<List<KsefScannerPluginConfiguration>> GetAllConfigurationsAsync();
    Task<KsefScannerPluginConfiguration?> GetConfigurationByIdAsync(int id);
    Task<KsefScannerPluginConfiguration?> GetConfigurationByNameAsync(string name);
    Task<KsefScannerPluginConfiguration> SaveConfigurationAsync(KsefScannerPluginConfiguration configuration);
    Task DeleteConfigurationAsync(int configId);
    /// <summary>
    /// Toggling and changing priority report only a bool, not the updated configuration.
    /// </summary>
    Task<bool> TogglePluginAsync(int configId, bool enabled);
    Task<bool> UpdatePriorityAsync(int configId, int newPriority);
}
