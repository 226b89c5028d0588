using ElraRix.WorkerLib.Licensing;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Serwis obsługujący podpisywanie i weryfikację licencji
/// Używa RSA dla podpisów cyfrowych
/// </summary>
public class LicenseEncryptionService : ILicenseEncryptionService
{
    private readonly ILogger<LicenseEncryptionService> _logger;
    // Klucz publiczny RSA wbudowany w aplikację (używany do weryfikacji podpisów licencji)
    private const string PublicKeyPem = "-----BEGIN PUBLIC KEY-----\r\nMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA1x1NgLKfAeXaq/9SNNaR\r\nggIKY3tGs/mnpbFQIFmrYsBTnNJY/xiknb3urJ+mNnGsaQbe6YSNonXTjgSNpBUl\r\nTz4Yj+mv1tIDKbviNLQxhqxlnCIZiOU4JVwryy8Rgttq9BhL4MKe1kkEqDzu3LIf\r\nbbMlQPMS2uICjTBUasYR6+7anYHP0Zafo6gSfFKAOIr81OYDmOn94BgbgDkP+BIb\r\nmLWBPeof3kptua0ttYDDa878Tz/bFovMSTv6rg+R/AcCQKd2dycSdyYIE7en1BLq\r\nB/+CuH7Wy0rFAcizMVWKISNibuessOS+muLS5hurgZCj7cZK6/HZpJPPZGBdxWfG\r\ntQIDAQAB\r\n-----END PUBLIC KEY-----";

    // Separator między JSON i podpisem w licencji
    private const string SignatureSeparator = "\n---SIGNATURE---\n";

    public LicenseEncryptionService(ILogger<LicenseEncryptionService> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// UWAGA: Ta metoda nie może generować licencji bez klucza prywatnego
    /// Licencje są generowane przez wewnętrzne narzędzie do generowania
    /// Ta metoda jest używana tylko do weryfikacji i odczytu licencji
    /// </summary>
    public byte[] Encrypt(LicenseInfo licenseInfo)
    {
        // Nie można szyfrować bez klucza prywatnego
        // To jest tylko do weryfikacji licencji odebranej od dostawcy
        throw new NotSupportedException("Generowanie licencji wymaga klucza prywatnego. Użyj aplikacji License Generator do tworzenia licencji.");
    }

    /// <summary>
    /// Podpisuje licencję używając RSA (do użytku przez wewnętrzne narzędzie do generowania licencji)
    /// </summary>
    public string SignLicense(LicenseInfo licenseInfo, string privateKeyPem)
    {
        try
        {
            // Serializuj bez wcięć aby podpis był deterministyczny
            var json = JsonSerializer.Serialize(licenseInfo, new JsonSerializerOptions
            {
                WriteIndented = false
            });

            var jsonBytes = Encoding.UTF8.GetBytes(json);

            using var rsa = RSA.Create();
            // A PEM with only a public key imports, but SignData then throws. The catch turns that
            // into InvalidOperationException.
            rsa.ImportFromPem(privateKeyPem.AsSpan());

            // Podpisz JSON używając RSA z SHA256
            var signature = rsa.SignData(jsonBytes, 
                HashAlgorithmName.SHA256, 
                RSASignaturePadding.Pkcs1);
            
            // Format: JSON + separator + Base64(Signature)
            var signedContent = $"{json}{SignatureSeparator}{Convert.ToBase64String(signature)}";

            // Zwróć całość jako Base64 string
            var result = Convert.ToBase64String(Encoding.UTF8.GetBytes(signedContent));
            
            _logger.LogDebug("Licencja podpisana pomyślnie. Licencjobiorca: {Licensee}", licenseInfo.LicenseeName);
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas podpisywania licencji");
            // Callers get one exception type, with the cryptographic or JSON cause kept as the
            // inner exception.
            throw new InvalidOperationException("Nie można podpisać licencji", ex);
        }
    }

    /// <summary>
    /// Weryfikuje podpis i odkodowuje licencję
    /// </summary>
    public LicenseInfo? Decrypt(byte[] encryptedData)
    {
        try
        {
            // Decrypt expects the UTF-8 bytes of "JSON + separator + signature", not the Base64
            // text that SignLicense and the licence files hold.
            if (encryptedData == null || encryptedData.Length == 0)
            {
                _logger.LogWarning("Nieprawidłowe dane licencji - puste");
                return null;
            }

            var signedContent = Encoding.UTF8.GetString(encryptedData);
            return VerifyAndParseLicense(signedContent);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas weryfikacji licencji");
            return null;
        }
    }

    /// <summary>
    /// Zweryfikuj podpis RSA i odkodowuj licencję
    /// </summary>
    private LicenseInfo? VerifyAndParseLicense(string signedContent)
    {
        try
        {
            // Podziel JSON i podpis
            var separatorIndex = signedContent.IndexOf(SignatureSeparator, StringComparison.Ordinal);
            if (separatorIndex < 0)
            {
                _logger.LogWarning("Nieprawidłowy format licencji - brak separatora podpisu");
                return null;
            }

            // The first occurrence is the real boundary: compact System.Text.Json output escapes
            // newlines inside strings, so the JSON part never contains the separator.
            var json = signedContent.Substring(0, separatorIndex);
            var signatureBase64 = signedContent.Substring(separatorIndex + SignatureSeparator.Length);

            // The signature covers this exact text, not the parsed object. Verify before parsing
            // so that re-serialising cannot change the bytes being checked.
            var jsonBytes = Encoding.UTF8.GetBytes(json);
            // A malformed signature throws FormatException here, which ends in the general catch
            // and returns null.
            var signatureBytes = Convert.FromBase64String(signatureBase64);

            using var rsa = RSA.Create();
            rsa.ImportFromPem(PublicKeyPem.AsSpan());

            // Weryfikuj podpis
            if (!rsa.VerifyData(jsonBytes, signatureBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            {
                _logger.LogWarning("Nieprawidłowy podpis licencji - licencja może być sfałszowana");
                return null;
            }

            // JSON "null" deserialises to null, so a correctly signed but empty licence still
            // returns null.
            var result = JsonSerializer.Deserialize<LicenseInfo>(json);
            _logger.LogDebug("Licencja zweryfikowana pomyślnie. Licencjobiorca: {Licensee}", result?.LicenseeName);
            return result;
        }
        catch (JsonException ex)
        {
            _logger.LogError(ex, "Błąd deserializacji JSON licencji");
            return null;
        }
        catch (CryptographicException ex)
        {
            _logger.LogError(ex, "Błąd kryptograficzny podczas weryfikacji licencji");
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Nieoczekiwany błąd podczas weryfikacji licencji");
            return null;
        }
    }

    /// <summary>
    /// Nieobsługiwane - generowanie licencji wymaga klucza prywatnego
    /// </summary>
    public async Task SaveToFileAsync(LicenseInfo licenseInfo, string filePath)
    {
        throw new NotSupportedException("Generowanie licencji wymaga klucza prywatnego. Użyj aplikacji License Generator do tworzenia licencji.");
    }

    /// <summary>
    /// Zapisuje podpisaną licencję do pliku (używane przez narzędzie do generowania licencji)
    /// </summary>
    public async Task SaveSignedLicenseToFileAsync(LicenseInfo licenseInfo, string privateKeyPem, string filePath)
    {
        var signedLicense = SignLicense(licenseInfo, privateKeyPem);
        // The content is Base64 only, so the text encoding of the file does not affect the bytes
        // read back.
        await File.WriteAllTextAsync(filePath, signedLicense);
        _logger.LogInformation("Podpisana licencja zapisana do pliku: {FilePath}", filePath);
    }

    /// <summary>
    /// Wczytuje i weryfikuje licencję z pliku
    /// </summary>
    public async Task<LicenseInfo?> LoadFromFileAsync(string filePath)
    {
        try
        {
            if (!File.Exists(filePath))
            {
                _logger.LogWarning("Plik licencji nie istnieje: {FilePath}", filePath);
                return null;
            }

            var content = await File.ReadAllTextAsync(filePath);
            
            // Usuń białe znaki (mogą być dodane podczas kopiowania)
            content = content.Trim();
            
            // Files hold the Base64 wrapper from SignLicense. Invalid Base64 throws
            // FormatException, which is caught below.
            var signedContent = Encoding.UTF8.GetString(Convert.FromBase64String(content));
            
            return VerifyAndParseLicense(signedContent);
        }
        catch (FormatException ex)
        {
            _logger.LogError(ex, "Nieprawidłowy format Base64 pliku licencji");
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd wczytywania pliku licencji: {FilePath}", filePath);
            return null;
        }
    }

    /// <summary>
    /// Generuje nową parę kluczy RSA (do użytku wewnętrznego narzędzia)
    /// </summary>
    public static (string privateKey, string publicKey) GenerateKeyPair()
    {
        // The private key is exported as PKCS#1 and the public key as SubjectPublicKeyInfo, the
        // same form as PublicKeyPem. Licences signed with the new private key verify only after
        // PublicKeyPem is replaced with this public key.
        using var rsa = RSA.Create(2048);
        var privateKey = rsa.ExportRSAPrivateKeyPem();
        var publicKey = rsa.ExportSubjectPublicKeyInfoPem();
        return (privateKey, publicKey);
    }
}
