using System.Threading;
using System.Threading.Tasks;
using ElraRix.Data;

namespace ElraRix.WorkerLib.Services;

/// <summary>
/// Service for managing background service configuration.
/// </summary>
public interface IBackgroundServiceConfigurationService
{
    /// <summary>
    /// Gets the current configuration.
    /// </summary>
    Task<BackgroundServiceConfiguration> GetConfigurationAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Saves the configuration.
    /// </summary>
    Task SaveConfigurationAsync(BackgroundServiceConfiguration configuration, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the default configuration values.
    /// </summary>
    BackgroundServiceConfiguration GetDefaultConfiguration();
}
