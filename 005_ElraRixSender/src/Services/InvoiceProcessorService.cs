/*
 * Runs three independent batch passes over the KsefSales table: sending New invoices through one
 * shared online session, polling the status of Sent invoices that have a reference number, and
 * downloading UPO for Accepted invoices that have a UPO link. Each pass opens its own DbContext
 * from the factory, loads up to batchSize rows, and calls the sender service once per row. Status
 * writes go through separate short-lived contexts, either in the private helpers or in the sender
 * service, so the entities loaded by the pass are only read. An exception for one invoice is
 * caught and counted, so the rest of the batch still runs. A failure outside the loop is added to
 * Errors as a critical error.
 */
using ElraRix.Data;
using ElraRix.KSeF.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace ElraRix.Sender.Services;

/// <summary>
/// Usługa do przetwarzania faktur KSeF
/// </summary>
public interface IInvoiceProcessorService
{
    /// <summary>
    /// Przetwarza nowe faktury do wysłania
    /// </summary>
    Task<BatchProcessingResult> ProcessNewInvoicesAsync(int batchSize = 100);
    
    /// <summary>
    /// Sprawdza statusy wysłanych faktur
    /// </summary>
    Task<BatchProcessingResult> CheckPendingInvoicesAsync(int batchSize = 100);
    
    /// <summary>
    /// Pobiera UPO dla faktur zaakceptowanych z linkiem do pobrania UPO
    /// </summary>
    Task<BatchProcessingResult> DownloadPendingUpoAsync(int batchSize = 100);
}

/// <summary>
/// Wynik przetwarzania partii faktur
/// </summary>
public class BatchProcessingResult
{
    /// <summary>
    /// Number of rows loaded for the pass, not the sum of the other two counters: a status check
    /// that is neither accepted nor carries an error message counts in neither, and a critical
    /// error does not raise Failed.
    /// </summary>
    public int TotalProcessed { get; set; }
    /// <summary>
    /// Also counts invoices accepted during the status check and UPO documents stored by the
    /// download pass.
    /// </summary>
    public int SuccessfullySent { get; set; }
    public int Failed { get; set; }
    /// <summary>
    /// Holds one message per failed invoice, plus a "Krytyczny błąd" entry when the whole pass
    /// aborts; the same texts are also written to the log.
    /// </summary>
    public List<string> Errors { get; set; } = new();
}

/// <summary>
/// Implementacja serwisu przetwarzania faktur
/// </summary>
public class InvoiceProcessorService : IInvoiceProcessorService
{
    /// <summary>
    /// A factory rather than one injected context, so every query and every status update gets its
    /// own fresh, independently disposed context.
    /// </summary>
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;
    private readonly IKsefInvoiceSenderService _senderService;
    private readonly IKsefVisualizationService _visualizationService;
    private readonly ILogger<InvoiceProcessorService> _logger;

    public InvoiceProcessorService(
        IDbContextFactory<KsefDbContext> contextFactory,
        IKsefInvoiceSenderService senderService,
        IKsefVisualizationService visualizationService,
        ILogger<InvoiceProcessorService> logger)
    {
        _contextFactory = contextFactory;
        _senderService = senderService;
        _visualizationService = visualizationService;
        _logger = logger;
    }

    /// <summary>
    /// Sends the oldest New invoices, ordered by CreateTime, in a single KSeF online session
    /// created once per call and shared by every invoice in the batch.
    /// </summary>
    public async Task<BatchProcessingResult> ProcessNewInvoicesAsync(int batchSize = 100)
    {
        var result = new BatchProcessingResult();
        
        try
        {
            _logger.LogInformation("Rozpoczęcie przetwarzania nowych faktur, max partia: {BatchSize}", batchSize);

            // Pobierz nowe faktury do przetworzenia
            await using var context = await _contextFactory.CreateDbContextAsync();
            // Example: with 250 New rows and batchSize 100, only the 100 oldest by CreateTime are
            // taken and the rest wait for later calls; a batchSize of 0 yields an empty list and
            // returns at once.
            var newInvoices = await context.KsefSales
                .Where(s => s.ProcessingStatus == InvoiceProcessingStatus.New)
                .OrderBy(s => s.CreateTime)
                .Take(batchSize)
                .ToListAsync();

            if (!newInvoices.Any())
            {
                _logger.LogInformation("Brak nowych faktur do wysłania");
                return result;
            }

            _logger.LogInformation("Znaleziono {Count} nowych faktur do wysłania", newInvoices.Count);
            // Set before the session is opened so that a session failure below can report the
            // whole batch as failed.
            result.TotalProcessed = newInvoices.Count;

            // Utwórz sesję wysyłki
            var session = await _senderService.CreateOnlineSessionAsync();
            // No rows have been modified yet, so on this early return every invoice stays New and
            // is picked up again by the next call.
            if (session == null)
            {
                var error = "Nie udało się utworzyć sesji wysyłki KSeF";
                _logger.LogError(error);
                result.Errors.Add(error);
                result.Failed = result.TotalProcessed;
                return result;
            }

            // The encryption data is passed to every SendInvoiceAsync call, so without it no
            // invoice is attempted and the rows stay New.
            if (session.EncryptionData == null)
            {
                var error = "Brak klucza szyfrowania dla sesji";
                _logger.LogError(error);
                result.Errors.Add(error);
                result.Failed = result.TotalProcessed;
                return result;
            }

            // Przetwórz każdą fakturę
            foreach (var invoice in newInvoices)
            {
                try
                {
                    // Sprawdź czy faktura ma XML
                    if (string.IsNullOrWhiteSpace(invoice.KsefXml))
                    {
                        var error = $"Faktura {invoice.InvoiceNumber} (ID: {invoice.IdKsefSale}) nie ma XML";
                        _logger.LogWarning(error);
                        result.Errors.Add(error);
                        result.Failed++;
                        
                        // Oznacz jako błąd
                        await UpdateInvoiceStatusToError(invoice.IdKsefSale, error);
                        continue;
                    }

                    // Oznacz jako przetwarzane przed wysłaniem
                    await UpdateInvoiceStatus(invoice.IdKsefSale, InvoiceProcessingStatus.Sending);

                    // Wyślij fakturę
                    var sendResult = await _senderService.SendInvoiceAsync(
                        invoice.KsefXml, 
                        session.SessionReference, 
                        session.EncryptionData);

                    // Zaktualizuj status w bazie danych
                    await _senderService.UpdateInvoiceStatusAfterSendAsync(
                        invoice.IdKsefSale, 
                        sendResult, 
                        session.SessionReference);

                    if (sendResult.Success)
                    {
                        result.SuccessfullySent++;
                        _logger.LogInformation("Faktura {InvoiceNumber} wysłana pomyślnie, ref: {RefNumber}", 
                            invoice.InvoiceNumber, sendResult.KsefReferenceNumber);
                    }
                    else
                    {
                        result.Failed++;
                        result.Errors.Add($"Faktura {invoice.InvoiceNumber}: {sendResult.ErrorMessage}");
                        _logger.LogWarning("Błąd wysyłki faktury {InvoiceNumber}: {Error}", 
                            invoice.InvoiceNumber, sendResult.ErrorMessage);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the send or the post-send update lands here, so the
                    // invoice is counted failed and set to Error with the exception text, whatever
                    // status it had reached.
                    result.Failed++;
                    var error = $"Wyjątek podczas wysyłki faktury {invoice.InvoiceNumber}: {ex.Message}";
                    result.Errors.Add(error);
                    _logger.LogError(ex, "Błąd podczas przetwarzania faktury {InvoiceNumber}", invoice.InvoiceNumber);
                    
                    // Oznacz jako błąd
                    await UpdateInvoiceStatusToError(invoice.IdKsefSale, ex.Message);
                }
            }

            _logger.LogInformation("Zakończono przetwarzanie partii. Wysłano: {Sent}, Błędów: {Failed}", 
                result.SuccessfullySent, result.Failed);
        }
        catch (Exception ex)
        {
            // Reached when, for example, the query or session creation throws; Failed is not
            // updated here, so the counters may sum to less than TotalProcessed.
            _logger.LogError(ex, "Krytyczny błąd podczas przetwarzania faktur");
            result.Errors.Add($"Krytyczny błąd: {ex.Message}");
        }

        return result;
    }

    /// <summary>
    /// Sprawdza statusy wysłanych faktur w KSeF
    /// </summary>
    public async Task<BatchProcessingResult> CheckPendingInvoicesAsync(int batchSize = 100)
    {
        var result = new BatchProcessingResult();
        
        try
        {
            _logger.LogInformation("Rozpoczęcie sprawdzania statusów wysłanych faktur");

            // Pobierz wysłane faktury z numerem referencyjnym do sprawdzenia
            await using var context = await _contextFactory.CreateDbContextAsync();
            // Only Sent rows that already have a KSeF reference number qualify, oldest SentTime
            // first; the stored session reference is passed along with it for the status query.
            var pendingInvoices = await context.KsefSales
                .Where(s => s.ProcessingStatus == InvoiceProcessingStatus.Sent)
                .Where(s => s.KsefRefNumber != null)
                .OrderBy(s => s.SentTime)
                .Take(batchSize)
                .ToListAsync();

            if (!pendingInvoices.Any())
            {
                _logger.LogInformation("Brak faktur oczekujących na sprawdzenie statusu");
                return result;
            }

            _logger.LogInformation("Znaleziono {Count} faktur do sprawdzenia statusu", pendingInvoices.Count);
            result.TotalProcessed = pendingInvoices.Count;

            // Sprawdź status każdej faktury
            foreach (var invoice in pendingInvoices)
            {
                try
                {
                    // A throw here leaves the row untouched in the database, so it still matches
                    // the query and is checked again on the next pass.
                    var statusInfo = await _senderService.CheckInvoiceStatusAsync(
                        invoice.KsefSessionRefNumber!, 
                        invoice.KsefRefNumber!);

                    // Zaktualizuj status w bazie danych
                    await _senderService.UpdateInvoiceStatusAfterCheckAsync(invoice.IdKsefSale, statusInfo);

                    // Example: a batch of three where one invoice has a KSeF number, one returns
                    // an ErrorMessage and one returns neither gives SuccessfullySent 1, Failed 1
                    // and TotalProcessed 3.
                    if (statusInfo.Success && !string.IsNullOrEmpty(statusInfo.KsefNumber))
                    {
                        result.SuccessfullySent++;
                        _logger.LogInformation("Faktura {InvoiceNumber} zaakceptowana, numer KSeF: {KsefNumber}", 
                            invoice.InvoiceNumber, statusInfo.KsefNumber);
                        
                        // Generuj wizualizację dla zaakceptowanej faktury
                        try
                        {
                            // The entity in pendingInvoices was loaded before
                            // UpdateInvoiceStatusAfterCheckAsync wrote to the row, so a new
                            // context reads the row as stored after that update for the
                            // visualization.
                            await using var vizContext = await _contextFactory.CreateDbContextAsync();
                            var updatedInvoice = await vizContext.KsefSales
                                .FindAsync(invoice.IdKsefSale);
                            
                            if (updatedInvoice != null)
                            {
                                var visualizationPath = await _visualizationService.GenerateVisualizationAsync(updatedInvoice);
                                if (!string.IsNullOrEmpty(visualizationPath))
                                {
                                    _logger.LogInformation("Wizualizacja wygenerowana: {VisualizationPath}", visualizationPath);
                                }
                            }
                        }
                        catch (Exception vizEx)
                        {
                            // A visualization failure is only a warning; the invoice stays counted
                            // as accepted and the batch continues.
                            _logger.LogWarning(vizEx, "Błąd podczas generowania wizualizacji dla faktury {InvoiceNumber}", 
                                invoice.InvoiceNumber);
                        }
                    }
                    else if (!string.IsNullOrEmpty(statusInfo.ErrorMessage))
                    {
                        result.Failed++;
                        result.Errors.Add($"Faktura {invoice.InvoiceNumber}: {statusInfo.ErrorMessage}");
                        _logger.LogWarning("Faktura {InvoiceNumber} odrzucona: {Error}", 
                            invoice.InvoiceNumber, statusInfo.ErrorMessage);
                    }
                }
                catch (Exception ex)
                {
                    // The status is not changed on an exception, so the invoice stays eligible for
                    // the next check pass.
                    result.Failed++;
                    var error = $"Błąd sprawdzania statusu faktury {invoice.InvoiceNumber}: {ex.Message}";
                    result.Errors.Add(error);
                    _logger.LogError(ex, "Błąd podczas sprawdzania statusu faktury {InvoiceNumber}", invoice.InvoiceNumber);
                }
            }

            _logger.LogInformation("Zakończono sprawdzanie statusów. Zaakceptowane: {Accepted}, Odrzucone/Błędy: {Failed}", 
                result.SuccessfullySent, result.Failed);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Krytyczny błąd podczas sprawdzania statusów faktur");
            result.Errors.Add($"Krytyczny błąd: {ex.Message}");
        }

        return result;
    }

    /// <summary>
    /// Pobiera UPO z KSeF dla faktur zaakceptowanych z linkiem do pobrania UPO
    /// </summary>
    public async Task<BatchProcessingResult> DownloadPendingUpoAsync(int batchSize = 100)
    {
        var result = new BatchProcessingResult();
        
        try
        {
            _logger.LogInformation("Rozpoczęcie pobierania UPO dla faktur");

            // Oblicz datę graniczną (dzisiaj minus 14 dni)
            var cutoffDate = DateTime.Now.AddDays(-14);

            // Pobierz faktury zaakceptowane z wypełnionym linkiem do pobrania UPO
            // i datą trwałego zapisu nie starszą niż 2 tygodnie od dzisiaj
            await using var context = await _contextFactory.CreateDbContextAsync();
            // A row qualifies while it is Accepted, has a non-empty UPO URL, has no UPO stored yet
            // and was stored permanently within the last 14 days; once a non-empty UPO is saved,
            // it drops out. Oldest storage date comes first.
            var invoicesWithUpoUrl = await context.KsefSales
                .Where(s => s.ProcessingStatus == InvoiceProcessingStatus.Accepted)
                .Where(s => s.KsefUpoUrl != null && s.KsefUpoUrl != "")
                .Where(s => s.KsefUpo == null || s.KsefUpo == "")
                .Where(s => s.KsefPermanentStorageDate != null && s.KsefPermanentStorageDate >= cutoffDate)
                .OrderBy(s => s.KsefPermanentStorageDate)
                .Take(batchSize)
                .ToListAsync();

            if (!invoicesWithUpoUrl.Any())
            {
                _logger.LogDebug("Brak faktur do pobrania UPO");
                return result;
            }

            _logger.LogInformation("Znaleziono {Count} faktur do pobrania UPO", invoicesWithUpoUrl.Count);
            result.TotalProcessed = invoicesWithUpoUrl.Count;

            // Pobierz UPO dla każdej faktury
            foreach (var invoice in invoicesWithUpoUrl)
            {
                try
                {
                    _logger.LogDebug("Pobieranie UPO dla faktury {InvoiceNumber} (ID: {InvoiceId}), URL: {UpoUrl}", 
                        invoice.InvoiceNumber, invoice.IdKsefSale, invoice.KsefUpoUrl);

                    // The null-forgiving operator relies on the query above, which only returns
                    // rows with a non-empty KsefUpoUrl.
                    var upoContent = await _senderService.DownloadUpoAsync(invoice.KsefUpoUrl!);

                    // An empty or whitespace response is not saved, so the row remains eligible
                    // and is tried again until its storage date falls behind the cutoff.
                    if (!string.IsNullOrWhiteSpace(upoContent))
                    {
                        await _senderService.UpdateInvoiceWithUpoAsync(invoice.IdKsefSale, upoContent);
                        result.SuccessfullySent++;
                        
                        _logger.LogInformation("Pobrano i zapisano UPO dla faktury {InvoiceNumber} (KSeF: {KsefNumber})", 
                            invoice.InvoiceNumber, invoice.KsefNumber);
                    }
                    else
                    {
                        result.Failed++;
                        var error = $"Faktura {invoice.InvoiceNumber}: Pobrano puste UPO";
                        result.Errors.Add(error);
                        _logger.LogWarning(error);
                    }
                }
                catch (Exception ex)
                {
                    // Download or save errors are counted but change nothing in the database, so
                    // the invoice is retried on later passes within the 14-day window.
                    result.Failed++;
                    var error = $"Faktura {invoice.InvoiceNumber}: {ex.Message}";
                    result.Errors.Add(error);
                    _logger.LogError(ex, "Błąd podczas pobierania UPO dla faktury {InvoiceNumber} (ID: {InvoiceId})", 
                        invoice.InvoiceNumber, invoice.IdKsefSale);
                }
            }

            _logger.LogInformation("Zakończono pobieranie UPO. Pobrano: {Success}, Błędów: {Failed}", 
                result.SuccessfullySent, result.Failed);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Krytyczny błąd podczas pobierania UPO faktur");
            result.Errors.Add($"Krytyczny błąd: {ex.Message}");
        }

        return result;
    }

    /// <summary>
    /// Looks the row up by key in a fresh context and saves only the new status; a missing row is
    /// ignored, and any exception is logged and swallowed so the caller's loop keeps going.
    /// </summary>
    private async Task UpdateInvoiceStatus(Guid invoiceId, InvoiceProcessingStatus newStatus)
    {
        try
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            var invoice = await context.KsefSales.FindAsync(invoiceId);
            if (invoice != null)
            {
                invoice.ProcessingStatus = newStatus;
                await context.SaveChangesAsync();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas aktualizacji statusu faktury {InvoiceId}", invoiceId);
        }
    }

    /// <summary>
    /// Sets Error and stores the message in one save; like UpdateInvoiceStatus it ignores missing
    /// rows and swallows exceptions, so if this write fails the row keeps its previous status.
    /// </summary>
    private async Task UpdateInvoiceStatusToError(Guid invoiceId, string errorMessage)
    {
        try
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            var invoice = await context.KsefSales.FindAsync(invoiceId);
            if (invoice != null)
            {
                invoice.ProcessingStatus = InvoiceProcessingStatus.Error;
                invoice.ErrorMessage = errorMessage;
                await context.SaveChangesAsync();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas aktualizacji statusu faktury na Error {InvoiceId}", invoiceId);
        }
    }
}
