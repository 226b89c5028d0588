// Stand-in for the KSeF.Client library (KSeF.Client.Api.Services.CryptographyService): AES-256 and RSA-OAEP with the in-process KSeF server's public key.
using System.Security.Cryptography;
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models.Sessions;
using KSeF.Client.Server;

namespace KSeF.Client.Api.Services;

/// <summary>Tryb wczytywania klucza publicznego KSeF.</summary>
public enum CryptographyServiceWarmupMode
{
    /// <summary>Przy pierwszym użyciu.</summary>
    Lazy,
    /// <summary>W tle po utworzeniu serwisu.</summary>
    NonBlocking,
    /// <summary>Przy tworzeniu serwisu.</summary>
    Blocking
}

/// <summary>Szyfrowanie danych wysyłanych do KSeF.</summary>
public class CryptographyService : ICryptographyService
{
    private RSA? _ksefPublicKey;

    /// <summary>Tworzy serwis i wczytuje klucz zgodnie z trybem.</summary>
    public CryptographyService(CryptographyServiceWarmupMode mode)
    {
        if (mode == CryptographyServiceWarmupMode.Blocking)
        {
            WarmupAsync().GetAwaiter().GetResult();
        }
        else if (mode == CryptographyServiceWarmupMode.NonBlocking)
        {
            _ = Task.Run(() => WarmupAsync());
        }
    }

    /// <inheritdoc />
    public bool IsWarmedUp() => Volatile.Read(ref _ksefPublicKey) != null;

    /// <inheritdoc />
    public Task WarmupAsync(CancellationToken cancellationToken = default)
    {
        // In this stub the key is read synchronously from the in-process server and the
        // cancellation token is ignored, while the KSeF.Client library downloads the KSeF public
        // key certificates from the KSeF API.
        var rsa = RSA.Create();
        rsa.ImportSubjectPublicKeyInfo(InProcessKsefServer.Current.PublicKey, out _);
        Interlocked.CompareExchange(ref _ksefPublicKey, rsa, null);
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public EncryptionData GetEncryptionData()
    {
        var key = RandomNumberGenerator.GetBytes(32);
        var iv = RandomNumberGenerator.GetBytes(16);
        return new EncryptionData
        {
            CipherKey = key,
            CipherIv = iv,
            EncryptionInfo = new EncryptionInfo
            {
                EncryptedSymmetricKey = Convert.ToBase64String(EncryptWithRSAUsingPublicKey(key)),
                InitializationVector = Convert.ToBase64String(iv)
            }
        };
    }

    /// <inheritdoc />
    public byte[] EncryptBytesWithAES256(byte[] content, byte[] key, byte[] iv)
    {
        using var aes = Aes.Create();
        aes.Key = key;
        return aes.EncryptCbc(content, iv, PaddingMode.PKCS7);
    }

    /// <inheritdoc />
    public FileMetadata GetMetaData(byte[] file)
        => new() { HashSHA = Convert.ToBase64String(SHA256.HashData(file)), FileSize = file.LongLength };

    /// <inheritdoc />
    public byte[] EncryptWithRSAUsingPublicKey(byte[] content)
    {
        if (!IsWarmedUp())
        {
            WarmupAsync().GetAwaiter().GetResult();
        }
        return _ksefPublicKey!.Encrypt(content, RSAEncryptionPadding.OaepSHA256);
    }
}
