using System.Text.Json.Serialization;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Dane licencji odczytane z podpisanego pliku .lic.
/// Nazwy właściwości są nazwami pól JSON podpisanej licencji (domyślne opcje System.Text.Json).
/// </summary>
public class LicenseInfo
{
    /// <summary>
    /// Identyfikator licencji (GUID w postaci tekstowej)
    /// </summary>
    public string LicenseId { get; set; } = string.Empty;

    /// <summary>
    /// Nazwa licencjobiorcy
    /// </summary>
    public string LicenseeName { get; set; } = string.Empty;

    /// <summary>
    /// Data wystawienia licencji
    /// </summary>
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// Data ważności licencji
    /// </summary>
    public DateTime ExpirationDate { get; set; }

    /// <summary>
    /// Numery NIP sprzedawców objętych licencją
    /// </summary>
    public List<string> AllowedNips { get; set; } = new();

    /// <summary>
    /// Typ aplikacji, dla której wydano licencję
    /// </summary>
    public LicenseApplicationType ApplicationType { get; set; } = LicenseApplicationType.Both;

    /// <summary>
    /// Notatki dostawcy
    /// </summary>
    public string? Notes { get; set; }

    /// <summary>
    /// Czy licencja wygasła
    /// </summary>
    [JsonIgnore]
    public bool IsExpired => DateTime.Now > ExpirationDate;

    /// <summary>
    /// Liczba pełnych dni do wygaśnięcia (ujemna po wygaśnięciu)
    /// </summary>
    [JsonIgnore]
    public int DaysUntilExpiration => (ExpirationDate - DateTime.Now).Days;

    /// <summary>
    /// Czy licencja jest ważna (nie wygasła)
    /// </summary>
    [JsonIgnore]
    public bool IsValid => !IsExpired;

    /// <summary>
    /// Nazwa typu aplikacji do wyświetlenia
    /// </summary>
    [JsonIgnore]
    public string ApplicationTypeName => ApplicationType switch
    {
        LicenseApplicationType.Both => "Desktop i Serwer",
        LicenseApplicationType.Desktop => "Desktop",
        LicenseApplicationType.Server => "Serwer",
        _ => ApplicationType.ToString()
    };

    /// <summary>
    /// Czy licencja obejmuje podany typ aplikacji (licencja Both obejmuje każdy)
    /// </summary>
    public bool IsValidForApplicationType(LicenseApplicationType applicationType)
    {
        return ApplicationType == LicenseApplicationType.Both || ApplicationType == applicationType;
    }
}
