/*
 * Declares storage for KSEF configuration records: listing, saving, deleting and choosing the
 * active one by id. The active lookup may return null.
 */
using ElraRix.Data;

namespace ElraRix.WorkerLib
{
    /// <summary>
    /// Serwis zarządzający konfiguracjami KSEF
    /// </summary>
    public interface IKsefConfigurationService
    {
        Task<KsefConfiguration?> GetActiveConfigurationAsync();
        Task<List<KsefConfiguration>> GetAllConfigurationsAsync();
        Task<KsefConfiguration> SaveConfigurationAsync(KsefConfiguration configuration);
        Task SetActiveConfigurationAsync(int configurationId);
        Task DeleteConfigurationAsync(int configurationId);
    }
}
