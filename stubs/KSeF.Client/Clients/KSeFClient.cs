// Stand-in for the KSeF.Client library (KSeF.Client.Clients): the API clients, answered by the in-process KSeF server instead of HTTP.
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.Core.Models.Sessions;
using KSeF.Client.Core.Models.Sessions.OnlineSession;
using KSeF.Client.DI;
using KSeF.Client.Server;

namespace KSeF.Client.Clients;

/// <summary>Klient sesji interaktywnej KSeF.</summary>
public class KSeFClient : IKSeFClient
{
    /// <summary>
    /// Only BaseUrl is read from these options, and only to build the UPO download address. Every
    /// method here ignores its CancellationToken, which the library passes on with its HTTP
    /// request. The XAdES submit also drops verifyCertificateChain, which the library sends to the
    /// service.
    /// </summary>
    private readonly KSeFClientOptions _options;

    /// <summary>Tworzy klienta dla podanych opcji (adres środowiska).</summary>
    public KSeFClient(KSeFClientOptions options)
    {
        _options = options;
    }

    /// <inheritdoc />
    public Task<OpenOnlineSessionResponse> OpenOnlineSessionAsync(OpenOnlineSessionRequest requestPayload, string accessToken, CancellationToken cancellationToken = default)
        => Task.FromResult(InProcessKsefServer.Current.OpenSession(requestPayload, accessToken));

    /// <inheritdoc />
    public Task<SendInvoiceResponse> SendOnlineSessionInvoiceAsync(SendInvoiceRequest requestPayload, string sessionReferenceNumber, string accessToken, CancellationToken cancellationToken = default)
        => Task.FromResult(InProcessKsefServer.Current.SendInvoice(requestPayload, sessionReferenceNumber, accessToken));

    /// <inheritdoc />
    public Task<SessionInvoice> GetSessionInvoiceAsync(string sessionReference, string invoiceReferenceNumber, string accessToken, CancellationToken cancellationToken = default)
        => Task.FromResult(InProcessKsefServer.Current.GetSessionInvoice(sessionReference, invoiceReferenceNumber, accessToken, _options.BaseUrl));

    /// <inheritdoc />
    public Task<string> GetUpoAsync(Uri uri, CancellationToken cancellationToken = default)
        => Task.FromResult(InProcessKsefServer.Current.GetUpo(uri));
}

/// <summary>Klient operacji uwierzytelniania KSeF.</summary>
public class AuthorizationClient : IAuthorizationClient
{
    /// <inheritdoc />
    public Task<AuthenticationChallengeResponse> GetAuthChallengeAsync(CancellationToken ct = default)
        => Task.FromResult(InProcessKsefServer.Current.IssueChallenge());

    /// <inheritdoc />
    public Task<SignatureResponse> SubmitXadesAuthRequestAsync(string signedXML, bool verifyCertificateChain = false, CancellationToken ct = default)
        => Task.FromResult(InProcessKsefServer.Current.SubmitXades(signedXML));

    /// <inheritdoc />
    public Task<SignatureResponse> SubmitKsefTokenAuthRequestAsync(string challenge, AuthenticationTokenContextIdentifierType contextType, string contextValue, string encryptedToken, CancellationToken ct = default)
        => Task.FromResult(InProcessKsefServer.Current.SubmitKsefToken(challenge, contextType, contextValue, encryptedToken));

    /// <inheritdoc />
    public Task<StatusInfo> GetAuthStatusAsync(string referenceNumber, string authenticationToken, CancellationToken ct = default)
        => Task.FromResult(InProcessKsefServer.Current.GetAuthStatus(referenceNumber, authenticationToken));

    /// <inheritdoc />
    public Task<AuthenticationOperationStatusResponse> GetAccessTokenAsync(string authorizationToken, CancellationToken ct = default)
        => Task.FromResult(InProcessKsefServer.Current.Redeem(authorizationToken));

    /// <inheritdoc />
    public Task<TokenInfo> RefreshAccessTokenAsync(string refreshToken, CancellationToken ct = default)
        => Task.FromResult(InProcessKsefServer.Current.Refresh(refreshToken));
}
