using ElraRix.Data;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Serwis do generowania wizualizacji faktur KSeF (PDF, HTML)
/// </summary>
public interface IKsefVisualizationService
{
    /// <summary>
    /// Generuje wizualizacjƒô w formacie PDF dla faktury
    /// </summary>
    /// <param name="invoice">Faktura do wizualizacji</param>
    /// <param name="cancellationToken">Token anulowania</param>
    /// <returns>Zawarto≈õƒá PDF w formacie Base64</returns>
    Task<string> GenerateVisualizationAsync(KsefSale invoice, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Generuje wizualizacjƒô w formacie HTML dla faktury
    /// </summary>
    /// <param name="invoice">Faktura do wizualizacji</param>
    /// <param name="config">Konfiguracja wizualizacji (opcjonalna, u≈ºywa aktywnej je≈õli null)</param>
    /// <param name="cancellationToken">Token anulowania</param>
    /// <returns>Zawarto≈õƒá HTML w formacie Base64</returns>
    Task<string> GenerateVisualizationHtmlAsync(KsefSale invoice, KsefVisualizationConfiguration? config = null, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Pobiera aktywnƒÖ konfiguracjƒô wizualizacji
    /// </summary>
    /// <param name="cancellationToken">Token anulowania</param>
    /// <returns>Aktywna konfiguracja lub null je≈õli nie istnieje</returns>
    Task<KsefVisualizationConfiguration?> GetActiveConfigurationAsync(CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Zapisuje nowƒÖ konfiguracjƒô wizualizacji w bazie danych
    /// </summary>
    /// <param name="configuration">Konfiguracja do zapisania</param>
    /// <param name="cancellationToken">Token anulowania</param>
    Task SaveConfigurationAsync(KsefVisualizationConfiguration configuration, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Aktywuje konfiguracjƒô wizualizacji (ustawia IsActive = true dla wybranej i false dla innych)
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
