using System.Threading.Tasks;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Interface for license management service.
/// </summary>
public interface ILicenseService
{
    /// <summary>
    /// Gets the current active license, or null if no license is loaded.
    /// </summary>
    LicenseInfo? CurrentLicense { get; }

    /// <summary>
    /// Gets whether licensing is required for this deployment.
    /// </summary>
    bool IsLicensingRequired { get; }

    /// <summary>
    /// Gets whether license UI elements should be shown.
    /// </summary>
    bool ShouldShowLicensingUI { get; }

    /// <summary>
    /// Gets the environment name.
    /// </summary>
    string EnvironmentName { get; }

    /// <summary>
    /// Gets the current application type (Desktop/Server/Both).
    /// </summary>
    LicenseApplicationType CurrentApplicationType { get; }

    /// <summary>
    /// Loads license from the default location.
    /// </summary>
    Task<LicenseValidationResult> LoadLicenseAsync();

    /// <summary>
    /// Loads license from a specific file path.
    /// </summary>
    Task<LicenseValidationResult> LoadLicenseFromFileAsync(string filePath);

    /// <summary>
    /// Loads license from Base64 string data.
    /// </summary>
    Task<LicenseValidationResult> LoadLicenseFromBase64Async(string base64Data);

    /// <summary>
    /// Imports license from Base64 string and saves to database for persistence.
    /// </summary>
    Task<LicenseValidationResult> ImportAndSaveLicenseAsync(string base64Data);

    /// <summary>
    /// Loads license from the database if available.
    /// </summary>
    Task<LicenseValidationResult> LoadLicenseFromDatabaseAsync();

    /// <summary>
    /// Validates the current license against a seller NIP.
    /// </summary>
    LicenseValidationResult ValidateForNip(string sellerNip);

    /// <summary>
    /// Checks if license is currently valid.
    /// </summary>
    bool IsLicenseValid();

    /// <summary>
    /// Gets a human-readable status string about the current license.
    /// </summary>
    string GetLicenseStatusText();

    /// <summary>
    /// Deletes the stored license from database.
    /// </summary>
    Task DeleteStoredLicenseAsync();

    /// <summary>
    /// Checks if a license exists in the database.
    /// </summary>
    Task<bool> HasStoredLicenseAsync();
}
