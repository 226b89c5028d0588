namespace ElraRix.WorkerLib;

/// <summary>
/// Interfejs do logowania błędów podczas przetwarzania faktur
/// </summary>
public interface IInvoiceErrorLogger
{
    /// <summary>
    /// Loguje błąd do bazy danych
    /// </summary>
    Task LogErrorAsync(
        string sourceType,
        string fileName,
        string errorMessage,
        string? errorDetails = null,
        string? filePath = null,
        string severity = "Error",
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Loguje wyjątek do bazy danych
    /// </summary>
    Task LogExceptionAsync(
        string sourceType,
        string fileName,
        Exception exception,
        string? filePath = null,
        CancellationToken cancellationToken = default);
}
