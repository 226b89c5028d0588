using System.Collections.Generic;
using System.Threading.Tasks;
using ElraRix.Data;

namespace ElraRix.WorkerLib.Email.Services;

/// <summary>
/// Serwis do zarządzania konfiguracjami serwerów email (CRUD + walidacja)
/// Analogiczny do ISellerConfigurationService dla sprzedawców
/// </summary>
public interface IEmailConfigurationService
{
    Task<List<EmailConfiguration>> GetAllConfigurationsAsync();
    /// <summary>
    /// Like the seller service, returns null when no configuration is marked active.
    /// </summary>
    Task<EmailConfiguration?> GetActiveConfigurationAsync();
    Task<EmailConfiguration?> GetConfigurationByIdAsync(int id);
    Task<EmailConfiguration> SaveConfigurationAsync(EmailConfiguration configuration);
    Task SetActiveConfigurationAsync(int configId);
    Task DeleteConfigurationAsync(int configId);
}
