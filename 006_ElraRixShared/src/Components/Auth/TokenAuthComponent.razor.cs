/*
 * Code-behind for a Blazor form that authorizes with KSeF using a token. HandleAuthorizeAsync
 * loads the active configuration and takes the NIP or the internal ID as the context value,
 * according to the configured context type. It then passes that value, the matching client
 * identifier type and the form fields to the authorization orchestrator. The isAuthorizing,
 * errorMessage and successMessage fields record the attempt's progress and outcome. On success the
 * form is reset and the parent is notified through OnAuthenticationComplete.
 */
using ElraRix.KSeF.Services;
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.ComponentModel.DataAnnotations;

namespace ElraRix.Shared.Components.Auth;

public partial class TokenAuthComponent : ComponentBase
{
    [Inject]
    private IKsefConfigurationService ConfigService { get; set; } = default!;

    [Inject]
    private IKsefAuthorizationOrchestrator AuthOrchestrator { get; set; } = default!;

    [Parameter]
    public EventCallback<AuthenticationResult> OnAuthenticationComplete { get; set; }

    /// <summary>
    /// Holds the form input; it is replaced after a successful authorization, which clears the
    /// token and the profile name and sets both flags back to true.
    /// </summary>
    private TokenAuthModel model = new();
    private bool isAuthorizing = false;
    private string? errorMessage = null;
    private string? successMessage = null;

    private async Task HandleAuthorizeAsync()
    {
        try
        {
            // Messages from an earlier attempt are cleared first, so only this attempt's outcome
            // remains.
            isAuthorizing = true;
            errorMessage = null;
            successMessage = null;

            // Get active configuration
            var config = await ConfigService.GetActiveConfigurationAsync();
            if (config == null)
            {
                errorMessage = "Brak aktywnej konfiguracji środowiska KSeF";
                return;
            }

            // Validate context value
            var contextValue = config.ContextType == ElraRix.Data.KsefContextType.Nip
                ? config.Nip
                : config.InternalId;

            if (string.IsNullOrWhiteSpace(contextValue))
            {
                errorMessage = "Brak wartości kontekstu (NIP lub ID wewnętrzny) w konfiguracji";
                return;
            }

            // Authenticate with token using orchestrator
            var contextType = config.ContextType == ElraRix.Data.KsefContextType.Nip
                ? global::KSeF.Client.Core.Models.Authorization.AuthenticationTokenContextIdentifierType.Nip
                : global::KSeF.Client.Core.Models.Authorization.AuthenticationTokenContextIdentifierType.InternalId;

            // A blank or whitespace-only profile name is passed as null rather than as text.
            var result = await AuthOrchestrator.AuthenticateWithTokenAsync(
                model.KsefToken,
                contextValue,
                contextType,
                model.RememberCredentials,
                model.AllowAutoReauthorization,
                string.IsNullOrWhiteSpace(model.ProfileName) ? null : model.ProfileName
            );

            if (result.Success)
            {
                successMessage = "Autoryzacja zakończona pomyślnie!";
                model = new();
                await OnAuthenticationComplete.InvokeAsync(result);
            }
            else
            {
                // Fallback text for when a failed result carries no message of its own.
                errorMessage = result.ErrorMessage ?? "Nieznany błąd autoryzacji";
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from the configuration lookup or the callback, is
            // turned into a displayed message.
            errorMessage = $"Błąd podczas autoryzacji: {ex.Message}";
        }
        finally
        {
            // Runs on every path, including the early returns above.
            isAuthorizing = false;
        }
    }

    private class TokenAuthModel
    {
        public string? ProfileName { get; set; }

        /// <summary>
        /// For example, a 9-character token fails the MinLength check.
        /// </summary>
        [Required(ErrorMessage = "Token KSeF jest wymagany")]
        [MinLength(10, ErrorMessage = "Token jest za krótki")]
        public string KsefToken { get; set; } = string.Empty;

        public bool RememberCredentials { get; set; } = true;
        public bool AllowAutoReauthorization { get; set; } = true;
    }
}
