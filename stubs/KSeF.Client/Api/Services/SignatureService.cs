// Stand-in for the KSeF.Client library (KSeF.Client.Api.Services.SignatureService): an enveloped XAdES-BES signature made with System.Security.Cryptography.Xml.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace KSeF.Client.Api.Services;

/// <summary>Podpis XAdES (otaczany) dokumentu XML certyfikatem z kluczem prywatnym RSA lub ECDSA.</summary>
public static class SignatureService
{
    private const string XadesNamespace = "http://uri.etsi.org/01903/v1.3.2#";

    /// <summary>Zwraca dokument z dołączonym elementem Signature (SignedInfo, KeyInfo z certyfikatem, SignedProperties).</summary>
    public static string Sign(string xml, X509Certificate2 certificate)
    {
        var doc = new XmlDocument { PreserveWhitespace = true };
        doc.LoadXml(xml);

        var id = Guid.NewGuid().ToString("N");
        var signatureId = $"Signature-{id}";
        var propertiesId = $"SignedProperties-{id}";
        var properties = CreateQualifyingProperties(doc, certificate, signatureId, propertiesId);

        var signed = new XadesSignedXml(doc, properties);
        if (certificate.GetRSAPrivateKey() is { } rsa)
        {
            signed.SigningKey = rsa;
            signed.SignedInfo!.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
        }
        else
        {
            EcdsaSignatureDescription.EnsureRegistered();
            signed.SigningKey = certificate.GetECDsaPrivateKey()
                ?? throw new NotSupportedException("Podpis wymaga certyfikatu z kluczem prywatnym RSA lub ECDSA.");
            signed.SignedInfo!.SignatureMethod = EcdsaSignatureDescription.Url;
        }
        signed.Signature.Id = signatureId;
        signed.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;

        var document = new Reference("") { DigestMethod = SignedXml.XmlDsigSHA256Url };
        document.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        document.AddTransform(new XmlDsigExcC14NTransform());
        signed.AddReference(document);

        var signedProperties = new Reference("#" + propertiesId)
        {
            DigestMethod = SignedXml.XmlDsigSHA256Url,
            Type = "http://uri.etsi.org/01903#SignedProperties"
        };
        signedProperties.AddTransform(new XmlDsigExcC14NTransform());
        signed.AddReference(signedProperties);

        var keyInfo = new KeyInfo();
        keyInfo.AddClause(new KeyInfoX509Data(certificate));
        signed.KeyInfo = keyInfo;
        var holder = doc.CreateElement("Object", SignedXml.XmlDsigNamespaceUrl);
        holder.AppendChild(properties);
        signed.AddObject(new DataObject { Data = holder.ChildNodes });

        signed.ComputeSignature();
        doc.DocumentElement!.AppendChild(doc.ImportNode(signed.GetXml(), true));
        return doc.OuterXml;
    }

    private static XmlElement CreateQualifyingProperties(XmlDocument doc, X509Certificate2 certificate, string signatureId, string propertiesId)
    {
        const string ds = SignedXml.XmlDsigNamespaceUrl;
        var qualifying = doc.CreateElement("xades", "QualifyingProperties", XadesNamespace);
        qualifying.SetAttribute("Target", "#" + signatureId);
        var signedProperties = Append(qualifying, "xades", "SignedProperties", XadesNamespace);
        signedProperties.SetAttribute("Id", propertiesId);
        var signatureProperties = Append(signedProperties, "xades", "SignedSignatureProperties", XadesNamespace);
        Append(signatureProperties, "xades", "SigningTime", XadesNamespace).InnerText = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
        var cert = Append(Append(signatureProperties, "xades", "SigningCertificate", XadesNamespace), "xades", "Cert", XadesNamespace);
        var digest = Append(cert, "xades", "CertDigest", XadesNamespace);
        Append(digest, "ds", "DigestMethod", ds).SetAttribute("Algorithm", SignedXml.XmlDsigSHA256Url);
        Append(digest, "ds", "DigestValue", ds).InnerText = Convert.ToBase64String(SHA256.HashData(certificate.RawData));
        var issuerSerial = Append(cert, "xades", "IssuerSerial", XadesNamespace);
        Append(issuerSerial, "ds", "X509IssuerName", ds).InnerText = certificate.Issuer;
        Append(issuerSerial, "ds", "X509SerialNumber", ds).InnerText =
            new System.Numerics.BigInteger(certificate.GetSerialNumber(), isUnsigned: true).ToString();
        return qualifying;
    }

    private static XmlElement Append(XmlElement parent, string prefix, string name, string ns)
    {
        var child = parent.OwnerDocument.CreateElement(prefix, name, ns);
        parent.AppendChild(child);
        return child;
    }

    /// <summary>SignedXml, który odnajduje SignedProperties w obiekcie podpisu, zanim ten trafi do dokumentu.</summary>
    private sealed class XadesSignedXml(XmlDocument document, XmlElement qualifyingProperties) : SignedXml(document)
    {
        public override XmlElement? GetIdElement(XmlDocument? doc, string id)
            => base.GetIdElement(doc, id)
               ?? qualifyingProperties.SelectSingleNode($"descendant-or-self::*[@Id='{id}']") as XmlElement;
    }
}
