using System.Threading.Tasks;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Interface for license encryption and decryption service.
/// </summary>
public interface ILicenseEncryptionService
{
    /// <summary>
    /// Encrypts license information for storage.
    /// </summary>
    /// <param name="licenseInfo">The license information to encrypt</param>
    /// <returns>Encrypted license data as byte array</returns>
    byte[] Encrypt(LicenseInfo licenseInfo);

    /// <summary>
    /// Decrypts license information from storage.
    /// </summary>
    /// <param name="encryptedData">The encrypted license data</param>
    /// <returns>Decrypted license information, or null if decryption fails</returns>
    LicenseInfo? Decrypt(byte[] encryptedData);

    /// <summary>
    /// Saves encrypted license to a file.
    /// </summary>
    /// <param name="licenseInfo">The license information to save</param>
    /// <param name="filePath">Destination file path</param>
    Task SaveToFileAsync(LicenseInfo licenseInfo, string filePath);

    /// <summary>
    /// Loads license from a file.
    /// </summary>
    /// <param name="filePath">Source file path</param>
    /// <returns>Decrypted license information, or null if loading fails</returns>
    Task<LicenseInfo?> LoadFromFileAsync(string filePath);
}
