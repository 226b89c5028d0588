using ElraRix.Data;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Serwis do generowania wizualizacji faktur KSeF (PDF, HTML)
/// </summary>
public interface IKsefVisualizationService
{
    /// <summary>
    /// Generuje wizualizację w formacie PDF dla faktury
    /// </summary>
    /// <param name="invoice">Faktura do wizualizacji</param>
    /// <param name="cancellationToken">Token anulowania</param>
    /// <returns>Ścieżka zapisanego pliku wizualizacji lub pusty ciąg, gdy wizualizacja nie jest generowana automatycznie</returns>
    Task<string> GenerateVisualizationAsync(KsefSale invoice, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Generuje wizualizację w formacie HTML dla faktury
    /// </summary>
    /// <param name="invoice">Faktura do wizualizacji</param>
    /// <param name="config">Konfiguracja wizualizacji (opcjonalna, używa aktywnej jeśli null)</param>
    /// <param name="cancellationToken">Token anulowania</param>
    /// <returns>Zawartość HTML</returns>
    Task<string> GenerateVisualizationHtmlAsync(KsefSale invoice, KsefVisualizationConfiguration? config = null, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Pobiera aktywną konfigurację wizualizacji
    /// </summary>
    /// <param name="cancellationToken">Token anulowania</param>
    /// <returns>Aktywna konfiguracja lub null jeśli nie istnieje</returns>
    Task<KsefVisualizationConfiguration?> GetActiveConfigurationAsync(CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Zapisuje nową konfigurację wizualizacji w bazie danych
    /// </summary>
    /// <param name="configuration">Konfiguracja do zapisania</param>
    /// <param name="cancellationToken">Token anulowania</param>
    Task SaveConfigurationAsync(KsefVisualizationConfiguration configuration, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Aktywuje konfigurację wizualizacji (ustawia IsActive = true dla wybranej i false dla innych)
    /// </summary>
    /// <param name="configurationId">ID konfiguracji do aktywacji</param>
    /// <param name="cancellationToken">Token anulowania</param>
    Task ActivateConfigurationAsync(Guid configurationId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Pobiera wszystkie konfiguracje wizualizacji
    /// </summary>
    /// <param name="cancellationToken">Token anulowania</param>
    /// <returns>Lista wszystkich konfiguracji</returns>
    Task<List<KsefVisualizationConfiguration>> GetAllConfigurationsAsync(CancellationToken cancellationToken = default);
}
