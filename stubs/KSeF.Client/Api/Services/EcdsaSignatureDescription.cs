// Stand-in for the KSeF.Client library: ECDSA-SHA256 for XML signatures (SignatureService and the in-process server's check),
// which System.Security.Cryptography.Xml does not register by itself.
using System.Security.Cryptography;

namespace KSeF.Client.Api.Services;

/// <summary>Opis algorytmu podpisu http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha256 (podpis r||s).</summary>
public sealed class EcdsaSignatureDescription : SignatureDescription
{
    /// <summary>Identyfikator algorytmu podpisu.</summary>
    public const string Url = "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha256";
    private static readonly Lazy<bool> Registration = new(() =>
    {
        CryptoConfig.AddAlgorithm(typeof(EcdsaSignatureDescription), Url);
        return true;
    });

    /// <summary>Opis: klucz ECDSA, skrót SHA-256.</summary>
    public EcdsaSignatureDescription()
    {
        KeyAlgorithm = typeof(ECDsa).AssemblyQualifiedName;
        DigestAlgorithm = typeof(SHA256).AssemblyQualifiedName;
    }

    /// <summary>Rejestruje algorytm w CryptoConfig (raz na proces).</summary>
    internal static void EnsureRegistered() => _ = Registration.Value;

    /// <inheritdoc />
    public override HashAlgorithm CreateDigest() => SHA256.Create();

    /// <inheritdoc />
    public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key) => new Formatter((ECDsa)key);

    /// <inheritdoc />
    public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key) => new Deformatter((ECDsa)key);

    private sealed class Formatter(ECDsa key) : AsymmetricSignatureFormatter
    {
        public override void SetKey(AsymmetricAlgorithm key) { }
        public override void SetHashAlgorithm(string strName) { }
        public override byte[] CreateSignature(byte[] rgbHash) => key.SignHash(rgbHash);
    }

    private sealed class Deformatter(ECDsa key) : AsymmetricSignatureDeformatter
    {
        public override void SetKey(AsymmetricAlgorithm key) { }
        public override void SetHashAlgorithm(string strName) { }
        public override bool VerifySignature(byte[] rgbHash, byte[] rgbSignature) => key.VerifyHash(rgbHash, rgbSignature);
    }
}
