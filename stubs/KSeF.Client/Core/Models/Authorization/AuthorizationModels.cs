// Stand-in for the KSeF.Client library (KSeF.Client.Core.Models.Authorization): only the members this program uses.
using System.Xml.Linq;

namespace KSeF.Client.Core.Models.Authorization;

/// <summary>Typ identyfikatora kontekstu logowania.</summary>
public enum AuthenticationTokenContextIdentifierType
{
    /// <summary>NIP podmiotu.</summary>
    Nip = 0,
    /// <summary>Identyfikator wewnętrzny (NIP-5 cyfr).</summary>
    InternalId = 1
}

/// <summary>Sposób identyfikacji podmiotu w podpisie XAdES.</summary>
public enum AuthenticationTokenSubjectIdentifierTypeEnum
{
    /// <summary>Dane podmiotu z certyfikatu.</summary>
    CertificateSubject = 0,
    /// <summary>Odcisk palca certyfikatu.</summary>
    CertificateFingerprint = 1
}

/// <summary>Metoda szyfrowania tokenu KSeF.</summary>
public enum EncryptionMethodEnum
{
    /// <summary>ECDSA/ECDH.</summary>
    ECDsa = 0,
    /// <summary>RSA-OAEP.</summary>
    Rsa = 1
}

/// <summary>Polityka autoryzacji (ograniczenia adresów IP); program przekazuje zawsze null.</summary>
public class AuthenticationTokenAuthorizationPolicy
{
}

/// <summary>Odpowiedź z wyzwaniem uwierzytelniania.</summary>
public class AuthenticationChallengeResponse
{
    /// <summary>Wyzwanie do umieszczenia w żądaniu.</summary>
    public string Challenge { get; set; } = string.Empty;
    /// <summary>Czas wydania wyzwania (używany w szyfrowanym tokenie KSeF).</summary>
    public DateTimeOffset Timestamp { get; set; }
}

/// <summary>Token wraz z datą ważności.</summary>
public class TokenInfo
{
    /// <summary>Wartość tokenu (JWT).</summary>
    public string Token { get; set; } = string.Empty;
}

/// <summary>Odpowiedź na rozpoczęcie uwierzytelniania.</summary>
public class SignatureResponse
{
    /// <summary>Numer referencyjny operacji uwierzytelniania.</summary>
    public string ReferenceNumber { get; set; } = string.Empty;
    /// <summary>Tymczasowy token operacji uwierzytelniania.</summary>
    public TokenInfo AuthenticationToken { get; set; } = new();
}

/// <summary>Tokeny dostępowy i odświeżający po zakończonym uwierzytelnianiu.</summary>
public class AuthenticationOperationStatusResponse
{
    /// <summary>Token dostępowy.</summary>
    public TokenInfo AccessToken { get; set; } = new();
    /// <summary>Token odświeżający.</summary>
    public TokenInfo RefreshToken { get; set; } = new();
}

/// <summary>Żądanie uwierzytelnienia (dokument AuthTokenRequest do podpisu XAdES).</summary>
public class AuthenticationTokenRequest
{
    /// <summary>Wyzwanie.</summary>
    public string Challenge { get; set; } = string.Empty;
    /// <summary>Typ identyfikatora kontekstu.</summary>
    public AuthenticationTokenContextIdentifierType ContextType { get; set; }
    /// <summary>Wartość identyfikatora kontekstu.</summary>
    public string ContextValue { get; set; } = string.Empty;
    /// <summary>Sposób identyfikacji podmiotu.</summary>
    public AuthenticationTokenSubjectIdentifierTypeEnum SubjectIdentifierType { get; set; }
}

/// <summary>Serializacja żądania AuthTokenRequest do XML.</summary>
public static class AuthenticationTokenRequestSerializer
{
    /// <summary>Przestrzeń nazw dokumentu AuthTokenRequest KSeF.</summary>
    public const string Namespace = "http://ksef.mf.gov.pl/auth/token/2.0";

    /// <summary>Zwraca dokument AuthTokenRequest (UTF-8, bez podpisu).</summary>
    public static string SerializeToXmlString(AuthenticationTokenRequest request)
    {
        XNamespace ns = Namespace;
        var doc = new XDocument(
            new XDeclaration("1.0", "utf-8", null),
            new XElement(ns + "AuthTokenRequest",
                new XElement(ns + "Challenge", request.Challenge),
                new XElement(ns + "ContextIdentifier",
                    new XElement(ns + request.ContextType.ToString(), request.ContextValue)),
                new XElement(ns + "SubjectIdentifierType",
                    request.SubjectIdentifierType == AuthenticationTokenSubjectIdentifierTypeEnum.CertificateFingerprint
                        ? "certificateFingerprint" : "certificateSubject")));
        return doc.Declaration + Environment.NewLine + doc.Root!.ToString(SaveOptions.None);
    }
}
