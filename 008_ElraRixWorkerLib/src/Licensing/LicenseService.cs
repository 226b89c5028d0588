using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Zarządzanie licencją (singleton współdzielony przez UI, wysyłkę i procesor faktur).
/// Licencja jest ważna tylko wtedy, gdy jej podpis weryfikuje wbudowany klucz publiczny
/// (LicenseEncryptionService), nie wygasła, obejmuje aplikację desktopową, a przy ValidateForNip
/// obejmuje NIP sprzedawcy. Zapisana licencja jest weryfikowana z tekstu przy każdym wczytaniu.
/// </summary>
public class LicenseService : ILicenseService
{
    private const string DefaultLicenseFileName = "license.lic";

    private readonly ILicenseEncryptionService _encryptionService;
    private readonly ILicenseStorageService _storageService;
    private readonly LicensingOptions _options;
    private readonly ILogger<LicenseService> _logger;
    private volatile LicenseInfo? _currentLicense;

    public LicenseService(
        ILicenseEncryptionService encryptionService,
        ILicenseStorageService storageService,
        LicensingOptions options,
        ILogger<LicenseService> logger)
    {
        _encryptionService = encryptionService;
        _storageService = storageService;
        _options = options;
        _logger = logger;
    }

    /// <summary>
    /// Licencja o zweryfikowanym podpisie (może być wygasła lub dla innego typu aplikacji)
    /// </summary>
    public LicenseInfo? CurrentLicense => _currentLicense;

    /// <summary>
    /// Wymagana w produkcji; konfiguracja może ją wymagać także w innych środowiskach
    /// </summary>
    public bool IsLicensingRequired => KsefEnvironmentConfig.IsProduction || _options.RequireLicense;

    /// <summary>
    /// Panel licencji jest widoczny, gdy licencja jest wymagana lub konfiguracja go włącza
    /// </summary>
    public bool ShouldShowLicensingUI => IsLicensingRequired || _options.ShowLicensingUI;

    /// <summary>
    /// Nazwa środowiska KSeF tej kompilacji
    /// </summary>
    public string EnvironmentName => KsefEnvironmentConfig.EnvironmentName;

    /// <summary>
    /// Ta aplikacja jest aplikacją desktopową
    /// </summary>
    public LicenseApplicationType CurrentApplicationType => LicenseApplicationType.Desktop;

    private string DefaultLicenseFilePath => string.IsNullOrWhiteSpace(_options.LicenseFilePath)
        ? Path.Combine(KsefEnvironmentConfig.GetAppDataPath(), DefaultLicenseFileName)
        : _options.LicenseFilePath;

    /// <summary>
    /// Wczytuje licencję zapisaną w bazie, a gdy jej nie ma, domyślny plik .lic
    /// </summary>
    public async Task<LicenseValidationResult> LoadLicenseAsync()
    {
        if (await _storageService.HasStoredLicenseAsync())
        {
            return await LoadLicenseFromDatabaseAsync();
        }

        var path = DefaultLicenseFilePath;
        if (File.Exists(path))
        {
            return await LoadLicenseFromFileAsync(path);
        }

        _currentLicense = null;
        return IsLicensingRequired
            ? LicenseValidationResult.Failure(LicenseValidationError.NoLicenseFile, "Nie znaleziono licencji. Wczytaj plik licencji (.lic).")
            : LicenseValidationResult.Failure(LicenseValidationError.LicensingNotRequired, $"Licencja nie jest wymagana w środowisku {EnvironmentName}.");
    }

    /// <summary>
    /// Wczytuje i weryfikuje licencję z pliku .lic
    /// </summary>
    public async Task<LicenseValidationResult> LoadLicenseFromFileAsync(string filePath)
    {
        if (!File.Exists(filePath))
        {
            return LicenseValidationResult.Failure(LicenseValidationError.NoLicenseFile, $"Plik licencji nie istnieje: {filePath}");
        }

        string content;
        try
        {
            content = await File.ReadAllTextAsync(filePath);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            _logger.LogError(ex, "Błąd odczytu pliku licencji {FilePath}", filePath);
            return LicenseValidationResult.Failure(LicenseValidationError.ReadError, $"Nie można odczytać pliku licencji: {ex.Message}");
        }

        return await LoadLicenseFromBase64Async(content);
    }

    /// <summary>
    /// Weryfikuje licencję z tekstu pliku .lic (Base64) i ustawia ją jako bieżącą, bez zapisu
    /// </summary>
    public Task<LicenseValidationResult> LoadLicenseFromBase64Async(string base64Data)
    {
        var (license, result) = VerifyLicenseText(base64Data);
        if (license != null)
        {
            _currentLicense = license;
        }
        return Task.FromResult(result);
    }

    /// <summary>
    /// Weryfikuje licencję z tekstu pliku .lic i zapisuje ją w bazie tylko, gdy jest ważna
    /// </summary>
    public async Task<LicenseValidationResult> ImportAndSaveLicenseAsync(string base64Data)
    {
        var (license, result) = VerifyLicenseText(base64Data);
        if (license == null || !result.IsValid)
        {
            return result;
        }

        await _storageService.SaveLicenseAsync(base64Data.Trim(), license);
        _currentLicense = license;
        _logger.LogInformation("Licencja {LicenseId} dla {Licensee} zaimportowana i zapisana", license.LicenseId, license.LicenseeName);
        return result;
    }

    /// <summary>
    /// Wczytuje licencję z bazy danych, weryfikując ponownie jej podpis
    /// </summary>
    public async Task<LicenseValidationResult> LoadLicenseFromDatabaseAsync()
    {
        var stored = await _storageService.GetStoredLicenseAsync();
        if (stored == null)
        {
            _currentLicense = null;
            return LicenseValidationResult.Failure(LicenseValidationError.NoLicense, "Brak licencji zapisanej w bazie danych.");
        }

        var (license, result) = VerifyLicenseText(stored.EncryptedLicense);
        _currentLicense = license;
        if (license != null)
        {
            await _storageService.UpdateLastUsedAsync();
        }
        return result;
    }

    /// <summary>
    /// Sprawdza licencję dla NIP sprzedawcy; gdy licencja jeszcze nie została wczytana, wczytuje ją
    /// </summary>
    public LicenseValidationResult ValidateForNip(string sellerNip)
    {
        if (!IsLicensingRequired)
        {
            return LicenseValidationResult.Success();
        }

        var license = EnsureLicenseLoaded();
        if (license == null)
        {
            return LicenseValidationResult.Failure(LicenseValidationError.NoLicense, "Brak ważnej licencji. Wczytaj plik licencji w sekcji Licencja.");
        }

        var result = CheckLicense(license);
        if (!result.IsValid)
        {
            return result;
        }

        var nip = NormalizeNip(sellerNip);
        if (string.IsNullOrEmpty(nip) || !license.AllowedNips.Any(n => NormalizeNip(n) == nip))
        {
            return LicenseValidationResult.Failure(LicenseValidationError.NipNotAllowed, $"NIP {sellerNip} nie jest objęty licencją.");
        }

        return LicenseValidationResult.Success();
    }

    /// <summary>
    /// Czy bieżąca licencja jest ważna (wczytuje ją, gdy jeszcze nie została wczytana)
    /// </summary>
    public bool IsLicenseValid()
    {
        var license = EnsureLicenseLoaded();
        return license != null && CheckLicense(license).IsValid;
    }

    /// <summary>
    /// Status licencji do wyświetlenia
    /// </summary>
    public string GetLicenseStatusText()
    {
        var license = _currentLicense;
        if (license == null)
        {
            return IsLicensingRequired
                ? "Brak licencji"
                : $"Licencja nie jest wymagana (środowisko {EnvironmentName})";
        }

        if (license.IsExpired)
        {
            return $"Licencja wygasła {license.ExpirationDate:yyyy-MM-dd}";
        }

        if (!license.IsValidForApplicationType(CurrentApplicationType))
        {
            return $"Licencja nie obejmuje tej aplikacji (typ licencji: {license.ApplicationTypeName})";
        }

        return $"Licencja ważna do {license.ExpirationDate:yyyy-MM-dd} ({license.LicenseeName}, pozostało dni: {license.DaysUntilExpiration})";
    }

    /// <summary>
    /// Usuwa licencję z bazy danych i z pamięci
    /// </summary>
    public async Task DeleteStoredLicenseAsync()
    {
        await _storageService.DeleteStoredLicenseAsync();
        _currentLicense = null;
    }

    /// <summary>
    /// Czy w bazie jest zapisana licencja
    /// </summary>
    public Task<bool> HasStoredLicenseAsync() => _storageService.HasStoredLicenseAsync();

    /// <summary>
    /// Dekoduje tekst .lic (Base64) i weryfikuje podpis; zwraca licencję tylko przy poprawnym podpisie
    /// </summary>
    private (LicenseInfo? License, LicenseValidationResult Result) VerifyLicenseText(string? base64Data)
    {
        if (string.IsNullOrWhiteSpace(base64Data))
        {
            return (null, LicenseValidationResult.Failure(LicenseValidationError.InvalidFile, "Plik licencji jest pusty."));
        }

        byte[] signedContent;
        try
        {
            // Decrypt takes the decoded bytes of "JSON + separator + signature", not the Base64 text
            signedContent = Convert.FromBase64String(base64Data.Trim());
        }
        catch (FormatException)
        {
            return (null, LicenseValidationResult.Failure(LicenseValidationError.InvalidFile, "Plik licencji ma nieprawidłowy format."));
        }

        var license = _encryptionService.Decrypt(signedContent);
        if (license == null)
        {
            return (null, LicenseValidationResult.Failure(LicenseValidationError.InvalidFile, "Licencja jest nieprawidłowa: podpis nie został zweryfikowany."));
        }

        return (license, CheckLicense(license));
    }

    private LicenseValidationResult CheckLicense(LicenseInfo license)
    {
        if (license.IsExpired)
        {
            return LicenseValidationResult.Failure(LicenseValidationError.Expired, $"Licencja wygasła {license.ExpirationDate:yyyy-MM-dd}.");
        }

        if (!license.IsValidForApplicationType(CurrentApplicationType))
        {
            return LicenseValidationResult.Failure(LicenseValidationError.WrongApplicationType, $"Licencja nie obejmuje aplikacji desktopowej (typ licencji: {license.ApplicationTypeName}).");
        }

        return LicenseValidationResult.Success();
    }

    private LicenseInfo? EnsureLicenseLoaded()
    {
        var license = _currentLicense;
        if (license != null)
        {
            return license;
        }

        try
        {
            // Workers call this synchronously; loading runs on the thread pool so no caller's context can deadlock it
            Task.Run(LoadLicenseAsync).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd wczytywania licencji");
        }
        return _currentLicense;
    }

    private static string NormalizeNip(string? nip)
    {
        return new string((nip ?? string.Empty).Where(char.IsDigit).ToArray());
    }
}
