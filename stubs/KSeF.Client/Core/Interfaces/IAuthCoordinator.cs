// Stand-in for the KSeF.Client library (KSeF.Client.Core.Interfaces.IAuthCoordinator): only the members this program uses.
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models.Authorization;

namespace KSeF.Client.Core.Interfaces;

/// <summary>Przeprowadza całe uwierzytelnianie w KSeF: wyzwanie, żądanie, oczekiwanie, tokeny.</summary>
public interface IAuthCoordinator
{
    /// <summary>Uwierzytelnia tokenem KSeF zaszyfrowanym kluczem publicznym KSeF.</summary>
    Task<AuthenticationOperationStatusResponse> AuthKsefTokenAsync(
        AuthenticationTokenContextIdentifierType contextType,
        string contextValue,
        string token,
        ICryptographyService cryptographyService,
        EncryptionMethodEnum encryptionMethod = EncryptionMethodEnum.Rsa,
        AuthenticationTokenAuthorizationPolicy? authorizationPolicy = null,
        CancellationToken cancellationToken = default);

    /// <summary>Uwierzytelnia dokumentem AuthTokenRequest podpisanym przez podany podpisujący (XAdES).</summary>
    Task<AuthenticationOperationStatusResponse> AuthAsync(
        AuthenticationTokenContextIdentifierType contextType,
        string contextValue,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType,
        Func<string, Task<string>> xmlSigner,
        AuthenticationTokenAuthorizationPolicy? authorizationPolicy = null,
        CancellationToken cancellationToken = default);

    /// <summary>Zwraca nowy token dostępowy na podstawie tokenu odświeżającego.</summary>
    Task<TokenInfo> RefreshAccessTokenAsync(string refreshToken, CancellationToken cancellationToken = default);
}
