/*
 * Loads the certificate configurations when the page opens. Uploaded files are read into PEM
 * strings held in fields until the import runs. Import checks those fields, calls the service,
 * clears the form and reloads the list. Activation and deletion follow the same pattern: clear the
 * messages, call the service, report the result and reload. All actions share errorMessage and
 * successMessage, and each action clears them before it starts.
 */
using ElraRix.Data;
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace ElraRix.Shared.Pages;

/// <summary>
/// Certyfikaty KSeF Offline: lista, import (certyfikat, zaszyfrowany klucz, hasło, nazwa profilu),
/// aktywacja i usuwanie.
/// </summary>
[Route("/ksef-offline-certificate")]
public partial class KsefOfflineCertificate : ComponentBase
{
    /// <summary>
    /// 1,048,576 bytes; used both for the size pre-check and as the stream read limit.
    /// </summary>
    private const long MaxFileSize = 1024 * 1024;

    [Inject]
    private IKsefOfflineCertificateService CertificateService { get; set; } = null!;

    private List<KsefOfflineCertificateConfiguration> certificates = new();
    private string? certificatePem;
    private string? privateKeyPem;
    private string? certificateFileName;
    private string? privateKeyFileName;
    private string password = string.Empty;
    private string profileName = string.Empty;
    /// <summary>
    /// Starts true so the page shows the loading state before the first fetch completes.
    /// </summary>
    private bool isLoading = true;
    private bool isImporting;
    private string? successMessage;
    private string? errorMessage;

    protected override async Task OnInitializedAsync()
    {
        await LoadCertificatesAsync();
    }

    private async Task LoadCertificatesAsync()
    {
        try
        {
            isLoading = true;
            // If the call throws, the previous list stays in place and only errorMessage changes.
            certificates = await CertificateService.GetAllConfigurationsAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd ładowania certyfikatów: {ex.Message}";
        }
        finally
        {
            isLoading = false;
        }
    }

    private async Task HandleCertificateUpload(InputFileChangeEventArgs e)
    {
        certificatePem = await ReadFileAsync(e.File);
        // A failed or oversized read sets certificatePem to null. That also drops any file loaded
        // earlier, and the shown name is cleared with it.
        certificateFileName = certificatePem != null ? e.File.Name : null;
    }

    private async Task HandlePrivateKeyUpload(InputFileChangeEventArgs e)
    {
        privateKeyPem = await ReadFileAsync(e.File);
        privateKeyFileName = privateKeyPem != null ? e.File.Name : null;
    }

    /// <summary>
    /// Returns the file text, or null after setting errorMessage. It clears errorMessage first, so
    /// a good upload hides an older error.
    /// </summary>
    private async Task<string?> ReadFileAsync(IBrowserFile file)
    {
        try
        {
            errorMessage = null;
            // A file of 1,048,577 bytes is rejected here; one of exactly 1,048,576 bytes passes.
            if (file.Size > MaxFileSize)
            {
                errorMessage = "Plik jest za duży (max 1MB)";
                return null;
            }

            // OpenReadStream throws if more bytes arrive than the limit. The catch below reports
            // that error.
            using var stream = file.OpenReadStream(MaxFileSize);
            using var reader = new StreamReader(stream);
            return await reader.ReadToEndAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd wczytywania pliku: {ex.Message}";
            return null;
        }
    }

    private async Task ImportCertificate()
    {
        errorMessage = null;
        successMessage = null;

        // Only the two files and the profile name are required. An empty password is passed to the
        // service unchanged.
        if (string.IsNullOrEmpty(certificatePem) || string.IsNullOrEmpty(privateKeyPem))
        {
            errorMessage = "Wczytaj plik certyfikatu i plik klucza prywatnego.";
            return;
        }
        if (string.IsNullOrWhiteSpace(profileName))
        {
            errorMessage = "Nazwa profilu jest wymagana.";
            return;
        }

        try
        {
            isImporting = true;
            var imported = await CertificateService.ImportCertificateAsync(certificatePem, privateKeyPem, password, profileName.Trim());
            successMessage = $"Certyfikat '{imported.ProfileName}' został zaimportowany.";
            // Inputs are cleared only after a successful import, so a failed import keeps them for
            // a retry.
            certificatePem = null;
            privateKeyPem = null;
            certificateFileName = null;
            privateKeyFileName = null;
            password = string.Empty;
            profileName = string.Empty;
            // If the reload fails it sets errorMessage, and the success message stays visible
            // beside it.
            await LoadCertificatesAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd importu certyfikatu: {ex.Message}";
        }
        finally
        {
            isImporting = false;
        }
    }

    private async Task SetActive(KsefOfflineCertificateConfiguration certificate)
    {
        try
        {
            errorMessage = null;
            successMessage = null;
            await CertificateService.SetActiveAsync(certificate.Id);
            // The message uses the profile name from the row passed in, not from the service.
            successMessage = $"Certyfikat '{certificate.ProfileName}' jest teraz aktywny.";
            await LoadCertificatesAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd aktywacji certyfikatu: {ex.Message}";
        }
    }

    private async Task Delete(KsefOfflineCertificateConfiguration certificate)
    {
        try
        {
            errorMessage = null;
            successMessage = null;
            await CertificateService.DeleteAsync(certificate.Id);
            successMessage = $"Certyfikat '{certificate.ProfileName}' został usunięty.";
            await LoadCertificatesAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd usuwania certyfikatu: {ex.Message}";
        }
    }
}
