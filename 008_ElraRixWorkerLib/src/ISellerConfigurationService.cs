/*
 * Declares the operations for storing and reading seller configurations and their bank accounts,
 * where one configuration can be made active and one bank account made default. It also defines
 * the environment kinds Test, Demo and Production.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElraRix.Data;

namespace ElraRix.WorkerLib;

public interface ISellerConfigurationService
{
    Task<List<KsefSellerConfiguration>> GetAllConfigurationsAsync();
    /// <summary>
    /// The result is nullable, so callers must handle the case where no configuration is active.
    /// </summary>
    Task<KsefSellerConfiguration?> GetActiveConfigurationAsync();
    Task<KsefSellerConfiguration?> GetConfigurationByIdAsync(int id);
    Task<KsefSellerConfiguration> SaveConfigurationAsync(KsefSellerConfiguration configuration);
    Task SetActiveConfigurationAsync(int configId);
    Task DeleteConfigurationAsync(int configId);
    Task<List<KsefBankAccount>> GetBankAccountsAsync(int sellerConfigurationId);
    Task<KsefBankAccount> SaveBankAccountAsync(KsefBankAccount bankAccount);
    Task SetDefaultBankAccountAsync(int bankAccountId);
    Task DeleteBankAccountAsync(int bankAccountId);
}

public enum KsefEnvironmentType
{
    Test = 0,
    Demo = 1,
    Production = 2
}
