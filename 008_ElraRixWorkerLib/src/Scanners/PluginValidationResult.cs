namespace ElraRix.WorkerLib.Scanners;

/// <summary>
/// Wynik walidacji konfiguracji pluginu
/// </summary>
public class PluginValidationResult
{
    /// <summary>
    /// Czy konfiguracja jest poprawna
    /// </summary>
    public bool IsValid { get; set; }

    /// <summary>
    /// Błędy konfiguracji
    /// </summary>
    public List<string> Errors { get; set; } = new();

    /// <summary>
    /// Ostrzeżenia (konfiguracja poprawna, ale warta sprawdzenia)
    /// </summary>
    public List<string> Warnings { get; set; } = new();
}
