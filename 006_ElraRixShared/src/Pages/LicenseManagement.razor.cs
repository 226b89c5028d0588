/*
 * A Blazor page at /license that shows the current license state and lets the user upload a
 * license file and import it. On first render it asks the injected license service whether a
 * license is stored, loads it, and copies the service's CurrentLicense into the page's state.
 * Uploading only reads the file's text into a field. ImportLicense then passes that text to the
 * service to validate and save it. The status helpers turn the loaded license into CSS classes and
 * an icon.
 */
using ElraRix.WorkerLib.Licensing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace ElraRix.Shared.Pages;

/// <summary>
/// Zarządzanie licencją aplikacji
/// </summary>
[Route("/license")]
public partial class LicenseManagement : ComponentBase
{
    [Inject]
    private ILicenseService LicenseService { get; set; } = null!;

    private LicenseInfo? currentLicense;
    private string? successMessage;
    private string? errorMessage;
    private string? selectedFileName;
    private string? licenseFileContent;
    private bool isImporting;
    private bool hasStoredLicense;

    protected override async Task OnInitializedAsync()
    {
        await LoadLicenseAsync();
    }

    private async Task LoadLicenseAsync()
    {
        try
        {
            // Sprawdź czy jest licencja w bazie danych
            hasStoredLicense = await LicenseService.HasStoredLicenseAsync();

            // Załaduj licencję
            var result = await LicenseService.LoadLicenseAsync();
            // The license shown is read from the service's CurrentLicense property, not from the
            // validation result.
            currentLicense = LicenseService.CurrentLicense;

            // A missing license file, or licensing not being required, is an expected state, so no
            // error message is set for either.
            if (!result.IsValid && result.ErrorCode != LicenseValidationError.LicensingNotRequired
                && result.ErrorCode != LicenseValidationError.NoLicenseFile)
            {
                errorMessage = result.ErrorMessage;
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd ładowania licencji: {ex.Message}";
        }
    }

    private async Task HandleLicenseFileUpload(InputFileChangeEventArgs e)
    {
        try
        {
            // Old messages are cleared so the result of an earlier action is not shown next to the
            // new one.
            errorMessage = null;
            successMessage = null;

            var file = e.File;
            if (file == null)
                return;

            // Maksymalny rozmiar 1MB
            const long maxSize = 1024 * 1024;
            // Files over 1,048,576 bytes (1024 * 1024) are turned away before opening. The same
            // limit is passed to OpenReadStream, which throws if the stream goes beyond it.
            if (file.Size > maxSize)
            {
                errorMessage = "Plik licencji jest za duży (max 1MB)";
                return;
            }

            using var stream = file.OpenReadStream(maxSize);
            using var reader = new StreamReader(stream);

            licenseFileContent = await reader.ReadToEndAsync();
            selectedFileName = file.Name;
        }
        catch (Exception ex)
        {
            // Both the name and the content are cleared on failure, so ImportLicense cannot submit
            // partial text.
            errorMessage = $"Błąd wczytywania pliku: {ex.Message}";
            selectedFileName = null;
            licenseFileContent = null;
        }
    }

    private async Task ImportLicense()
    {
        // Null or empty content stops the import before isImporting is set.
        if (string.IsNullOrEmpty(licenseFileContent))
        {
            errorMessage = "Nie wybrano pliku licencji";
            return;
        }

        try
        {
            // isImporting stays true for the whole service call and is reset in finally, even when
            // the call throws.
            isImporting = true;
            errorMessage = null;
            successMessage = null;

            var result = await LicenseService.ImportAndSaveLicenseAsync(licenseFileContent);

            if (result.IsValid)
            {
                currentLicense = LicenseService.CurrentLicense;
                // The page marks the license as stored without asking the service again. It also
                // clears the selection, so importing again needs a fresh upload.
                hasStoredLicense = true;
                successMessage = $"Licencja dla '{currentLicense?.LicenseeName}' została aktywowana i zapisana w bazie danych.";
                licenseFileContent = null;
                selectedFileName = null;
            }
            else
            {
                errorMessage = result.ErrorMessage ?? "Nie można wczytać licencji.";
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd importowania licencji: {ex.Message}";
        }
        finally
        {
            isImporting = false;
        }
    }

    /// <summary>
    /// A null license maps to neutral, an invalid one to danger, and any other to success. The
    /// other two helpers use the same order, so the header, text and icon agree.
    /// </summary>
    private string GetStatusCardHeaderClass()
    {
        if (currentLicense == null)
            return "bg-light";
        if (!currentLicense.IsValid)
            return "bg-danger bg-opacity-10";
        return "bg-success bg-opacity-10";
    }

    private string GetStatusTextClass()
    {
        if (currentLicense == null)
            return "";
        if (!currentLicense.IsValid)
            return "text-danger";
        return "text-success";
    }

    private string GetStatusIcon()
    {
        if (currentLicense == null)
            return "bi-shield-x";
        if (!currentLicense.IsValid)
            return "bi-shield-exclamation";
        return "bi-shield-check";
    }
}
