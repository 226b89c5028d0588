/*
 * Declares the management of KSeF Offline certificate configurations: lookup by id or as the
 * active entry, save, activation, deletion, and import of a new configuration from certificate
 * text, a private key, its password and a profile name.
 */
using ElraRix.Data;

namespace ElraRix.WorkerLib
{
    /// <summary>
    /// Serwis zarządzający konfiguracjami certyfikatów KSeF Offline
    /// </summary>
    public interface IKsefOfflineCertificateService
    {
        Task<KsefOfflineCertificateConfiguration?> GetActiveConfigurationAsync();
        Task<List<KsefOfflineCertificateConfiguration>> GetAllConfigurationsAsync();
        Task<KsefOfflineCertificateConfiguration?> GetByIdAsync(int id);
        Task<KsefOfflineCertificateConfiguration> SaveAsync(KsefOfflineCertificateConfiguration configuration);
        Task<KsefOfflineCertificateConfiguration> ImportCertificateAsync(string certificate, string privateKey, string password, string profileName);
        Task SetActiveAsync(int id);
        Task DeleteAsync(int id);
        /// <summary>
        /// Validity can be asked for a given id or for whichever configuration is currently active.
        /// </summary>
        Task<bool> IsValidAsync(int id);
        Task<bool> IsActiveCertificateValidAsync();
    }
}
