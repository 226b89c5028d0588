namespace ElraRix.WorkerLib.Scanners;

/// <summary>
/// Wynik jednego skanowania źródła faktur przez plugin
/// </summary>
public class InvoiceSourceScanResult
{
    /// <summary>
    /// Liczba faktur przetworzonych pomyślnie
    /// </summary>
    public int InvoicesProcessed { get; set; }

    /// <summary>
    /// Liczba faktur, których nie udało się przetworzyć
    /// </summary>
    public int InvoicesFailed { get; set; }

    /// <summary>
    /// Komunikaty błędów
    /// </summary>
    public List<string> Errors { get; set; } = new();
}
