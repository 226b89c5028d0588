/*
 * Signs a client into the KSeF service and keeps its session tokens usable, by three routes: a
 * KSeF token sent through the coordinator, an external XML signer, or a locally signed XAdES
 * request built from a PEM certificate or a generated self-signed one. Every route that gets
 * tokens ends in ProcessAuthenticationResponseAsync, which checks that both access and refresh
 * tokens are present, reads their expiry from the JWTs and, when asked, saves a credentials
 * profile and a session token through the authentication service. GetValidAccessTokenAsync reads
 * that saved state back, returns the access token while it still has more than a minute left,
 * refreshes it with the refresh token otherwise, and can fall back to TryAutoReauthorizeAsync,
 * which replays a saved token or certificate login. The authenticate, refresh and reauthorize
 * methods report failures as an AuthenticationResult with Success false instead of throwing, while
 * GenerateAuthenticationXmlAsync logs and rethrows.
 */
#nullable enable
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.Logging;
using KSeF.Client.Api.Builders.Auth;
using KSeF.Client.Api.Builders.X509Certificates;
using KSeF.Client.Api.Services;
using KSeF.Client.Core.Interfaces;
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models.Authorization;
using ElraRix.Data;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Implementacja serwisu do autoryzacji w KSeF
/// </summary>
public class KsefAuthorizationOrchestrator : IKsefAuthorizationOrchestrator
{
    /// <summary>
    /// Runs the token and external-signer logins and the refresh-token exchange; its non-public
    /// WaitForAuthCompletionAsync is also reached by reflection in the signed-XML path.
    /// </summary>
    private readonly IAuthCoordinator _authCoordinator;
    /// <summary>
    /// Low-level KSeF calls used by the XAdES path: fetching the challenge, submitting the signed
    /// request and exchanging the authentication token for access and refresh tokens.
    /// </summary>
    private readonly IAuthorizationClient _authorizationClient;
    /// <summary>
    /// Storage for credential profiles and session tokens; the active profile it returns drives
    /// refresh and auto-reauthorization.
    /// </summary>
    private readonly IKsefAuthenticationService _authService;
    /// <summary>
    /// Handed to the coordinator on the token login so it can encrypt the KSeF token with the RSA
    /// method chosen there.
    /// </summary>
    private readonly ICryptographyService _cryptographyService;
    private readonly ILogger<KsefAuthorizationOrchestrator> _logger;

    /// <summary>
    /// Dependencies are stored as given, with no null checks, so a missing service only shows up as
    /// an exception inside the method that first uses it.
    /// </summary>
    public KsefAuthorizationOrchestrator(
        IAuthCoordinator authCoordinator,
        IAuthorizationClient authorizationClient,
        IKsefAuthenticationService authService,
        ICryptographyService cryptographyService,
        ILogger<KsefAuthorizationOrchestrator> logger)
    {
        _authCoordinator = authCoordinator;
        _authorizationClient = authorizationClient;
        _authService = authService;
        _cryptographyService = cryptographyService;
        _logger = logger;
    }

    /// <summary>
    /// Keeps the older signature working: auto-reauthorization is switched off by passing false to
    /// the full overload.
    /// </summary>
    public async Task<AuthenticationResult> AuthenticateWithTokenAsync(
        string token,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        string? profileName = null)
    {
        // Awaits the full overload, which already turns every exception into a failed result, so
        // this wrapper needs no try block of its own.
        return await AuthenticateWithTokenAsync(token, contextIdentifierValue, contextType, rememberCredentials, false, profileName);
    }

    public async Task<AuthenticationResult> AuthenticateWithTokenAsync(
        string token,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        bool allowAutoReauthorization,
        string? profileName = null)
    {
        // Anything thrown by the coordinator or by response processing is caught below and becomes
        // a failed result, so callers never see an exception from this method.
        try
        {
            // The coordinator call below does the whole token exchange and returns the final
            // status with access and refresh tokens; the authorization policy is left null.
            _logger.LogInformation("Rozpoczęcie autoryzacji z tokenem KSeF");

            // Authorize using coordinator
            var response = await _authCoordinator.AuthKsefTokenAsync(
                contextType: contextType,
                contextValue: contextIdentifierValue,
                token: token,
                cryptographyService: _cryptographyService,
                encryptionMethod: EncryptionMethodEnum.Rsa,
                authorizationPolicy: null
            );

            // Process response
            return await ProcessAuthenticationResponseAsync(
                response,
                token,
                null,
                null,
                null,
                Data.KsefAuthenticationType.Token,
                rememberCredentials,
                allowAutoReauthorization,
                profileName);
        }
        catch (Exception ex)
        {
            // Only ex.Message goes into ErrorMessage; the full exception with its stack is kept in
            // the log.
            _logger.LogError(ex, "Błąd podczas autoryzacji z tokenem");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd autoryzacji: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Same as the full certificate overload with auto-reauthorization set to false.
    /// </summary>
    public async Task<AuthenticationResult> AuthenticateWithCertificateAsync(
        string certificate,
        string privateKey,
        string password,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        string? profileName = null)
    {
        // The full overload validates the inputs, so empty values are caught there and not here.
        return await AuthenticateWithCertificateAsync(certificate, privateKey, password, contextIdentifierValue, contextType, rememberCredentials, false, profileName);
    }

    public async Task<AuthenticationResult> AuthenticateWithCertificateAsync(
        string certificate,
        string privateKey,
        string password,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        bool allowAutoReauthorization,
        string? profileName = null)
    {
        // The outer try covers XML generation, signing and sending; the certificate-loading step
        // has its own catch so that a bad PEM or wrong password gets a more specific message.
        try
        {
            // The three checks below run in order and return at the first failure, so a call with
            // both certificate and key empty reports only the missing certificate. Whitespace-only
            // strings count as missing, and the context value itself is not checked here.
            _logger.LogInformation("Rozpoczęcie autoryzacji z certyfikatem KSeF");

            // Walidacja wejścia
            if (string.IsNullOrWhiteSpace(certificate))
            {
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Certyfikat jest wymagany"
                };
            }

            // The private key is required because the PEM certificate alone cannot sign the
            // request.
            if (string.IsNullOrWhiteSpace(privateKey))
            {
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Klucz prywatny jest wymagany"
                };
            }

            // A password is required even for a key that might not be encrypted; an empty password
            // is rejected before any parsing happens.
            if (string.IsNullOrWhiteSpace(password))
            {
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Hasło do klucza prywatnego jest wymagane"
                };
            }

            // Krok 1: Wygeneruj XML InitSessionSignedRequest
            var xmlContent = await GenerateAuthenticationXmlAsync(
                contextIdentifierValue,
                contextType,
                AuthenticationTokenSubjectIdentifierTypeEnum.CertificateSubject);

            // The XML here is unsigned and holds the fresh challenge, so it must be signed and
            // sent before that challenge is no longer accepted by the server.
            _logger.LogDebug("Wygenerowano XML do podpisu, długość: {Length} bajtów", xmlContent.Length);

            // Krok 2: Utwórz obiekt X509Certificate2 z PEM certyfikatu i klucza prywatnego
            X509Certificate2 x509Certificate;
            // Loading is isolated so that errors from CertificateHelper are reported as "loading"
            // errors instead of generic authorization errors.
            try
            {
                // The resulting certificate must carry its private key, since
                // SignatureService.Sign below uses it to produce the XAdES signature;
                // HasPrivateKey is logged to make a missing key visible.
                x509Certificate = CertificateHelper.CreateCertificateFromPem(
                    certificate, 
                    privateKey, 
                    password, 
                    _logger);

                // Only the subject, thumbprint and key flag are logged, never the key material or
                // the password.
                _logger.LogInformation("Utworzono certyfikat: Subject={Subject}, Thumbprint={Thumbprint}, HasPrivateKey={HasKey}",
                    x509Certificate.Subject,
                    x509Certificate.Thumbprint,
                    x509Certificate.HasPrivateKey);
            }
            catch (Exception ex)
            {
                // No certificate exists yet at this point, so returning early needs no disposal.
                _logger.LogError(ex, "Błąd podczas tworzenia certyfikatu z PEM");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = $"Błąd wczytywania certyfikatu: {ex.Message}"
                };
            }

            // Krok 3: Podpisz XML za pomocą SignatureService (oficjalne API KSeF)
            string signedXml = SignatureService.Sign(xmlContent, x509Certificate);

            // From here the certificate is only needed for the finally block that disposes of it.
            _logger.LogInformation("Podpisano XML certyfikatem, długość: {Length} bajtów", signedXml.Length);

            // Krok 4: Wyślij podpisany XML do KSeF używając nowej metody
            try
            {
                // The signed-XML path always saves a profile and session token of type
                // ExternalSignature with no stored credentials, whatever rememberCredentials says;
                // the block below then turns that profile into a certificate profile when the
                // caller asked to remember.
                var result = await AuthenticateWithSignedXmlAsync(signedXml, rememberCredentials, profileName);


                // Jeśli użytkownik chce zapamiętać credentials, zaktualizuj profil o certyfikat
                if (result.Success && rememberCredentials)
                {
                    // Works on whatever GetActiveProfileAsync returns right after the save above,
                    // which created its profile with IsActive set to true.
                    _logger.LogInformation("Autoryzacja certyfikatem zakończona sukcesem, zapisywanie danych certyfikatu");

                    // If no active profile is found, the login still succeeds but the certificate
                    // data is not stored, so later auto-reauthorization cannot use it.
                    var profile = await _authService.GetActiveProfileAsync();
                    if (profile != null)
                    {
                        // The PEM certificate, key and password are stored as passed in, so
                        // TryAutoReauthorizeAsync can feed them back into this same method.
                        profile.Certificate = certificate;
                        profile.PrivateKey = privateKey;
                        profile.PrivateKeyPassword = password;  // Hasło do klucza prywatnego
                        // Overwrites the ExternalSignature type set by the signed-XML path, so
                        // that TryAutoReauthorizeAsync takes the certificate branch instead of
                        // refusing.
                        profile.AuthenticationType = Data.KsefAuthenticationType.Certificate;
                        // This flag is applied here because the signed-XML path always saves its
                        // profile with auto-reauthorization off.
                        profile.AllowAutoReauthorization = allowAutoReauthorization;

                        // Saving the same profile object again updates it in place rather than
                        // creating a second profile.
                        await _authService.SaveProfileAsync(profile);

                        // Logs the stored flag back from the profile, which shows what was
                        // actually saved.
                        _logger.LogInformation("Zaktualizowano profil {ProfileId} o dane certyfikatu i auto-reautoryzację: {AutoReauth}",
                            profile.Id, profile.AllowAutoReauthorization);
                    }
                }

                // The result is returned even if updating the profile failed to find one, since
                // the tokens themselves are valid.
                return result;
            }
            finally
            {
                // Runs on success, failure and exceptions alike, so the certificate and its key
                // handle are released once signing and sending are done.
                x509Certificate?.Dispose();
            }
        }
        catch (Exception ex)
        {
            // Catches failures from XML generation (which rethrows), signing and sending, and
            // turns them into a failed result.
            _logger.LogError(ex, "Błąd podczas autoryzacji z certyfikatem");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd autoryzacji: {ex.Message}"
            };
        }
    }

/// <summary>
/// The signer delegate is passed straight to the coordinator, which drives the whole exchange with
/// it; nothing about the login is saved, because rememberCredentials is passed as false below.
/// </summary>
public async Task<AuthenticationResult> AuthenticateWithExternalSignatureAsync(
        Func<string, Task<string>> xmlSigner,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType)
    {
        // Exceptions from the coordinator or from the signer delegate it calls end up in the catch
        // below.
        try
        {
            // The identifier type is supplied by the caller here, unlike the certificate path,
            // which always uses CertificateSubject.
            _logger.LogInformation("Rozpoczęcie autoryzacji z podpisem zewnętrznym");

            // Authorize using external XML signer
            var response = await _authCoordinator.AuthAsync(
                contextType: contextType,
                contextValue: contextIdentifierValue,
                identifierType: identifierType,
                xmlSigner: xmlSigner,
                authorizationPolicy: null
            );

            // Process response
            return await ProcessAuthenticationResponseAsync(
                response,
                null,
                null,
                null,
                null,
                Data.KsefAuthenticationType.ExternalSignature,
                false,
                false,
                null);
        }
        catch (Exception ex)
        {
            // A failed external signature gives the same kind of result as any other error, with
            // only the message text kept.
            _logger.LogError(ex, "Błąd podczas autoryzacji z podpisem zewnętrznym");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd autoryzacji: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// credentialsId is the profile id under which the session token was saved; the refresh token
    /// itself is read from storage and is not passed in.
    /// </summary>
    public async Task<AuthenticationResult> RefreshAccessTokenAsync(int credentialsId)
    {
        // Exceptions from storage, the coordinator or saving are all turned into a failed result.
        try
        {
            // Get active session token
            var sessionToken = await _authService.GetActiveSessionTokenAsync(credentialsId);
            // Without a stored session there is no refresh token, so nothing is sent to KSeF.
            if (sessionToken == null)
            {
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Brak aktywnej sesji do odświeżenia"
                };
            }

            // The refresh token stays the same; only the access token and its expiry change below.
            _logger.LogInformation("Odświeżanie access token dla profilu {CredentialsId}", credentialsId);

            // Refresh access token using refresh token
            var refreshResult = await _authCoordinator.RefreshAccessTokenAsync(sessionToken.RefreshToken);

            // Parse updated token expiration
            var (accessExpiresAt, refreshExpiresAt) = ParseTokenExpiration(
                refreshResult.Token,
                sessionToken.RefreshToken);

            // Update session token
            sessionToken.AccessToken = refreshResult.Token;
            // Both expiries are parsed together, so if either token is not a readable JWT both
            // fall back to the default spans; only the access expiry is stored here, while the
            // refresh expiry goes only into the returned result.
            sessionToken.AccessTokenExpiresAt = accessExpiresAt;
            // Local time, to match the local expiry times produced by ParseTokenExpiration.
            sessionToken.LastRefreshedAt = DateTime.Now;

            // The stored session must be updated before returning, because
            // GetValidAccessTokenAsync reads the new expiry from storage on its next call.
            await _authService.SaveSessionTokenAsync(sessionToken);

            // The session reference number is carried over from the stored session, since the
            // refresh response is not checked for one.
            return new AuthenticationResult
            {
                Success = true,
                AccessToken = refreshResult.Token,
                RefreshToken = sessionToken.RefreshToken,
                AccessTokenExpiresAt = accessExpiresAt,
                RefreshTokenExpiresAt = refreshExpiresAt,
                SessionReferenceNumber = sessionToken.SessionReferenceNumber
            };
        }
        catch (Exception ex)
        {
            // A failed refresh returns Success false, which GetValidAccessTokenAsync turns into a
            // null token.
            _logger.LogError(ex, "Błąd podczas odświeżania tokenu");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd odświeżania tokenu: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Without a context provider, auto-reauthorization can never run, so an expired refresh token
    /// or a missing session simply gives null.
    /// </summary>
    public async Task<string?> GetValidAccessTokenAsync()
    {
        // Passing null selects the behaviour without reauthorization in the full overload.
        return await GetValidAccessTokenAsync(null);
    }

    /// <summary>
    /// Unlike the authenticate methods this has no try block, so a storage exception reaches the
    /// caller. The order is: active profile, its session, refresh-token expiry, access-token
    /// expiry, and only then a refresh.
    /// </summary>
    public async Task<string?> GetValidAccessTokenAsync(Func<Task<KsefAuthenticationContext?>>? contextProvider)
    {
        // Pobierz aktywny profil
        var profile = await _authService.GetActiveProfileAsync();
        // With no active profile there is nothing to reauthorize with either, so null is returned
        // at once.
        if (profile == null)
        {
            _logger.LogWarning("Brak aktywnego profilu autoryzacji");
            // Null always means no usable token; the reason is only in the log.
            return null;
        }

        // Pobierz token sesji dla aktywnego profilu
        var sessionToken = await _authService.GetActiveSessionTokenAsync(profile.Id);
        // A missing session and an expired refresh token are handled the same way below:
        // reauthorize if the profile allows it and a provider was given, otherwise null.
        if (sessionToken == null)
        {
            _logger.LogWarning("Brak aktywnej sesji dla profilu {ProfileId}", profile.Id);

            // Jeśli auto-reautoryzacja jest włączona i mamy dane kontekstu, spróbuj zalogować się ponownie
            if (profile.AllowAutoReauthorization && contextProvider != null)
            {
                // TryAutoReauthorizeAsync loads the active profile again and checks the flag again
                // before logging in.
                _logger.LogInformation("Próba automatycznej reautoryzacji dla profilu {ProfileId}", profile.Id);
                // On success the new access token is returned directly, without checking it
                // against the one-minute margin used below.
                var reauthResult = await TryAutoReauthorizeAsync(contextProvider);
                return reauthResult.Success ? reauthResult.AccessToken : null;
            }

            // Auto-reauthorization is off or no provider was given, so the caller must log in
            // again.
            return null;
        }

        // Local time, matching the local expiry values stored by
        // ProcessAuthenticationResponseAsync and RefreshAccessTokenAsync.
        var now = DateTime.Now;

        // Sprawdź czy refresh token wygasł
        if (sessionToken.RefreshTokenExpiresAt <= now)
        {
            // An expired refresh token cannot be used to refresh, so the only way forward is a
            // full new login.
            _logger.LogWarning("Refresh token wygasł dla profilu {ProfileId}", profile.Id);

            // Jeśli auto-reautoryzacja jest włączona i mamy dane kontekstu, spróbuj zalogować się ponownie
            if (profile.AllowAutoReauthorization && contextProvider != null)
            {
                // Same path as the missing-session case above.
                _logger.LogInformation("Próba automatycznej reautoryzacji dla profilu {ProfileId}", profile.Id);
                var reauthResult = await TryAutoReauthorizeAsync(contextProvider);
                // A failed reauthorization gives null; its error message is not passed on to the
                // caller.
                return reauthResult.Success ? reauthResult.AccessToken : null;
            }

            // Without reauthorization the stale session is left as it is in storage.
            return null;
        }

        // Sprawdź czy access token wygasł lub wkrótce wygaśnie
        if (sessionToken.AccessTokenExpiresAt > now.AddMinutes(1))
        {
            // Token jest jeszcze ważny
            return sessionToken.AccessToken;
        }

        // Access token wygasł, odśwież go
        _logger.LogInformation("Access token wygasł, odświeżam...");
        // Reached when the access token has one minute or less left. For example, with an expiry
        // of 12:00:30 and now 11:59:45, now plus one minute is 12:00:45, which is not earlier than
        // the expiry, so the token is refreshed instead of returned.
        var refreshResult = await RefreshAccessTokenAsync(profile.Id);

        // If the refresh fails, no reauthorization is tried in this call, even when the profile
        // allows it.
        return refreshResult.Success ? refreshResult.AccessToken : null;
    }

    /// <summary>
    /// Public, so it can also be called directly. The checks run in order, profile, flag,
    /// remembered credentials, context, and each failure returns a result without touching KSeF.
    /// </summary>
    public async Task<AuthenticationResult> TryAutoReauthorizeAsync(Func<Task<KsefAuthenticationContext?>> contextProvider)
    {
        // All failures, including those of the login being replayed, come back as a failed result.
        try
        {
            _logger.LogInformation("Rozpoczęcie automatycznej reautoryzacji");

            // 1. Pobierz aktywny profil
            var profile = await _authService.GetActiveProfileAsync();
            // Uses the active profile, not the one a caller might have in mind, so switching
            // profiles changes what is replayed.
            if (profile == null)
            {
                _logger.LogWarning("Brak aktywnego profilu - nie można automatycznie reautoryzować");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Brak aktywnego profilu autoryzacji"
                };
            }

            // 2. Sprawdź czy auto-reautoryzacja jest włączona
            if (!profile.AllowAutoReauthorization)
            {
                // The flag is stored per profile by the authenticate methods from their
                // allowAutoReauthorization argument.
                _logger.LogWarning("Automatyczna reautoryzacja wyłączona dla profilu {ProfileId}", profile.Id);
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Automatyczna reautoryzacja nie jest włączona dla tego profilu"
                };
            }

            // 3. Sprawdź czy mamy zapisane credentials
            if (!profile.RememberCredentials)
            {
                // RememberCredentials is set to true on every profile
                // ProcessAuthenticationResponseAsync saves, so this mostly stops profiles stored
                // by other means.
                _logger.LogWarning("Profil {ProfileId} nie ma zapisanych danych uwierzytelniających", profile.Id);
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Brak zapisanych danych uwierzytelniających"
                };
            }

            // 4. Pobierz kontekst (nip lub internal ID)
            var context = await contextProvider();
            if (context == null)
            {
                // Without a context value and type, neither login below can be built.
                _logger.LogError("Nie można uzyskać kontekstu autoryzacji");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Brak kontekstu autoryzacji (NIP lub ID wewnętrzny)"
                };
            }

            // The context value is logged, but no token, key or password is.
            _logger.LogInformation("Profil {ProfileId} - typ autoryzacji: {AuthType}, kontekst: {Context}",
                profile.Id, profile.AuthenticationType, context.ContextValue);

            // 5. Wykonaj ponowne logowanie w zależności od typu autoryzacji
            switch (profile.AuthenticationType)
            {
                // The stored KSeF token is sent again through the full token login; that login
                // saves its result through ProcessAuthenticationResponseAsync, so the session is
                // replaced as well.
                case KsefAuthenticationType.Token:
                    // Whitespace-only counts as missing, as in the certificate checks.
                    if (string.IsNullOrWhiteSpace(profile.KsefToken))
                    {
                        _logger.LogWarning("Profil {ProfileId} nie ma zapisanego tokenu", profile.Id);
                        return new AuthenticationResult { Success = false, ErrorMessage = "Brak zapisanego tokenu KSeF" };
                    }

                    _logger.LogInformation("Automatyczna reautoryzacja tokenem dla profilu {ProfileId}", profile.Id);
                    // rememberCredentials and allowAutoReauthorization are forced to true so that
                    // the new profile keeps the token and can be reauthorized again next time.
                    return await AuthenticateWithTokenAsync(
                        profile.KsefToken,
                        context.ContextValue,
                        context.ContextType,
                        rememberCredentials: true,
                        allowAutoReauthorization: true,
                        profileName: profile.ProfileName);

                // All three parts are needed, because AuthenticateWithCertificateAsync rejects any
                // of them when empty.
                case KsefAuthenticationType.Certificate:
                    if (string.IsNullOrWhiteSpace(profile.Certificate) ||
                        string.IsNullOrWhiteSpace(profile.PrivateKey) ||
                        string.IsNullOrWhiteSpace(profile.PrivateKeyPassword))
                    {
                        _logger.LogWarning("Profil {ProfileId} nie ma kompletnych danych certyfikatu", profile.Id);
                        return new AuthenticationResult { Success = false, ErrorMessage = "Brak kompletnych danych certyfikatu" };
                    }

                    _logger.LogInformation("Automatyczna reautoryzacja certyfikatem dla profilu {ProfileId}", profile.Id);
                    // Goes through the full certificate flow: fresh challenge, new signature and a
                    // profile update with the same stored PEM data.
                    return await AuthenticateWithCertificateAsync(
                        profile.Certificate,
                        profile.PrivateKey,
                        profile.PrivateKeyPassword,
                        context.ContextValue,
                        context.ContextType,
                        rememberCredentials: true,
                        allowAutoReauthorization: true,
                        profileName: profile.ProfileName);

                // Profiles saved by the signed-XML path have this type until the certificate path
                // overwrites it, so a profile that was never updated ends up here.
                case KsefAuthenticationType.ExternalSignature:
                    // Dla XAdES nie możemy wykonać reautoryzacji automatycznie, bo wymaga to podpisu zewnętrznego
                    _logger.LogWarning("Automatyczna reautoryzacja nie jest obsługiwana dla podpisu zewnętrznego");
                    return new AuthenticationResult
                    {
                        Success = false,
                        ErrorMessage = "Automatyczna reautoryzacja nie jest dostępna dla autoryzacji z podpisem zewnętrznym"
                    };

                // Covers any enum value not listed above, including values read from storage that
                // do not match a known type.
                default:
                    _logger.LogError("Nieznany typ autoryzacji: {AuthType}", profile.AuthenticationType);
                    return new AuthenticationResult { Success = false, ErrorMessage = "Nieznany typ autoryzacji" };
            }
        }
        catch (Exception ex)
        {
            // For example, an exception thrown by the context provider lands here.
            _logger.LogError(ex, "Błąd podczas automatycznej reautoryzacji");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd automatycznej reautoryzacji: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Generuje XML InitSessionSignedRequest do podpisu
    /// </summary>
    public async Task<string> GenerateAuthenticationXmlAsync(
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType)
    {
        // The try only adds a log entry; the exception is rethrown so callers decide how to report
        // it.
        try
        {
            // Each call fetches a new challenge from KSeF, so the generated XML is valid only for
            // that one login attempt.
            _logger.LogInformation("Generowanie XML InitSessionSignedRequest dla kontekstu: {Context}", 
                contextIdentifierValue);

            // Pobierz challenge (wyzwanie) dla sesji
            var challengeResponse = await _authorizationClient.GetAuthChallengeAsync(
                ct: System.Threading.CancellationToken.None);

            // Zbuduj request używając AuthTokenRequestBuilder
            var authRequest = AuthTokenRequestBuilder
                .Create()
                .WithChallenge(challengeResponse.Challenge)
                .WithContext(contextType, contextIdentifierValue)
                .WithIdentifierType(identifierType)
                .Build();

            // Serializuj do XML - BEZ podpisu cyfrowego
            string xmlContent = AuthenticationTokenRequestSerializer.SerializeToXmlString(authRequest);
            
            // The XML is returned unsigned; callers sign it themselves or with SignatureService
            // before sending it through AuthenticateWithSignedXmlAsync.
            _logger.LogInformation("Wygenerowano XML InitSessionSignedRequest, długość: {Length} bajtów",
                xmlContent.Length);

            // The same string must be signed without changes, since any change after signing
            // breaks the signature.
            return xmlContent;
        }
        catch (Exception ex)
        {
            // throw; keeps the original stack trace for the caller's catch and log.
            _logger.LogError(ex, "Błąd podczas generowania XML do podpisu");
            throw;
        }
    }

    /// <summary>
    /// Autoryzuje się w KSeF za pomocą już podpisanego XML
    /// </summary>
    public async Task<AuthenticationResult> AuthenticateWithSignedXmlAsync(
        string signedXml,
        bool rememberCredentials = false,
        string? profileName = null)
    {
        // The steps are: basic checks, submit, wait for KSeF to finish, exchange the
        // authentication token, then save. Tokens cannot be fetched before the wait step
        // completes.
        try
        {
            _logger.LogInformation("Rozpoczęcie autoryzacji z podpisanym XML");

            // Rejected before any network call.
            if (string.IsNullOrWhiteSpace(signedXml))
            {
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Podpisany XML nie może być pusty"
                };
            }

            // Sprawdź czy XML zawiera podpis
            if (!signedXml.Contains("<ds:Signature") && !signedXml.Contains("<Signature"))
            {
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "XML nie zawiera podpisu XAdES"
                };
            }

            // The string is sent as given; it is not parsed or re-serialised, so the signature
            // stays intact.
            _logger.LogDebug("Wysyłanie podpisanego XML do KSeF, długość: {Length} bajtów",
                signedXml.Length);

            // Wyślij podpisany request - uzyskaj SignatureResponse z ReferenceNumber i AuthenticationToken
            // Zgodnie z dokumentacją KSeF: SubmitXadesAuthRequestAsync(signedXml, verifyCertificateChain: false, token)
            var submissionResponse = await _authorizationClient.SubmitXadesAuthRequestAsync(
                signedXml,
                verifyCertificateChain: false,
                ct: System.Threading.CancellationToken.None);

            // submissionResponse holds both the reference number the wait step needs and the
            // authentication token used to fetch the final tokens.
            _logger.LogInformation("Wysłano podpisany XML, ReferenceNumber: {RefNumber}, AuthToken otrzymany",
                submissionResponse.ReferenceNumber);

            // 🔑 KRYTYCZNE: Czekaj na zakończenie procesu autoryzacji w KSeF
            // Uwaga: Metoda jest prywatna, używamy odbicia (reflection) do jej wywołania
            _logger.LogDebug("Oczekiwanie na zakończenie procesu autoryzacji w KSeF...");
            
            // The method is looked up by name on the runtime type of the coordinator and must be a
            // non-public instance method; if it is missing or renamed, the branch below returns a
            // failed result.
            var waitMethod = _authCoordinator.GetType()
                .GetMethod("WaitForAuthCompletionAsync", 
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            
            // Ends the attempt before any tokens are requested, since they would not be ready yet.
            if (waitMethod == null)
            {
                _logger.LogError("Nie można znaleźć metody WaitForAuthCompletionAsync");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Błąd wewnętrzny - brak metody oczekiwania na autoryzację"
                };
            }

            // The three arguments are passed by position: the submission response, a token that is
            // never cancelled, and null for the last parameter. If the argument list does not
            // match, Invoke throws and the outer catch reports it.
            var waitResult = waitMethod.Invoke(_authCoordinator, new object?[] { submissionResponse, System.Threading.CancellationToken.None, null });
            // The method is expected to return a Task; anything else, including null, is treated
            // as failure.
            if (waitResult is System.Threading.Tasks.Task waitTask)
            {
                // If KSeF reports the login as failed, the awaited task throws and the outer catch
                // turns this into a failed result.
                await waitTask;
                _logger.LogInformation("Proces autoryzacji w KSeF zakończony pomyślnie");
            }
            else
            {
                _logger.LogError("Nie można uruchomić zadania oczekiwania na autoryzację");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Błąd wewnętrzny - nie można oczekiwać na autoryzację"
                };
            }

            // Teraz pobierz access token i refresh token
            // Będą dostępne dopiero po zakończeniu procesu autoryzacji
            _logger.LogDebug("Pobieranie tokenów dostępowych z KSeF...");
            
            // The authentication token from the submission, not the signed XML, is exchanged for
            // the access and refresh tokens.
            var authResponse = await _authorizationClient.GetAccessTokenAsync(
                authorizationToken: submissionResponse.AuthenticationToken.Token,
                ct: System.Threading.CancellationToken.None);

            // ProcessAuthenticationResponseAsync also checks for null; this check gives a more
            // specific message.
            if (authResponse == null)
            {
                _logger.LogError("Nie otrzymano odpowiedzi z tokenami dostępowymi");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Nie otrzymano tokenów dostępowych z KSeF"
                };
            }

            // ProcessAuthenticationResponseAsync still checks that both tokens are non-empty
            // before treating this as success.
            _logger.LogInformation("Otrzymano tokeny dostępowe: AccessToken i RefreshToken");

            // Przetwarzaj odpowiedź autoryzacji (profil i token sesji są zawsze zapisywane)
            return await ProcessAuthenticationResponseAsync(
                authResponse,
                null,
                null,
                null,
                null,
                Data.KsefAuthenticationType.ExternalSignature,
                true,
                false,
                profileName ?? $"Autoryzacja XAdES {DateTime.Now:yyyy-MM-dd HH:mm}");
        }
        catch (Exception ex)
        {
            // Covers failures of the submission, the reflection call, the wait and the token
            // request alike.
            _logger.LogError(ex, "Błąd podczas autoryzacji z podpisanym XML");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd autoryzacji: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Autoryzuje się w KSeF za pomocą certyfikatu self-signed wygenerowanego w pamięci (do testów)
    /// Korzysta z oficjalnej biblioteki KSeF.Client do generowania certyfikatu
    /// 
    /// 1. Identyfikator kontekstu jest umieszczany w numerze seryjnym certyfikatu
    /// 2. Nie potrzebuje pliku PEM - certyfikat jest generowany w pamięci
    /// 3. Nie zapisuje certyfikatu do profilu
    /// </summary>
    public async Task<AuthenticationResult> AuthenticateWithSelfSignedCertificateAsync(
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType,
        string subjectName,
        bool rememberCredentials = false,
        string? profileName = null)
    {
        // Nothing here is written to disk or saved to a profile except what
        // AuthenticateWithSignedXmlAsync saves, which always stores an ExternalSignature profile
        // without the certificate.
        try
        {
            _logger.LogInformation("Rozpoczęcie autoryzacji z certyfikatem self-signed dla testu");

            // Krok 1: Wygeneruj XML do podpisu BEZ zapisywania do pliku
            string xmlContent = await GenerateAuthenticationXmlAsync(
                contextIdentifierValue,
                contextType,
                identifierType);

            // The challenge inside this XML is fresh, so signing and sending follow straight away.
            _logger.LogDebug("Wygenerowano niezapisany XML, długość: {Length} bajtów", xmlContent.Length);

            // Krok 2: Wygeneruj certyfikat testowy z oficjalnej biblioteki KSeF.Client (bez zapisu do pliku)
            X509Certificate2? selfSignedCertificate = CreateSelfSignedCertificate(contextIdentifierValue);

            // CreateSelfSignedCertificate throws instead of returning null, so this line is
            // reached only with a certificate.
            _logger.LogInformation("Utworzono certyfikat testowy: Subject={Subject}, Thumbprint={Thumbprint}",
                selfSignedCertificate.Subject,
                selfSignedCertificate.Thumbprint);

            // Krok 3: Podpisz XML metodą SignatureService.Sign()
            string signedXml = global::KSeF.Client.Api.Services.SignatureService.Sign(xmlContent, selfSignedCertificate);

            _logger.LogInformation("Podpisano XML certyfikatem testowym, długość: {Length} bajtów", signedXml.Length);

            // Krok 4: Podgląd początku podpisanego XML
            string xmlPreview = signedXml.Length > 500 ? signedXml.Substring(0, 500) : signedXml;
            // Logged at debug level only, since the signed XML carries the certificate and the
            // challenge.
            _logger.LogDebug("Podpisany XML (początek): {XmlPreview}", xmlPreview);

            // Krok 5: Wyślij podpisany XML do KSeF
            return await AuthenticateWithSignedXmlAsync(signedXml, rememberCredentials, profileName);
        }
        catch (Exception ex)
        {
            // Failures here include certificate generation errors wrapped by
            // CreateSelfSignedCertificate.
            _logger.LogError(ex, "Błąd podczas autoryzacji z certyfikatem self-signed");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd autoryzacji testowej: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Tworzy certyfikat self-signed X.509 do testu KSeF używając oficjalnej biblioteki KSeF.Client
    /// </summary>
    private X509Certificate2 CreateSelfSignedCertificate(string serialNumber)
    {
        // Any builder failure is logged and rethrown as InvalidOperationException, with the
        // original kept as the inner exception.
        try
        {
            // The serial number becomes this prefix, a hyphen and the context value; for a context
            // value of 1234567890 the serial is TINPL-1234567890.
            string organizationIdentifier = "TINPL"; // Kod dla NIP zgodnie ze specyfikacją ETSI EN 319 412-1
            // RSA, the same method used to encrypt the token in the token login.
            EncryptionMethodEnum encryptionMethod = EncryptionMethodEnum.Rsa;

            // The subject fields are fixed except for the serial number, so certificates for
            // different contexts differ only there.
            return global::KSeF.Client.Api.Builders.X509Certificates.SelfSignedCertificateForSignatureBuilder.Create()
                .WithGivenName("A")
                .WithSurname("R")
                .WithSerialNumber(organizationIdentifier + "-" + serialNumber)
                .WithCommonName("A R")  // CommonName = "Imię Nazwisko"
                .AndEncryptionType(encryptionMethod)
                .Build();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas tworzenia certyfikatu self-signed");
            throw new InvalidOperationException("Nie można utworzyć certyfikatu testowego", ex);
        }
    }

    /// <summary>
    /// Podpisuje XML certyfikatem X509 (podpis XMLDSig typu enveloped)
    /// </summary>
    private string SignXmlWithCertificate(string xmlContent, X509Certificate2 certificate)
    {
        // Failures while loading, signing or writing are wrapped in an InvalidOperationException
        // after logging.
        try
        {
            _logger.LogDebug("Rozpoczęcie podpisywania XML, długość wejściowa: {Length} bajtów", xmlContent.Length);

            // Załaduj XML
            var xmlDoc = new XmlDocument { PreserveWhitespace = false };
            // Throws on malformed XML, which the catch below wraps.
            xmlDoc.LoadXml(xmlContent);

            // Wygeneruj podpis XMLDSig
            var signedXml = new System.Security.Cryptography.Xml.SignedXml(xmlDoc);
            // Only an RSA key is used; GetRSAPrivateKey returns null for a certificate without an
            // RSA private key, and computing the signature then fails.
            signedXml.SigningKey = certificate.GetRSAPrivateKey();
            // RSA with SHA-256 for the signature value, with exclusive canonicalization of
            // SignedInfo.
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/2001/10/xml-exc-c14n#";

            // Utwórz Reference do całego dokumentu
            var reference = new System.Security.Cryptography.Xml.Reference();
            // An empty URI signs the whole document that contains the signature.
            reference.Uri = "";  // Referencja do całego dokumentu (podpis enveloped)
            reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";

            // The enveloped transform leaves the Signature element out of the digest; without it
            // the signature would have to cover itself and could never verify.
            reference.AddTransform(new System.Security.Cryptography.Xml.XmlDsigEnvelopedSignatureTransform());
            // Exclusive canonicalization is applied after the enveloped transform, so the digest
            // is taken over the document without the signature, in canonical form.
            reference.AddTransform(new System.Security.Cryptography.Xml.XmlDsigExcC14NTransform());

            // A single reference: only the document itself is signed, with no separate signed
            // properties.
            signedXml.AddReference(reference);

            // Dodaj informacje o certyfikacie
            var keyInfo = new System.Security.Cryptography.Xml.KeyInfo();
            var keyInfoX509 = new System.Security.Cryptography.Xml.KeyInfoX509Data(certificate);
            // The subject name and the full certificate are both placed in KeyInfo so a verifier
            // can find the key without looking elsewhere.
            keyInfoX509.AddSubjectName(certificate.Subject);
            keyInfoX509.AddCertificate(certificate);
            keyInfo.AddClause(keyInfoX509);

            signedXml.KeyInfo = keyInfo;
            // Must run after the reference and KeyInfo are set, since both go into the computed
            // signature.
            signedXml.ComputeSignature();

            // Dodaj podpis do dokumentu
            var signatureElement = signedXml.GetXml();
            // The signature becomes the last child of the root element; if there is no root
            // element nothing is appended and the XML is returned unsigned.
            xmlDoc.DocumentElement?.AppendChild(
                xmlDoc.ImportNode(signatureElement, deep: true)
            );

            // Zapisz XML do stringu z kodowaniem UTF-8
            var sb = new StringBuilder();
            // No indentation or newline changes, so the bytes written match the canonical form the
            // digest was computed over.
            var settings = new XmlWriterSettings
            {
                Encoding = System.Text.Encoding.UTF8,
                Indent = false,
                OmitXmlDeclaration = false,
                NewLineHandling = NewLineHandling.None
            };

            // Utf8StringWriter makes the XML declaration say UTF-8; a plain StringWriter reports
            // UTF-16 and the declaration would say so.
            using (var sw = new Utf8StringWriter(sb))
            {
                using (var xw = XmlWriter.Create(sw, settings))
                {
                    // The writer must be disposed before reading the builder so that all buffered
                    // output is flushed into it.
                    xmlDoc.Save(xw);
                }
            }

            // String z podpisanym XML
            string result = sb.ToString();

            // The first 100 characters show the XML declaration, so a wrong encoding label is
            // visible in the log.
            _logger.LogInformation("XML podpisany pomyślnie, długość: {Length} bajtów, deklaracja: {Declaration}",
                result.Length,
                result.Substring(0, Math.Min(100, result.Length)));

            // The text is returned as a .NET string; only its declaration names UTF-8.
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas podpisywania XML");
            throw new InvalidOperationException("Nie można podpisać XML", ex);
        }
    }

    /// <summary>
    /// StringWriter zgłaszający kodowanie UTF-8 dla XmlWriter
    /// </summary>
    private class Utf8StringWriter : StringWriter
    {
        /// <summary>
        /// Writes into the caller's StringBuilder, which holds the result after the writer is
        /// disposed.
        /// </summary>
        public Utf8StringWriter(StringBuilder sb) : base(sb) { }
        
        /// <summary>
        /// XmlWriter reads this property to choose the encoding written into the declaration.
        /// </summary>
        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
    }

    /// <summary>
    /// The credential arguments are stored only when rememberCredentials is true; callers pass
    /// nulls for the parts they do not keep, and the certificate path adds its data afterwards.
    /// </summary>
    private async Task<AuthenticationResult> ProcessAuthenticationResponseAsync(
        AuthenticationOperationStatusResponse? response,
        string? ksefToken,
        string? certificate,
        string? privateKey,
        string? privateKeyPassword,
        Data.KsefAuthenticationType authType,
        bool rememberCredentials,
        bool allowAutoReauthorization,
        string? profileName)
    {
        // Errors from parsing, reflection or saving give a failed result even though KSeF already
        // issued tokens.
        try
        {
            _logger.LogDebug("Przetwarzanie odpowiedzi autoryzacji, typ: {AuthType}", authType);

            // The signed-XML path checks for null too; the token and external paths rely on this
            // check.
            if (response == null)
            {
                _logger.LogError("Otrzymano null jako odpowiedź autoryzacji");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Brak odpowiedzi z serwera KSeF"
                };
            }

            // Validate that we have both access and refresh tokens
            if (response.AccessToken == null || string.IsNullOrEmpty(response.AccessToken.Token))
            {
                _logger.LogError("Brak access token w odpowiedzi");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Nie otrzymano access token z KSeF"
                };
            }

            if (response.RefreshToken == null || string.IsNullOrEmpty(response.RefreshToken.Token))
            {
                _logger.LogError("Brak refresh token w odpowiedzi");
                return new AuthenticationResult
                {
                    Success = false,
                    ErrorMessage = "Nie otrzymano refresh token z KSeF"
                };
            }

            // Parse token expiration by decoding JWT (if access token is JWT)
            var (accessExpiresAt, refreshExpiresAt) = ParseTokenExpiration(response.AccessToken.Token, response.RefreshToken.Token);

            _logger.LogInformation("Tokeny wygasają: AccessToken={AccessExpiry}, RefreshToken={RefreshExpiry}",
                accessExpiresAt, refreshExpiresAt);

            // Extract SessionReferenceNumber from access token if present
            string? sessionReferenceNumber = null;
            // SessionReferenceNumber is read by reflection, so a token type without that property
            // simply gives null and the login still succeeds.
            try
            {
                var sessionRefProperty = response.AccessToken.GetType().GetProperty("SessionReferenceNumber");
                // A value that is not a string also ends up null because of the as cast.
                sessionReferenceNumber = sessionRefProperty?.GetValue(response.AccessToken) as string;
                
                if (!string.IsNullOrEmpty(sessionReferenceNumber))
                {
                    _logger.LogInformation("SessionReferenceNumber: {SessionRef}", sessionReferenceNumber);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Nie można pobrać SessionReferenceNumber z tokenu");
                // Set to empty so the result and the saved session get an empty string rather than
                // null in this case.
                sessionReferenceNumber = string.Empty;
            }

            // Create result
            var result = new AuthenticationResult
            {
                Success = true,
                AccessToken = response.AccessToken.Token,
                RefreshToken = response.RefreshToken.Token,
                AccessTokenExpiresAt = accessExpiresAt,
                RefreshTokenExpiresAt = refreshExpiresAt,
                SessionReferenceNumber = sessionReferenceNumber ?? string.Empty
            };

            _logger.LogInformation("Autoryzacja zakończona sukcesem, AccessToken otrzymany (długość: {Length} znaków)",
                result.AccessToken?.Length ?? 0);

            // Save profile if requested
            if (rememberCredentials)
            {
                _logger.LogDebug("Zapisywanie profilu autoryzacji: {ProfileName}", profileName ?? "Domyślny");

                // A new profile object with no id; it is marked active and remembered, with the
                // credential fields as passed in.
                var profile = new KsefAuthenticationCredentials
                {
                    ProfileName = profileName ?? $"Profil {DateTime.Now:yyyy-MM-dd HH:mm}",
                    AuthenticationType = authType,
                    KsefToken = ksefToken,
                    Certificate = certificate,
                    PrivateKey = privateKey,
                    PrivateKeyPassword = privateKeyPassword,
                    RememberCredentials = true,
                    AllowAutoReauthorization = allowAutoReauthorization,  // Zapisz flag auto-reautoryzacji
                    IsActive = true
                };

                // The saved profile returned here supplies the id that links the session token to
                // it.
                profile = await _authService.SaveProfileAsync(profile);
                _logger.LogInformation("Zapisano profil autoryzacji: ID={ProfileId}, Nazwa={ProfileName}, AutoReauth={AutoReauth}",
                    profile.Id, profile.ProfileName, profile.AllowAutoReauthorization);

                // Save session token
                var sessionToken = new KsefSessionToken
                {
                    CredentialsId = profile.Id,
                    SessionReferenceNumber = sessionReferenceNumber,
                    AccessToken = response.AccessToken.Token,
                    AccessTokenExpiresAt = accessExpiresAt,
                    RefreshToken = response.RefreshToken.Token,
                    RefreshTokenExpiresAt = refreshExpiresAt,
                    IsActive = true
                };

                // Saved after the profile so that CredentialsId refers to a stored profile.
                await _authService.SaveSessionTokenAsync(sessionToken);
                _logger.LogInformation("Zapisano token sesji dla profilu: {ProfileId}", profile.Id);
            }

            // Returned even when nothing was saved; the tokens are the same either way.
            return result;
        }
        catch (Exception ex)
        {
            // A save failure reaches this point, and the caller then sees a failed login although
            // KSeF issued valid tokens.
            _logger.LogError(ex, "Błąd podczas przetwarzania odpowiedzi autoryzacji");
            return new AuthenticationResult
            {
                Success = false,
                ErrorMessage = $"Błąd przetwarzania odpowiedzi: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Parse expiration times from JWT tokens
    /// </summary>
    private (DateTime accessExpiresAt, DateTime refreshExpiresAt) ParseTokenExpiration(
        string accessToken,
        string refreshToken)
    {
        // ReadJwtToken only decodes the tokens; the signature and lifetime are not validated here.
        try
        {
            var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
            var accessJwt = handler.ReadJwtToken(accessToken);
            // If the refresh token cannot be read, the whole try fails and the access expiry falls
            // back to the default too.
            var refreshJwt = handler.ReadJwtToken(refreshToken);

            // ValidTo jest w UTC, a porównania używają czasu lokalnego
            var accessExpiresAt = accessJwt.ValidTo.ToLocalTime();
            var refreshExpiresAt = refreshJwt.ValidTo.ToLocalTime();

            // The expiry may already be in the past; callers compare it with the current time
            // themselves.
            return (accessExpiresAt, refreshExpiresAt);
        }
        catch
        {
            // If tokens are not JWT or cannot be parsed, use default expiration times
            // Access token: 15 minutes, Refresh token: 7 days
            var now = DateTime.Now;
            // Starting from the current local time: called at 10:00, this gives an access expiry
            // of 10:15 and a refresh expiry seven days later at 10:00.
            return (
                accessExpiresAt: now.AddMinutes(15),
                refreshExpiresAt: now.AddDays(7)
            );
        }
    }
}
