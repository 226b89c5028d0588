using ElraRix.Data;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Serwis profili autoryzacji KSeF i tokenów sesji zapisanych w bazie danych
/// </summary>
public interface IKsefAuthenticationService
{
    /// <summary>
    /// Pobiera aktywny profil autoryzacji (z aktywnymi tokenami sesji) lub null
    /// </summary>
    Task<KsefAuthenticationCredentials?> GetActiveProfileAsync();

    /// <summary>
    /// Pobiera wszystkie profile autoryzacji, aktywny jako pierwszy
    /// </summary>
    Task<List<KsefAuthenticationCredentials>> GetAllProfilesAsync();

    /// <summary>
    /// Zapisuje nowy profil (staje się aktywny) lub aktualizuje istniejący
    /// </summary>
    /// <param name="profile">Profil do zapisania</param>
    /// <returns>Zapisany profil</returns>
    Task<KsefAuthenticationCredentials> SaveProfileAsync(KsefAuthenticationCredentials profile);

    /// <summary>
    /// Ustawia wskazany profil jako aktywny, dezaktywując pozostałe
    /// </summary>
    /// <param name="profileId">ID profilu</param>
    Task SetActiveProfileAsync(int profileId);

    /// <summary>
    /// Usuwa nieaktywny profil
    /// </summary>
    /// <param name="profileId">ID profilu</param>
    Task DeleteProfileAsync(int profileId);

    /// <summary>
    /// Pobiera najnowszy aktywny token sesji profilu z ważnym tokenem odświeżającym lub null
    /// </summary>
    /// <param name="credentialsId">ID profilu</param>
    Task<KsefSessionToken?> GetActiveSessionTokenAsync(int credentialsId);

    /// <summary>
    /// Zapisuje nowy token sesji lub aktualizuje istniejący
    /// </summary>
    /// <param name="sessionToken">Token sesji</param>
    /// <returns>Zapisany token sesji</returns>
    Task<KsefSessionToken> SaveSessionTokenAsync(KsefSessionToken sessionToken);

    /// <summary>
    /// Dezaktywuje wszystkie tokeny sesji profilu
    /// </summary>
    /// <param name="credentialsId">ID profilu</param>
    Task DeactivateAllSessionTokensAsync(int credentialsId);

    /// <summary>
    /// Oznacza jako nieaktywne tokeny z wygasłym tokenem odświeżającym
    /// </summary>
    Task CleanupExpiredTokensAsync();
}
