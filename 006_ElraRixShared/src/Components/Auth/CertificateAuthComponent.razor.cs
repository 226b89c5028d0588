/*
 * Lets a user authorize against KSeF with a certificate. Two file inputs read the certificate and
 * the encrypted private key into the form model as text. HandleAuthorizeAsync then takes the
 * context type and value from the active KSeF configuration and passes everything to the
 * authorization orchestrator. On success it clears the form and raises OnAuthenticationComplete;
 * otherwise it shows an error. The fields isAuthorizing, errorMessage and successMessage hold the
 * state the component's markup reads.
 */
using ElraRix.KSeF.Services;
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.ComponentModel.DataAnnotations;

namespace ElraRix.Shared.Components.Auth;

/// <summary>
/// Autoryzacja certyfikatem KSeF: certyfikat PEM, zaszyfrowany klucz prywatny PEM i hasło,
/// dla kontekstu aktywnej konfiguracji.
/// </summary>
public partial class CertificateAuthComponent : ComponentBase
{
    /// <summary>
    /// Same limit as the other uploads of the auth pages (1 MB).
    /// </summary>
    private const long MaxFileSize = 1048576;

    [Inject]
    private IKsefConfigurationService ConfigService { get; set; } = default!;

    [Inject]
    private IKsefAuthorizationOrchestrator AuthOrchestrator { get; set; } = default!;

    /// <summary>
    /// Wywoływane po udanej autoryzacji z jej wynikiem.
    /// </summary>
    [Parameter]
    public EventCallback<AuthenticationResult> OnAuthenticationComplete { get; set; }

    private CertificateAuthModel model = new();
    private string? certificateFileName;
    private string? privateKeyFileName;
    private bool isAuthorizing = false;
    private string? errorMessage = null;
    private string? successMessage = null;

    /// <summary>
    /// A failed or rejected read clears both the model text and the file name, so the Required
    /// check on Certificate fails instead of keeping an earlier file.
    /// </summary>
    private async Task HandleCertificateUpload(InputFileChangeEventArgs e)
    {
        var content = await ReadFileAsync(e.File);
        model.Certificate = content ?? string.Empty;
        certificateFileName = content != null ? e.File.Name : null;
    }

    private async Task HandlePrivateKeyUpload(InputFileChangeEventArgs e)
    {
        var content = await ReadFileAsync(e.File);
        model.PrivateKey = content ?? string.Empty;
        privateKeyFileName = content != null ? e.File.Name : null;
    }

    private async Task<string?> ReadFileAsync(IBrowserFile file)
    {
        try
        {
            // Each new read clears the previous error first.
            errorMessage = null;
            // The size is checked before opening, and OpenReadStream gets the same limit, so it
            // throws if more bytes than that arrive; the catch turns that into a message.
            if (file.Size > MaxFileSize)
            {
                errorMessage = "Plik za duży (max 1MB)";
                return null;
            }

            using var stream = file.OpenReadStream(MaxFileSize);
            // StreamReader reads the bytes as UTF-8 unless a byte order mark says otherwise.
            using var reader = new StreamReader(stream);
            return await reader.ReadToEndAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd wczytywania: {ex.Message}";
            return null;
        }
    }

    private async Task HandleAuthorizeAsync()
    {
        try
        {
            // The finally block resets isAuthorizing on every exit, including the early returns
            // below.
            isAuthorizing = true;
            errorMessage = null;
            successMessage = null;

            var config = await ConfigService.GetActiveConfigurationAsync();
            if (config == null)
            {
                errorMessage = "Brak aktywnej konfiguracji środowiska KSeF";
                return;
            }

            // Any ContextType other than Nip uses InternalId, and the choice of contextType below
            // makes the same test, so the two must stay in step.
            var contextValue = config.ContextType == ElraRix.Data.KsefContextType.Nip
                ? config.Nip
                : config.InternalId;

            if (string.IsNullOrWhiteSpace(contextValue))
            {
                errorMessage = "Brak wartości kontekstu (NIP lub ID wewnętrzny) w konfiguracji";
                return;
            }

            var contextType = config.ContextType == ElraRix.Data.KsefContextType.Nip
                ? global::KSeF.Client.Core.Models.Authorization.AuthenticationTokenContextIdentifierType.Nip
                : global::KSeF.Client.Core.Models.Authorization.AuthenticationTokenContextIdentifierType.InternalId;

            // A blank profile name is sent as null.
            var result = await AuthOrchestrator.AuthenticateWithCertificateAsync(
                model.Certificate,
                model.PrivateKey,
                model.Password,
                contextValue,
                contextType,
                model.RememberCredentials,
                model.AllowAutoReauthorization,
                string.IsNullOrWhiteSpace(model.ProfileName) ? null : model.ProfileName
            );

            if (result.Success)
            {
                successMessage = "Autoryzacja zakończona pomyślnie!";
                // The form and file names are cleared before the callback runs, so a parent that
                // re-renders in the callback sees an empty form; successMessage stays set.
                model = new();
                certificateFileName = null;
                privateKeyFileName = null;
                await OnAuthenticationComplete.InvokeAsync(result);
            }
            else
            {
                errorMessage = result.ErrorMessage ?? "Nieznany błąd autoryzacji";
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas autoryzacji: {ex.Message}";
        }
        finally
        {
            isAuthorizing = false;
        }
    }

    private class CertificateAuthModel
    {
        /// <summary>
        /// Required with its default settings rejects empty and whitespace-only strings, so the
        /// empty initial values fail validation until a file is read or a password is typed.
        /// </summary>
        [Required(ErrorMessage = "Wczytaj plik certyfikatu (PEM)")]
        public string Certificate { get; set; } = string.Empty;

        [Required(ErrorMessage = "Wczytaj plik klucza prywatnego (PEM)")]
        public string PrivateKey { get; set; } = string.Empty;

        [Required(ErrorMessage = "Hasło do klucza prywatnego jest wymagane")]
        public string Password { get; set; } = string.Empty;

        public string? ProfileName { get; set; }

        public bool RememberCredentials { get; set; } = true;

        public bool AllowAutoReauthorization { get; set; } = true;
    }
}
