namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Ustawienia licencjonowania z sekcji "Licensing" konfiguracji. Mogą pokazać panel licencji
/// lub wymagać licencji w środowisku testowym, ale nie znoszą wymogu licencji w produkcji.
/// </summary>
public class LicensingOptions
{
    /// <summary>
    /// Nazwa sekcji konfiguracji
    /// </summary>
    public const string SectionName = "Licensing";

    /// <summary>
    /// Wymagaj licencji także poza produkcją
    /// </summary>
    public bool RequireLicense { get; set; }

    /// <summary>
    /// Pokazuj panel licencji także wtedy, gdy licencja nie jest wymagana
    /// </summary>
    public bool ShowLicensingUI { get; set; }

    /// <summary>
    /// Ścieżka domyślnego pliku licencji; pusta = license.lic w folderze AppData środowiska
    /// </summary>
    public string? LicenseFilePath { get; set; }
}
