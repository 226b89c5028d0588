using System.Threading.Tasks;
using ElraRix.Data.Entities;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Interface for license storage and retrieval service.
/// Manages persistence of license in the database.
/// </summary>
public interface ILicenseStorageService
{
    /// <summary>
    /// Retrieves the currently stored license from database.
    /// </summary>
    Task<LicenseStorage?> GetStoredLicenseAsync();

    /// <summary>
    /// Saves encrypted license to database.
    /// </summary>
    Task SaveLicenseAsync(string encryptedLicense, LicenseInfo licenseInfo);

    /// <summary>
    /// Deletes the stored license from database.
    /// </summary>
    Task DeleteStoredLicenseAsync();

    /// <summary>
    /// Updates the last-used timestamp for license verification.
    /// </summary>
    Task UpdateLastUsedAsync();

    /// <summary>
    /// Checks if license exists.
    /// </summary>
    Task<bool> HasStoredLicenseAsync();
}
