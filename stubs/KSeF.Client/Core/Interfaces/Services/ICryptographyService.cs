// Stand-in for the KSeF.Client library (KSeF.Client.Core.Interfaces.Services.ICryptographyService): only the members this program uses.
using KSeF.Client.Core.Models.Sessions;

namespace KSeF.Client.Core.Interfaces.Services;

/// <summary>Szyfrowanie danych wysyłanych do KSeF.</summary>
public interface ICryptographyService
{
    /// <summary>Czy klucz publiczny KSeF jest już wczytany.</summary>
    bool IsWarmedUp();

    /// <summary>Wczytuje klucz publiczny KSeF.</summary>
    Task WarmupAsync(CancellationToken cancellationToken = default);

    /// <summary>Nowy klucz AES-256 i IV, klucz zaszyfrowany kluczem publicznym KSeF.</summary>
    EncryptionData GetEncryptionData();

    /// <summary>Szyfruje AES-256-CBC z dopełnieniem PKCS7.</summary>
    byte[] EncryptBytesWithAES256(byte[] content, byte[] key, byte[] iv);

    /// <summary>Skrót SHA-256 (Base64) i rozmiar.</summary>
    FileMetadata GetMetaData(byte[] file);

    /// <summary>Szyfruje dane kluczem publicznym KSeF (RSA-OAEP-SHA256).</summary>
    byte[] EncryptWithRSAUsingPublicKey(byte[] content);
}
