using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Helper do tworzenia X509Certificate2 z certyfikatu PEM i klucza prywatnego.
/// Używa BouncyCastle do obsługi formatów które .NET X509Certificate2.CreateFromPem() nie obsługuje
/// (PBES2/AES encryption, nietypowe nagłówki).
/// </summary>
public static class CertificateHelper
{
    /// <summary>
    /// Tworzy X509Certificate2 z certyfikatu PEM i zaszyfrowanego klucza prywatnego PEM
    /// </summary>
    /// <param name="certificatePem">Certyfikat w formacie PEM</param>
    /// <param name="privateKeyPem">Zaszyfrowany klucz prywatny w formacie PEM</param>
    /// <param name="password">Hasło do odszyfrowania klucza prywatnego</param>
    /// <param name="logger">Logger do debugowania (opcjonalny)</param>
    /// <returns>X509Certificate2 z kluczem prywatnym</returns>
    public static X509Certificate2 CreateCertificateFromPem(
        string certificatePem, 
        string privateKeyPem, 
        string password,
        ILogger? logger = null)
    {
        // Every failure, including the InvalidOperationExceptions thrown inside, is rewrapped once
        // more by the general catch, so callers see nested messages.
        try
        {
            // Normalizuj PEM (usuń ewentualne spacje/newlines)
            certificatePem = certificatePem.Trim();
            // Only leading and trailing whitespace is removed; line breaks inside the PEM body
            // stay as they are.
            privateKeyPem = privateKeyPem.Trim();

            logger?.LogDebug(
                "CertificateHelper: Wczytywanie certyfikatu PEM ({CertLen} znaków), klucza ({KeyLen} znaków)",
                certificatePem.Length,
                privateKeyPem.Length);

            // 1. Wczytaj certyfikat X509 (natywnie obsługuje format PEM)
            var certificate = X509Certificate2.CreateFromPem(certificatePem);

            logger?.LogInformation(
                "CertificateHelper: Certyfikat wczytany - Subject={Subject}",
                certificate.Subject);

            // 2. Wczytaj klucz prywatny używając BouncyCastle PEM Reader
            // BouncyCastle obsługuje PBES2/AES które .NET nie obsługuje
            using var stringReader = new StringReader(privateKeyPem);
            // The password finder is consulted only when the PEM block is encrypted; an
            // unencrypted key reads without it.
            var pemReader = new PemReader(stringReader, new PasswordFinder(password));
            
            var pemObject = pemReader.ReadObject();
            // ReadObject returns null when no PEM block is found, for example for an empty string
            // after trimming.
            if (pemObject == null)
            {
                throw new InvalidOperationException(
                    "Nie można odczytać klucza prywatnego - sprawdź format i hasło");
            }

            logger?.LogDebug(
                "CertificateHelper: Bouncy Castle odczytał obiekt: {Type}",
                pemObject.GetType().Name);

            // BouncyCastle może zwrócić:
            // - AsymmetricCipherKeyPair (para publiczny + prywatny)
            // - AsymmetricKeyParameter (tylko klucz - prywatny lub publiczny)

            AsymmetricKeyParameter privateKey;

            // A key pair comes from formats that hold both halves; only the private half is
            // needed.
            if (pemObject is AsymmetricCipherKeyPair keyPair)
            {
                privateKey = keyPair.Private;
            }
            else if (pemObject is AsymmetricKeyParameter keyParam)
            {
                privateKey = keyParam;
            }
            else
            {
                throw new InvalidOperationException(
                    $"Nieobsługiwany typ klucza: {pemObject.GetType().Name}");
            }

            // A bare public key parameter is valid PEM, so it must be rejected explicitly here.
            if (!privateKey.IsPrivate)
            {
                throw new InvalidOperationException(
                    "Odczytano klucz publiczny zamiast prywatnego");
            }

            // 3. Utwórz .NET RSA/ECDsa parameters z BouncyCastle key
            X509Certificate2 certificateWithKey;

            // Only RSA keys with CRT components are accepted; a private key without P, Q and the
            // CRT values falls through to the unsupported branch.
            if (privateKey is RsaPrivateCrtKeyParameters rsaParams)
            {
                certificateWithKey = CreateCertificateWithRsaKey(certificate, rsaParams, password, logger);
            }
            else if (privateKey is ECPrivateKeyParameters ecParams)
            {
                certificateWithKey = CreateCertificateWithECKey(certificate, ecParams, password, logger);
            }
            else
            {
                throw new InvalidOperationException(
                    $"Nieobsługiwany typ klucza: {privateKey.GetType().Name}. Obsługiwane: RSA, ECDSA");
            }

            return certificateWithKey;
        }
        catch (InvalidCipherTextException ex)
        {
            // PemReader rzuca wyjątek gdy hasło jest nieprawidłowe
            logger?.LogError(ex, "CertificateHelper: Błąd odszyfrowywania - nieprawidłowe hasło");
            // This wrapper is itself caught by the general handler below, so the final message is
            // prefixed again.
            throw new InvalidOperationException("Nieprawidłowe hasło do klucza prywatnego", ex);
        }
        catch (Exception ex)
        {
            logger?.LogError(ex, "CertificateHelper: Błąd tworzenia certyfikatu");
            throw new InvalidOperationException(
                "Nie można utworzyć certyfikatu: " + ex.Message, ex);
        }
    }

    /// <summary>
    /// Tworzy X509Certificate2 z certyfikatem i kluczem RSA
    /// </summary>
    private static X509Certificate2 CreateCertificateWithRsaKey(
        X509Certificate2 certificate, 
        RsaPrivateCrtKeyParameters rsaParams,
        string password,
        ILogger? logger)
    {
        // Utwórz RSA z BouncyCastle parameters
        var rsa = RSA.Create();
        
        // ToByteArrayUnsigned drops the sign byte, which RSAParameters requires; for example a
        // 2048-bit modulus gives 256 bytes, not 257.
        var modulusBytes = rsaParams.Modulus.ToByteArrayUnsigned();
        int halfLength = (modulusBytes.Length + 1) / 2;
        var rsaParameters = new RSAParameters
        {
            Modulus = modulusBytes,
            Exponent = rsaParams.PublicExponent.ToByteArrayUnsigned(),
            D = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(modulusBytes.Length, rsaParams.Exponent),
            P = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(halfLength, rsaParams.P),
            Q = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(halfLength, rsaParams.Q),
            DP = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(halfLength, rsaParams.DP),
            DQ = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(halfLength, rsaParams.DQ),
            InverseQ = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(halfLength, rsaParams.QInv)
        };

        // ImportParameters expects consistent lengths, such as D matching the modulus length and
        // P, Q, DP, DQ and InverseQ at half of it; the values above are padded to these lengths.
        rsa.ImportParameters(rsaParameters);

        logger?.LogInformation(
            "CertificateHelper: Klucz RSA odszyfrowany, rozmiar: {KeySize} bitów",
            rsa.KeySize);

        // Utwórz certyfikat z kluczem publicznym i dodaj klucz prywatny
        var certificateWithKey = certificate.CopyWithPrivateKey(rsa);

        // WAŻNE: Eksportuj do PFX i załaduj ponownie z EphemeralKeySet aby uniknąć problemu
        // "Keyset does not exist" w Docker (brak interactive session)
        return new X509Certificate2(
            certificateWithKey.Export(X509ContentType.Pfx, password),
            password,
            X509KeyStorageFlags.Exportable | X509KeyStorageFlags.EphemeralKeySet);
    }

    /// <summary>
    /// Tworzy X509Certificate2 z certyfikatem i kluczem ECDSA
    /// </summary>
    private static X509Certificate2 CreateCertificateWithECKey(
        X509Certificate2 certificate,
        ECPrivateKeyParameters ecParams,
        string password,
        ILogger? logger)
    {
        // Utwórz ECDsa z BouncyCastle parameters
        var ecdsa = ECDsa.Create();
        
        // The domain parameters come from the decoded key and define the curve that is mapped to
        // .NET below.
        var domainParams = ecParams.Parameters;
        
        // Wykryj nazwę krzywej po rozmiarze i parametrach
        string? curveName = GetECCurveName(domainParams);
        
        logger?.LogDebug(
            "CertificateHelper: Wykryto krzywą EC: {Curve}",
            curveName ?? "custom");

        var ecParameters = new ECParameters
        {
            Curve = GetECCurve(domainParams, curveName),
            D = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray((domainParams.N.BitLength + 7) / 8, ecParams.D)
        };
        int fieldLength = (domainParams.Curve.FieldSize + 7) / 8;

        // Wyznacz punkt publiczny Q
        var publicPoint = domainParams.G.Multiply(ecParams.D).Normalize();
        // Q is derived as G multiplied by D because the decoded private key parameters do not
        // carry the public point.
        ecParameters.Q = new ECPoint
        {
            X = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(fieldLength, publicPoint.AffineXCoord.ToBigInteger()),
            Y = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(fieldLength, publicPoint.AffineYCoord.ToBigInteger())
        };

        // Coordinates are padded to the field size and D to the order length, as import expects.
        ecdsa.ImportParameters(ecParameters);

        logger?.LogInformation(
            "CertificateHelper: Klucz EC (ECDSA) odszyfrowany, krzywa: {Curve}",
            curveName ?? "custom");

        // Utwórz certyfikat z kluczem publicznym i dodaj klucz prywatny
        var certificateWithKey = certificate.CopyWithPrivateKey(ecdsa);

        // WAŻNE: Eksportuj do PFX i załaduj ponownie z EphemeralKeySet aby uniknąć problemu
        // "Keyset does not exist" w Docker (brak interactive session)
        return new X509Certificate2(
            certificateWithKey.Export(X509ContentType.Pfx, password),
            password,
            X509KeyStorageFlags.Exportable | X509KeyStorageFlags.EphemeralKeySet);
    }

    /// <summary>
    /// Wykrywa nazwę krzywej ECDSA na podstawie parametrów BouncyCastle
    /// </summary>
    private static string? GetECCurveName(ECDomainParameters domainParams)
    {
        var curve = domainParams.Curve;
        // Matching uses only field size and order length, so any other curve with the same sizes,
        // for example a 256-bit Brainpool curve, is also named secp256r1.
        var bitLength = domainParams.N.BitLength;

        // P-256 (secp256r1 / prime256v1): 256-bit order
        if (curve.FieldSize == 256 && bitLength == 256)
        {
            // The returned name is a lookup key for GetECCurve, which maps it to the matching .NET
            // named curve.
            return "secp256r1"; // Known names mapping to .NET
        }

        // P-384 (secp384r1): 384-bit order
        if (curve.FieldSize == 384 && bitLength == 384)
        {
            return "secp384r1";
        }

        // P-521 (secp521r1): 521-bit order
        if (curve.FieldSize == 521 && bitLength == 521)
        {
            return "secp521r1";
        }

        // Null sends the conversion to an explicit curve built from the raw parameters.
        return null; // Custom curve
    }

    /// <summary>
    /// Konwertuje BouncyCastle ECDomainParameters na .NET ECCurve
    /// </summary>
    private static ECCurve GetECCurve(ECDomainParameters domainParams, string? curveName)
    {
        // Użyj nazwanych krzywych .NET gdy to możliwe (lepsza kompatybilność)
        if (curveName != null)
        {
            // The default branch is reachable only if GetECCurveName gains a name not listed here.
            return curveName switch
            {
                "secp256r1" => ECCurve.NamedCurves.nistP256,
                "secp384r1" => ECCurve.NamedCurves.nistP384,
                "secp521r1" => ECCurve.NamedCurves.nistP521,
                _ => CreateExplicitCurve(domainParams)
            };
        }

        // Fallback: stwórz explicit curve
        return CreateExplicitCurve(domainParams);
    }

    /// <summary>
    /// Tworzy explicit ECCurve z BouncyCastle domain parameters
    /// </summary>
    private static ECCurve CreateExplicitCurve(ECDomainParameters domainParams)
    {
        var curve = domainParams.Curve;
        
        // Binary-field (F2m) curves cannot be described as PrimeShortWeierstrass, so they are
        // refused.
        if (!(curve is Org.BouncyCastle.Math.EC.FpCurve fpCurve))
        {
            throw new NotSupportedException("Obsługiwane są tylko prime field curves (Fp)");
        }

        return new ECCurve
        {
            CurveType = ECCurve.ECCurveType.PrimeShortWeierstrass,
            Prime = fpCurve.Q.ToByteArrayUnsigned(),
            A = fpCurve.A.ToBigInteger().ToByteArrayUnsigned(),
            B = fpCurve.B.ToBigInteger().ToByteArrayUnsigned(),
            Order = domainParams.N.ToByteArrayUnsigned(),
            Cofactor = domainParams.H?.ToByteArrayUnsigned(),
            G = new ECPoint
            {
                X = domainParams.G.AffineXCoord.ToBigInteger().ToByteArrayUnsigned(),
                Y = domainParams.G.AffineYCoord.ToBigInteger().ToByteArrayUnsigned()
            }
        };
    }

    /// <summary>
    /// Minimalna implementacja IPasswordFinder dla BouncyCastle PemReader
    /// </summary>
    private class PasswordFinder : IPasswordFinder
    {
        private readonly string _password;

        public PasswordFinder(string password)
        {
            // A null password becomes an empty string, so an encrypted key with no password fails
            // at decryption instead of with a null reference.
            _password = password ?? string.Empty;
        }

        public char[] GetPassword()
        {
            // A new array is returned on each call, so the reader may clear its copy without
            // affecting later calls.
            return _password.ToCharArray();
        }
    }
}
