using KSeF.Client.Core.Models.Authorization;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Serwis orkiestrujƒÖcy ca≈Çy proces uwierzytelniania w systemie KSeF
/// Odpowiedzialno≈õƒá: Koordynacja ca≈Çego procesu od challenge do access token
/// </summary>
public interface IKsefAuthorizationOrchestrator
{
    /// <summary>
    /// Wykonuje pe≈Çny proces uwierzytelniania z u≈ºyciem tokena KSeF
    /// </summary>
    /// <param name="token">Token KSeF</param>
    /// <param name="contextIdentifierValue">NIP kontekstu</param>
    /// <param name="contextType">Typ kontekstu (domy≈õlnie Nip)</param>
    /// <param name="rememberCredentials">Czy zapamiƒôtaƒá credentials w bazie</param>
    /// <param name="profileName">Nazwa profilu (opcjonalna)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> AuthenticateWithTokenAsync(
        string token,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        string? profileName = null);

    /// <inheritdoc cref="AuthenticateWithTokenAsync(string, string, AuthenticationTokenContextIdentifierType, bool, string?)" />
    /// <param name="allowAutoReauthorization">Czy zezwoliƒá na automatyczne ponowne uwierzytelnienie przy wyga≈õniƒôciu tokena autoryzacji</param>
    Task<AuthenticationResult> AuthenticateWithTokenAsync(
        string token,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        bool allowAutoReauthorization,
        string? profileName = null);

    /// <summary>
    /// Wykonuje pe≈Çny proces uwierzytelniania z u≈ºyciem certyfikatu w formacie PKCS#12
    /// </summary>
    /// <param name="certificate">Certyfikat ukodowany w Base64 (PKCS#12)</param>
    /// <param name="privateKey">Klucz prywatny w formacie PEM</param>
    /// <param name="password">Has≈Ço chroniƒÖce certyfikat PKCS#12 (opcjonalne)</param>
    /// <param name="contextIdentifierValue">NIP kontekstu</param>
    /// <param name="contextType">Typ kontekstu (domy≈õlnie Nip)</param>
    /// <param name="rememberCredentials">Czy zapamiƒôtaƒá credentials w bazie</param>
    /// <param name="profileName">Nazwa profilu (opcjonalna)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> AuthenticateWithCertificateAsync(
        string certificate,
        string privateKey,
        string? password,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        string? profileName = null);

    /// <inheritdoc cref="AuthenticateWithCertificateAsync(string, string, string?, string, AuthenticationTokenContextIdentifierType, bool, string?)" />
    /// <param name="allowAutoReauthorization">Czy zezwoliƒá na automatyczne ponowne uwierzytelnienie przy wyga≈õniƒôciu tokena autoryzacji</param>
    Task<AuthenticationResult> AuthenticateWithCertificateAsync(
        string certificate,
        string privateKey,
        string? password,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        bool allowAutoReauthorization,
        string? profileName = null);

    /// <summary>
    /// Wykonuje pe≈Çny proces uwierzytelniania z zewnƒôtrznym podpisem XML
    /// Generuje request, wysy≈Ça do zewnƒôtrznego serwisu podpisu (MCU) i autoryzuje
    /// </summary>
    /// <param name="xmlSigner">Funkcja podpisujƒÖca XML (np. wysy≈ÇajƒÖca do MCU)</param>
    /// <param name="contextIdentifierValue">NIP kontekstu</param>
    /// <param name="contextType">Typ kontekstu</param>
    /// <param name="identifierType">Typ identyfikatora subjektu</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> AuthenticateWithExternalSignatureAsync(
        Func<string, Task<string>> xmlSigner,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType);

    /// <summary>
    /// Generuje plik AuthTokenRequest XML bez podpisywania i autoryzacji
    /// U≈ºyteczne gdy chcesz podpisaƒá XML zewnƒôtrznie (np. przez MCU/ATOL)
    /// </summary>
    /// <param name="contextIdentifierValue">NIP kontekstu</param>
    /// <param name="contextType">Typ kontekstu</param>
    /// <param name="identifierType">Typ identyfikatora subjektu</param>
    /// <returns>Wygenerowany XML do podpisu</returns>
    Task<string> GenerateAuthenticationXmlAsync(
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType);

    /// <summary>
    /// Autoryzuje z wcze≈õniej za≈ºƒÖdanym wyzwaniem i podpisanym XML
    /// Przydatne gdy ju≈º masz podpisany plik z zewnƒôtrznego ≈∫r√≥d≈Ça
    /// </summary>
    /// <param name="signedXml">Podpisany XML (Base64)</param>
    /// <param name="rememberCredentials">Czy zapamiƒôtaƒá credentials w bazie</param>
    /// <param name="profileName">Nazwa profilu (opcjonalna)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> AuthenticateWithSignedXmlAsync(
        string signedXml,
        bool rememberCredentials = false,
        string? profileName = null);

    /// <summary>
    /// Wykonuje pe≈Çny proces uwierzytelniania z wygenerowanym certyfikatem self-signed
    /// U≈ºyteczne dla piaskownicy i test√≥w gdzie nie masz prawdziwego certyfikatu
    /// </summary>
    /// <param name="contextIdentifierValue">NIP kontekstu (lub inny )</param>
    /// <param name="contextType">Typ kontekstu (domy≈õlnie Nip)</param>
    /// <param name="identifierType">Typ identyfikatora subjektu (domy≈õlnie Nip)</param>
    /// <param name="subjectName">Nazwa subjektu dla certyfikatu (np. "Firma Test")</param>
    /// <param name="rememberCredentials">Czy zapamiƒôtaƒá credentials w bazie</param>
    /// <param name="profileName">Nazwa profilu (opcjonalna)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> AuthenticateWithSelfSignedCertificateAsync(
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        AuthenticationTokenSubjectIdentifierTypeEnum identifierType,
        string subjectName,
        bool rememberCredentials = false,
        string? profileName = null);

    /// <summary>
    /// Od≈õwie≈ºa access token u≈ºywajƒÖc refresh tokena z bazy danych
    /// </summary>
    /// <param name="credentialsId">ID credentials w bazie danych</param>
    /// <returns>Wynik od≈õwie≈ºenia tokena</returns>
    Task<AuthenticationResult> RefreshAccessTokenAsync(int credentialsId);

    /// <summary>
    /// Pobiera aktualny access token (od≈õwie≈ºa automatycznie je≈õli wygas≈Ç i auto-reauthorization jest w≈ÇƒÖczony)
    /// </summary>
    /// <returns>Aktualny access token lub null je≈õli brak uwierzytelnienia</returns>
    Task<string?> GetValidAccessTokenAsync();

    /// <summary>
    /// Pobiera aktualny access token z uwzglƒôdnieniem konkretnego profilu firmowego.
    /// Pozwala to na przyk≈Çad u≈ºywaƒá tokena firmowego do pobierania informacji o klientach indywidualnych.
    /// </summary>
    /// <param name="contextProvider">Funkcja zwracajƒÖca kontekst uwierzytelnienia (np. dane z firmy na podstawie sprzeda≈ºy)</param>
    /// <returns>Aktualny access token</returns>
    Task<string?> GetValidAccessTokenAsync(Func<Task<KsefAuthenticationContext?>> contextProvider);

    /// <summary>
    /// Wykonuje automatyczne ponowne uwierzytelnienie u≈ºywajƒÖc zapamiƒôtanych credentials
    /// </summary>
    /// <param name="contextProvider">Funkcja zwracajƒÖca kontekst uwierzytelnienia (np. dane z firmy na podstawie sprzeda≈ºy)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> TryAutoReauthorizeAsync(Func<Task<KsefAuthenticationContext?>> contextProvider);
}
