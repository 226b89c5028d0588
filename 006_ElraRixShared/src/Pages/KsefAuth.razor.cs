/*
 * Code-behind for the "/ksef-auth" page that loads the active KSeF configuration and every
 * authentication profile, pairs each profile with its active session token, and turns token expiry
 * into display text and styling. On start, OnInitializedAsync fills the list through
 * LoadProfilesWithTokensAsync. A successful authentication callback rebuilds the same list.
 * isLoading is cleared in the finally block, so it ends false even when loading throws.
 */
using Microsoft.AspNetCore.Components;
using ElraRix.KSeF.Services;
using ElraRix.WorkerLib;
using ElraRix.Shared.Components.Auth;
using ElraRix.Data;
using ElraRix.Utils;

namespace ElraRix.Shared.Pages;

[Route("/ksef-auth")]
public partial class KsefAuth
{
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private IKsefAuthenticationService AuthService { get; set; } = default!;
    [Inject] private IKsefConfigurationService ConfigService { get; set; } = default!;

    private KsefConfiguration? activeConfig;
    private List<ProfileWithToken> profilesWithTokens = new();
    private bool isLoading = true;
    /// <summary>
    /// Starting tab; nothing in this class changes it.
    /// </summary>
    private string activeTab = "certificate"; // Domyślnie certificate

    protected override async Task OnInitializedAsync()
    {
        try
        {
            activeConfig = await ConfigService.GetActiveConfigurationAsync();
            await LoadProfilesWithTokensAsync();
        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs after success or a caught exception; a failure partway leaves
            // profilesWithTokens holding only the profiles added so far.
            isLoading = false;
        }
    }

    private async Task LoadProfilesWithTokensAsync()
    {
        var profiles = await AuthService.GetAllProfilesAsync();
        // Clearing first makes a reload after authentication replace the entries rather than
        // append duplicates.
        profilesWithTokens.Clear();

        // Sortuj: aktywne na górze, potem według daty
        var sortedProfiles = profiles.OrderByDescending(p => p.IsActive).ThenByDescending(p => p.UpdatedAt);

        foreach (var profile in sortedProfiles)
        {
            // One awaited lookup per profile, run in sequence in the sorted order; a null result
            // is kept so the profile still appears without a session.
            var sessionToken = await AuthService.GetActiveSessionTokenAsync(profile.Id);
            
            profilesWithTokens.Add(new ProfileWithToken
            {
                Profile = profile,
                SessionToken = sessionToken
            });
        }
    }

    private async Task HandleAuthenticationComplete(AuthenticationResult result)
    {
        if (result.Success)
        {
            await LoadProfilesWithTokensAsync();
            // A failed result changes nothing; on success the reloaded list is shown only after a
            // 1.5-second pause.
            await Task.Delay(1500);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Określa szczegółowy status tokenu
    /// </summary>
    private TokenStatusInfo GetTokenStatus(KsefSessionToken token)
    {
        // Status depends solely on the refresh-token expiry, compared with local time. Example: an
        // expiry 10 hours ahead gives TotalHours 10, below 24, so the warning applies; an expiry
        // equal to now counts as expired.
        var now = DateTime.Now;

        // Sprawdź czy wygasł
        if (token.RefreshTokenExpiresAt <= now)
        {
            return new TokenStatusInfo
            {
                Text = "Sesja wygasła",
                CssClass = "text-danger fw-bold",
                Icon = "x-circle-fill",
                ExpiryInfo = $"Wygasł: {token.RefreshTokenExpiresAt:dd.MM HH:mm}"
            };
        }

        // Sprawdź czy wygaśnie w ciągu 24h
        var timeToExpire = token.RefreshTokenExpiresAt - now;
        if (timeToExpire.TotalHours < 24)
        {
            return new TokenStatusInfo
            {
                Text = "Wygasa wkrótce",
                CssClass = "text-warning",
                Icon = "clock-fill",
                ExpiryInfo = $"Wygasa: {token.RefreshTokenExpiresAt:dd.MM HH:mm}"
            };
        }

        // Token aktywny
        return new TokenStatusInfo
        {
            Text = "Sesja aktywna",
            CssClass = "text-success",
            Icon = "check-circle-fill",
            ExpiryInfo = $"Ważny do: {token.RefreshTokenExpiresAt:dd.MM HH:mm}"
        };
    }

    /// <summary>
    /// Zwraca krótką nazwę typu autoryzacji
    /// </summary>
    private string GetAuthTypeName(KsefAuthenticationType authType)
    {
        // Any enum value not listed maps to "Nieznany".
        return authType switch
        {
            KsefAuthenticationType.Token => "Token",
            KsefAuthenticationType.ExternalSignature => "Podpis",
            KsefAuthenticationType.Certificate => "Certyfikat",
            _ => "Nieznany"
        };
    }

    /// <summary>
    /// Wrapper dla informacji o statusie tokenu
    /// </summary>
    private class TokenStatusInfo
    {
        public string Text { get; set; } = string.Empty;
        public string CssClass { get; set; } = string.Empty;
        public string Icon { get; set; } = string.Empty;
        public string? ExpiryInfo { get; set; }
    }

    private class ProfileWithToken
    {
        public KsefAuthenticationCredentials Profile { get; set; } = null!;
        /// <summary>
        /// Null when the profile has no active session token.
        /// </summary>
        public KsefSessionToken? SessionToken { get; set; }
    }
}
