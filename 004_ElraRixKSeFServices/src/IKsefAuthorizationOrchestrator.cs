using KSeF.Client.Core.Models.Authorization;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Serwis orkiestrujący cały proces uwierzytelniania w systemie KSeF
/// Odpowiedzialność: Koordynacja całego procesu od challenge do access token
/// </summary>
public interface IKsefAuthorizationOrchestrator
{
    /// <summary>
    /// Wykonuje pełny proces uwierzytelniania z użyciem tokena KSeF
    /// </summary>
    /// <param name="token">Token KSeF</param>
    /// <param name="contextIdentifierValue">NIP kontekstu</param>
    /// <param name="contextType">Typ kontekstu (domyślnie Nip)</param>
    /// <param name="rememberCredentials">Czy zapamiętać credentials w bazie</param>
    /// <param name="profileName">Nazwa profilu (opcjonalna)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> AuthenticateWithTokenAsync(
        string token,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        string? profileName = null);

    /// <inheritdoc cref="AuthenticateWithTokenAsync(string, string, AuthenticationTokenContextIdentifierType, bool, string?)" />
    /// <param name="allowAutoReauthorization">Czy zezwolić na automatyczne ponowne uwierzytelnienie przy wygaśnięciu tokena autoryzacji</param>
    Task<AuthenticationResult> AuthenticateWithTokenAsync(
        string token,
        string contextIdentifierValue,
        AuthenticationTokenContextIdentifierType contextType,
        bool rememberCredentials,
        bool allowAutoReauthorization,
        string? profileName = null);

    /// <summary>
    /// Wykonuje pełny proces uwierzytelniania z użyciem certyfikatu w formacie PKCS#12
    /// </summary>
    /// <param name="certificate">Certyfikat ukodowany w Base64 (PKCS#12)</param>
    /// <param name="privateKey">Klucz prywatny w formacie PEM</param>
    /// <param name="password">Hasło chroniące certyfikat PKCS#12 (opcjonalne)</param>
    /// <param name="contextIdentifierValue">NIP kontekstu</param>
    /// <param name="contextType">Typ kontekstu (domyślnie Nip)</param>
    /// <param name="rememberCredentials">Czy zapamiętać credentials w bazie</param>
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
    /// <param name="allowAutoReauthorization">Czy zezwolić na automatyczne ponowne uwierzytelnienie przy wygaśnięciu tokena autoryzacji</param>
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
    /// Wykonuje pełny proces uwierzytelniania z zewnętrznym podpisem XML
    /// Generuje request, wysyła do zewnętrznego serwisu podpisu (MCU) i autoryzuje
    /// </summary>
    /// <param name="xmlSigner">Funkcja podpisująca XML (np. wysyłająca do MCU)</param>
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
    /// Użyteczne gdy chcesz podpisać XML zewnętrznie (np. przez MCU/ATOL)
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
    /// Autoryzuje z wcześniej zażądanym wyzwaniem i podpisanym XML
    /// Przydatne gdy już masz podpisany plik z zewnętrznego źródła
    /// </summary>
    /// <param name="signedXml">Podpisany XML (Base64)</param>
    /// <param name="rememberCredentials">Czy zapamiętać credentials w bazie</param>
    /// <param name="profileName">Nazwa profilu (opcjonalna)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> AuthenticateWithSignedXmlAsync(
        string signedXml,
        bool rememberCredentials = false,
        string? profileName = null);

    /// <summary>
    /// Wykonuje pełny proces uwierzytelniania z wygenerowanym certyfikatem self-signed
    /// Użyteczne dla piaskownicy i testów gdzie nie masz prawdziwego certyfikatu
    /// </summary>
    /// <param name="contextIdentifierValue">NIP kontekstu (lub inny )</param>
    /// <param name="contextType">Typ kontekstu (domyślnie Nip)</param>
    /// <param name="identifierType">Typ identyfikatora subjektu (domyślnie Nip)</param>
    /// <param name="subjectName">Nazwa subjektu dla certyfikatu (np. "Firma Test")</param>
    /// <param name="rememberCredentials">Czy zapamiętać credentials w bazie</param>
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
    /// Odświeża access token używając refresh tokena z bazy danych
    /// </summary>
    /// <param name="credentialsId">ID credentials w bazie danych</param>
    /// <returns>Wynik odświeżenia tokena</returns>
    Task<AuthenticationResult> RefreshAccessTokenAsync(int credentialsId);

    /// <summary>
    /// Pobiera aktualny access token (odświeża automatycznie jeśli wygasł i auto-reauthorization jest włączony)
    /// </summary>
    /// <returns>Aktualny access token lub null jeśli brak uwierzytelnienia</returns>
    Task<string?> GetValidAccessTokenAsync();

    /// <summary>
    /// Pobiera aktualny access token z uwzględnieniem konkretnego profilu firmowego.
    /// Pozwala to na przykład używać tokena firmowego do pobierania informacji o klientach indywidualnych.
    /// </summary>
    /// <param name="contextProvider">Funkcja zwracająca kontekst uwierzytelnienia (np. dane z firmy na podstawie sprzedaży)</param>
    /// <returns>Aktualny access token</returns>
    Task<string?> GetValidAccessTokenAsync(Func<Task<KsefAuthenticationContext?>> contextProvider);

    /// <summary>
    /// Wykonuje automatyczne ponowne uwierzytelnienie używając zapamiętanych credentials
    /// </summary>
    /// <param name="contextProvider">Funkcja zwracająca kontekst uwierzytelnienia (np. dane z firmy na podstawie sprzedaży)</param>
    /// <returns>Wynik uwierzytelniania</returns>
    Task<AuthenticationResult> TryAutoReauthorizeAsync(Func<Task<KsefAuthenticationContext?>> contextProvider);
}
