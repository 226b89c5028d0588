// Stand-in for the KSeF.Client library (KSeF.Client.Api.Builders.X509Certificates.SelfSignedCertificateForSignatureBuilder).
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using KSeF.Client.Core.Models.Authorization;

namespace KSeF.Client.Api.Builders.X509Certificates;

/// <summary>Buduje testowy certyfikat self-signed osoby do podpisu XAdES.</summary>
public class SelfSignedCertificateForSignatureBuilder
{
    private string _givenName = string.Empty;
    private string _surname = string.Empty;
    private string _serialNumber = string.Empty;
    private string _commonName = string.Empty;
    private EncryptionMethodEnum _encryption = EncryptionMethodEnum.Rsa;

    private SelfSignedCertificateForSignatureBuilder() { }

    /// <summary>Nowy builder.</summary>
    public static SelfSignedCertificateForSignatureBuilder Create() => new();

    /// <summary>Imię (givenName).</summary>
    public SelfSignedCertificateForSignatureBuilder WithGivenName(string givenName) { _givenName = givenName; return this; }

    /// <summary>Nazwisko (surname).</summary>
    public SelfSignedCertificateForSignatureBuilder WithSurname(string surname) { _surname = surname; return this; }

    /// <summary>Numer seryjny podmiotu (np. TINPL-NIP).</summary>
    public SelfSignedCertificateForSignatureBuilder WithSerialNumber(string serialNumber) { _serialNumber = serialNumber; return this; }

    /// <summary>Nazwa powszechna (CN).</summary>
    public SelfSignedCertificateForSignatureBuilder WithCommonName(string commonName) { _commonName = commonName; return this; }

    /// <summary>Typ klucza (RSA lub ECDSA).</summary>
    public SelfSignedCertificateForSignatureBuilder AndEncryptionType(EncryptionMethodEnum encryption) { _encryption = encryption; return this; }

    /// <summary>Certyfikat z kluczem prywatnym, ważny przez rok.</summary>
    public X509Certificate2 Build()
    {
        var name = new X500DistinguishedNameBuilder();
        name.AddCountryOrRegion("PL");
        name.Add("2.5.4.42", _givenName);
        name.Add("2.5.4.4", _surname);
        name.Add("2.5.4.5", _serialNumber, System.Formats.Asn1.UniversalTagNumber.PrintableString);
        name.AddCommonName(_commonName);
        var subject = name.Build();

        var notBefore = DateTimeOffset.UtcNow.AddMinutes(-5);
        var notAfter = notBefore.AddYears(1);
        var usage = new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation, true);
        if (_encryption == EncryptionMethodEnum.ECDsa)
        {
            using var ec = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest(subject, ec, HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(usage);
            return request.CreateSelfSigned(notBefore, notAfter);
        }
        using var rsa = RSA.Create(2048);
        var rsaRequest = new CertificateRequest(subject, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        rsaRequest.CertificateExtensions.Add(usage);
        return rsaRequest.CreateSelfSigned(notBefore, notAfter);
    }
}
