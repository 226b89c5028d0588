namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Wynik walidacji licencji
/// </summary>
public class LicenseValidationResult
{
    /// <summary>
    /// Czy licencja przeszła walidację
    /// </summary>
    public bool IsValid { get; set; }

    /// <summary>
    /// Powód niepowodzenia (None gdy walidacja przeszła)
    /// </summary>
    public LicenseValidationError ErrorCode { get; set; }

    /// <summary>
    /// Komunikat błędu dla użytkownika (null gdy walidacja przeszła)
    /// </summary>
    public string? ErrorMessage { get; set; }

    /// <summary>
    /// Wynik pozytywny
    /// </summary>
    public static LicenseValidationResult Success() => new() { IsValid = true, ErrorCode = LicenseValidationError.None };

    /// <summary>
    /// Wynik negatywny z powodem i komunikatem
    /// </summary>
    public static LicenseValidationResult Failure(LicenseValidationError errorCode, string errorMessage) =>
        new() { IsValid = false, ErrorCode = errorCode, ErrorMessage = errorMessage };
}
