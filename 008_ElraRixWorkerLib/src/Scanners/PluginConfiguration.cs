namespace ElraRix.WorkerLib.Scanners;

/// <summary>
/// Konfiguracja przekazywana do pluginu (odczytana z KSEF_SCANNER_PLUGIN_CONFIG)
/// </summary>
public class PluginConfiguration
{
    /// <summary>
    /// ID konfiguracji w bazie danych
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nazwa pluginu
    /// </summary>
    public string PluginName { get; set; } = string.Empty;

    /// <summary>
    /// Czy plugin jest włączony
    /// </summary>
    public bool IsEnabled { get; set; }

    /// <summary>
    /// Priorytet (mniejsza wartość = wcześniej)
    /// </summary>
    public int Priority { get; set; }

    /// <summary>
    /// Ustawienia pluginu z CONFIGURATION_JSON; wartości są typu System.Text.Json.JsonElement
    /// </summary>
    public Dictionary<string, object> Settings { get; set; } = new();
}
