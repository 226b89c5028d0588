// Stand-in for the KSeF.Client library (KSeF.Client.Api.Services.AuthCoordinator): the client side of KSeF authentication.
using System.Text;
using KSeF.Client.Api.Builders.Auth;
using KSeF.Client.Core.Interfaces;
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models.Authorization;

namespace KSeF.Client.Api.Services;

/// <summary>Uwierzytelnianie: wyzwanie, wysłanie żądania, oczekiwanie na wynik, pobranie tokenów.</summary>
public class AuthCoordinator : IAuthCoordinator
{
    private readonly IAuthorizationClient _authorizationClient;

    /// <summary>Tworzy koordynatora korzystającego z klienta uwierzytelniania.</summary>
    public AuthCoordinator(IAuthorizationClient authorizationClient)
    {
        _authorizationClient = authorizationClient;
    }

    /// <inheritdoc />
    public async Task<AuthenticationOperationStatusResponse> AuthKsefTokenAsync(
        AuthenticationTokenContextIdentifierType contextType,
        string contextValue,
        string token,
        ICryptographyService cryptographyService,
        EncryptionMethodEnum encryptionMethod = EncryptionMethodEnum.Rsa,
        AuthenticationTokenAuthorizationPolicy? authorizationPolicy = null,
        CancellationToken cancellationToken = default)
    {
        // In this stub only RSA is accepted; the KSeF.Client library also encrypts the token with
        // ECDSA when that method is requested.
        if (encryptionMethod != EncryptionMethodEnum.Rsa)
        {
            throw new NotSupportedException("Obsługiwane jest tylko szyfrowanie tokenu metodą RSA.");
        }

        var challenge = await _authorizationClient.GetAuthChallengeAsync(cancellationToken);
        var plain = Encoding.UTF8.GetBytes($"{token}|{challenge.Timestamp.ToUnixTimeMilliseconds()}");
        if (!cryptographyService.IsWarmedUp())
        {
            await cryptographyService.WarmupAsync(cancellationToken);
        }
        var encrypted = Convert.ToBase64String(cryptographyService.EncryptWithRSAUsingPublicKey(plain));

        // The authorizationPolicy argument is not sent in this stub, while the library includes it
        // in the authentication request.
        var submission = await _authorizationClient.SubmitKsefTokenAuthRequestAsync(
            challenge.Challenge, contextType, contextValue, encrypted, cancellationToken);
        await WaitForAuthCompletionAsync(submission, cancellationToken, null);
        return await _authorizationClient.GetAccessTokenAsync(submission.AuthenticationToken.Token, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<AuthenticationOperationStatusResponse> AuthAsync(
        AuthenticationTokenContextIdentifierType contextType,
        string contextValue,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType,
        Func<string, Task<string>> xmlSigner,
        AuthenticationTokenAuthorizationPolicy? authorizationPolicy = null,
        CancellationToken cancellationToken = default)
    {
        var challenge = await _authorizationClient.GetAuthChallengeAsync(cancellationToken);
        var request = AuthTokenRequestBuilder.Create()
            .WithChallenge(challenge.Challenge)
            .WithContext(contextType, contextValue)
            .WithIdentifierType(identifierType)
            .Build();
        var signedXml = await xmlSigner(AuthenticationTokenRequestSerializer.SerializeToXmlString(request));

        var submission = await _authorizationClient.SubmitXadesAuthRequestAsync(signedXml, false, cancellationToken);
        await WaitForAuthCompletionAsync(submission, cancellationToken, null);
        return await _authorizationClient.GetAccessTokenAsync(submission.AuthenticationToken.Token, cancellationToken);
    }

    /// <inheritdoc />
    public Task<TokenInfo> RefreshAccessTokenAsync(string refreshToken, CancellationToken cancellationToken = default)
        => _authorizationClient.RefreshAccessTokenAsync(refreshToken, cancellationToken);

    /// <summary>Czeka, aż operacja uwierzytelniania się zakończy; rzuca wyjątek, gdy zakończyła się błędem.</summary>
    private async Task WaitForAuthCompletionAsync(SignatureResponse submission, CancellationToken cancellationToken, TimeSpan? timeout)
    {
        var deadline = DateTimeOffset.UtcNow + (timeout ?? TimeSpan.FromMinutes(2));
        while (true)
        {
            var status = await _authorizationClient.GetAuthStatusAsync(
                submission.ReferenceNumber, submission.AuthenticationToken.Token, cancellationToken);
            if (status.Code == 200)
            {
                return;
            }
            if (status.Code != 100)
            {
                var details = status.Details is { Count: > 0 } ? " " + string.Join(" ", status.Details) : string.Empty;
                throw new InvalidOperationException($"{status.Description} (kod {status.Code}).{details}");
            }
            if (DateTimeOffset.UtcNow > deadline)
            {
                throw new TimeoutException("Przekroczono czas oczekiwania na zakończenie uwierzytelniania.");
            }
            await Task.Delay(500, cancellationToken);
        }
    }
}
