namespace ElraRix.Sender.Services;

/// <summary>
/// Serwis orkiestrujący wysyłanie faktur do KSeF
/// </summary>
public interface IInvoiceProcessorService
{
    /// <summary>
    /// Przetwarza i wysyła nowe faktury (status Pending)
    /// </summary>
    Task<BatchProcessingResult> ProcessNewInvoicesAsync(int batchSize = 100);

    /// <summary>
    /// Sprawdza statusy faktur oczekujących na UPO
    /// </summary>
    Task<BatchProcessingResult> CheckPendingInvoicesAsync(int batchSize = 100);

    /// <summary>
    /// Pobiera UPO dla zaakceptowanych faktur
    /// </summary>
    Task<BatchProcessingResult> DownloadPendingUpoAsync(int batchSize = 100);
}
