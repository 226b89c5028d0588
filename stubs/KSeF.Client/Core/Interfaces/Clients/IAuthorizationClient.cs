// Stand-in for the KSeF.Client library (KSeF.Client.Core.Interfaces.Clients.IAuthorizationClient): only the members this program and the stand-in's coordinator use.
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.Core.Models.Sessions;

namespace KSeF.Client.Core.Interfaces.Clients;

/// <summary>Operacje uwierzytelniania API KSeF.</summary>
public interface IAuthorizationClient
{
    /// <summary>Pobiera wyzwanie uwierzytelniania.</summary>
    Task<AuthenticationChallengeResponse> GetAuthChallengeAsync(CancellationToken ct = default);

    /// <summary>Wysyła podpisany dokument AuthTokenRequest.</summary>
    Task<SignatureResponse> SubmitXadesAuthRequestAsync(string signedXML, bool verifyCertificateChain = false, CancellationToken ct = default);

    /// <summary>Wysyła token KSeF zaszyfrowany kluczem publicznym KSeF.</summary>
    Task<SignatureResponse> SubmitKsefTokenAuthRequestAsync(string challenge, AuthenticationTokenContextIdentifierType contextType, string contextValue, string encryptedToken, CancellationToken ct = default);

    /// <summary>Status operacji uwierzytelniania.</summary>
    Task<StatusInfo> GetAuthStatusAsync(string referenceNumber, string authenticationToken, CancellationToken ct = default);

    /// <summary>Wymienia token operacji uwierzytelniania na tokeny dostępowy i odświeżający.</summary>
    Task<AuthenticationOperationStatusResponse> GetAccessTokenAsync(string authorizationToken, CancellationToken ct = default);

    /// <summary>Odświeża token dostępowy.</summary>
    Task<TokenInfo> RefreshAccessTokenAsync(string refreshToken, CancellationToken ct = default);
}
