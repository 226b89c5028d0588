/*
 * Runs three independent polling loops in a hosted service: one sends new invoices, one checks the
 * status of sent invoices, and one downloads UPO documents. Each loop creates a fresh DI scope per
 * cycle, resolves IInvoiceProcessorService, handles up to _batchSize items, logs a summary and
 * then sleeps for its own interval. The three interval fields are shared state:
 * RefreshConfigurationAsync writes them once at startup and then only from the send loop, every
 * CONFIG_REFRESH_CYCLES cycles. The other loops pick up new values at their next delay.
 */
using ElraRix.Data;
using ElraRix.Sender.Services;
using ElraRix.WorkerLib.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ElraRix.Sender.BackgroundServices;

/// <summary>
/// Background service do wysyłania faktur do KSeF
/// </summary>
public class InvoiceSenderBackgroundService : BackgroundService
{
    private readonly ILogger<InvoiceSenderBackgroundService> _logger;
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Fixed at 50 and never reloaded from configuration. It overrides the interface's default of
    /// 100 for all three loops.
    /// </summary>
    private readonly int _batchSize;

    // Config-based intervals (refreshed every 10 cycles)
    private int _sendIntervalSeconds;
    private int _checkIntervalSeconds;
    private int _upoDownloadIntervalSeconds;
    /// <summary>
    /// Counts only send-loop cycles that finish without an exception, because the increment sits
    /// after the processing call inside the try.
    /// </summary>
    private int _cycleCount;
    /// <summary>
    /// With the 120 s default, the tenth cycle runs after nine delays, so the first periodic
    /// refresh comes about 18 minutes after the loops start, plus processing time.
    /// </summary>
    private const int CONFIG_REFRESH_CYCLES = 10;

    public InvoiceSenderBackgroundService(
        ILogger<InvoiceSenderBackgroundService> logger,
        IServiceProvider serviceProvider)
    {
        _logger = logger;
        _serviceProvider = serviceProvider;

        // Defaults - will be overridden after first DB refresh
        _sendIntervalSeconds = 120; // 2 minuty
        // These defaults stay in force if the configuration service is not registered or the first
        // refresh fails.
        _checkIntervalSeconds = 60;  // 1 minuta
        _upoDownloadIntervalSeconds = 300; // 5 minut
        _batchSize = 50; // Faktur na raz
    }

    /// <summary>
    /// Awaits all three loops, so the service keeps running until every loop has ended. Cancelling
    /// stoppingToken ends them through the throwing Task.Delay calls.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        _logger.LogInformation("Invoice Sender Background Service uruchomiony");

        // Pierwszy delay żeby API się uruchomiło
        await Task.Delay(TimeSpan.FromSeconds(30), stoppingToken);

        // Load configuration from database (overrides hardcoded defaults)
        await RefreshConfigurationAsync();

        // Logs the effective intervals even when the refresh found nothing to change, because the
        // change message in RefreshConfigurationAsync appears only on a difference.
        _logger.LogInformation(
            "Invoice Sender intervals - Send: {Send}s, Check: {Check}s, UPO: {Upo}s",
            _sendIntervalSeconds, _checkIntervalSeconds, _upoDownloadIntervalSeconds);

        // Uruchom trzy zadania równolegle
        var sendTask = SendInvoicesPeriodicallyAsync(stoppingToken);
        // The loops are started without awaiting in between, so they run concurrently. Each loop
        // is on its own timer.
        var checkTask = CheckInvoicesPeriodicallyAsync(stoppingToken);
        var upoTask = DownloadUpoPeriodicallyAsync(stoppingToken);

        // Czekaj na wszystkie zadania
        await Task.WhenAll(sendTask, checkTask, upoTask);
    }

    /// <summary>
    /// Refreshes intervals and tuning parameters from the database configuration
    /// </summary>
    private async Task RefreshConfigurationAsync()
    {
        try
        {
            using var scope = _serviceProvider.CreateScope();
            // GetService, not GetRequiredService, makes the configuration service optional. A null
            // result leaves the current intervals untouched.
            var configService = scope.ServiceProvider.GetService<IBackgroundServiceConfigurationService>();
            if (configService != null)
            {
                var config = await configService.GetConfigurationAsync();
                // Database values go through ClampInterval before they are compared or stored. The
                // comparison below therefore uses the clamped values.
                var newSend = BackgroundServiceConfiguration.ClampInterval(config.SenderSendIntervalSeconds);
                var newCheck = BackgroundServiceConfiguration.ClampInterval(config.SenderCheckIntervalSeconds);
                var newUpo = BackgroundServiceConfiguration.ClampInterval(config.SenderUpoIntervalSeconds);

                // All three intervals are replaced together, and only when at least one differs.
                // This avoids repeating the log line every refresh.
                if (newSend != _sendIntervalSeconds || newCheck != _checkIntervalSeconds || newUpo != _upoDownloadIntervalSeconds)
                {
                    _logger.LogInformation(
                        "Invoice Sender intervals changed - Send: {Send}s, Check: {Check}s, UPO: {Upo}s",
                        newSend, newCheck, newUpo);
                    _sendIntervalSeconds = newSend;
                    _checkIntervalSeconds = newCheck;
                    _upoDownloadIntervalSeconds = newUpo;
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed, so a database problem never stops the send loop
            // that calls this method.
            _logger.LogWarning(ex, "Failed to refresh Invoice Sender configuration from database, using current settings");
        }
    }

    /// <summary>
    /// Pętla wysyłania nowych faktur
    /// </summary>
    private async Task SendInvoicesPeriodicallyAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                _logger.LogDebug("Uruchamianie wysyłki nowych faktur...");

                // A new scope per cycle gives each batch its own scoped services. Disposing it at
                // the end of the iteration releases them before the delay.
                using var scope = _serviceProvider.CreateScope();
                var processorService = scope.ServiceProvider.GetRequiredService<IInvoiceProcessorService>();

                var result = await processorService.ProcessNewInvoicesAsync(_batchSize);

                if (result.TotalProcessed > 0)
                {
                    _logger.LogInformation(
                        "Przetworzono {Total} faktur. Wysłano: {Sent}, Błędów: {Failed}",
                        result.TotalProcessed,
                        result.SuccessfullySent,
                        result.Failed);

                    if (result.Errors.Any())
                    {
                        // At most five errors are logged per cycle, however many the batch
                        // reports.
                        foreach (var error in result.Errors.Take(5))
                        {
                            _logger.LogWarning("Błąd wysyłki: {Error}", error);
                        }
                    }
                }

                // Refresh configuration every N cycles
                _cycleCount++;
                if (_cycleCount >= CONFIG_REFRESH_CYCLES)
                {
                    // Runs inside the try, after the batch. A new send interval therefore applies
                    // to the delay that immediately follows.
                    await RefreshConfigurationAsync();
                    _cycleCount = 0;
                }
            }
            catch (Exception ex)
            {
                // Catches processing errors so one bad cycle does not end the loop. The next
                // attempt still waits the full send interval.
                _logger.LogError(ex, "Błąd w pętli wysyłania faktur");
            }

            // Sits outside the try, so cancellation throws here and leaves the loop without being
            // logged as an error.
            await Task.Delay(TimeSpan.FromSeconds(_sendIntervalSeconds), stoppingToken);
        }
    }

    /// <summary>
    /// Pętla sprawdzania statusów wysłanych faktur
    /// </summary>
    private async Task CheckInvoicesPeriodicallyAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                _logger.LogDebug("Sprawdzanie statusów wysłanych faktur...");

                using var scope = _serviceProvider.CreateScope();
                var processorService = scope.ServiceProvider.GetRequiredService<IInvoiceProcessorService>();

                // Uses the same _batchSize as sending. Accepted and rejected counts arrive in the
                // generic result fields.
                var result = await processorService.CheckPendingInvoicesAsync(_batchSize);

                if (result.TotalProcessed > 0)
                {
                    _logger.LogInformation(
                        "Sprawdzono {Total} faktur. Zaakceptowane: {Accepted}, Odrzucone: {Rejected}",
                        result.TotalProcessed,
                        result.SuccessfullySent, // Tu mamy zaakceptowane (UPO przyjęte)
                        result.Failed); // Tu mamy odrzucone

                    if (result.Errors.Any())
                    {
                        foreach (var error in result.Errors.Take(5))
                        {
                            _logger.LogWarning("Błąd sprawdzania: {Error}", error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Błąd w pętli sprawdzania statusów faktur");
            }

            // Reads _checkIntervalSeconds on every pass, so it follows changes made by the send
            // loop's refresh.
            await Task.Delay(TimeSpan.FromSeconds(_checkIntervalSeconds), stoppingToken);
        }
    }

    /// <summary>
    /// Pętla pobierania UPO dla zaakceptowanych faktur
    /// </summary>
    private async Task DownloadUpoPeriodicallyAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                _logger.LogDebug("Pobieranie UPO dla zaakceptowanych faktur...");

                using var scope = _serviceProvider.CreateScope();
                var processorService = scope.ServiceProvider.GetRequiredService<IInvoiceProcessorService>();

                // Run on the slowest default interval, 300 s, against invoices the status check
                // has already moved forward.
                var result = await processorService.DownloadPendingUpoAsync(_batchSize);

                if (result.TotalProcessed > 0)
                {
                    _logger.LogInformation(
                        "Pobrano UPO dla {Total} faktur. Sukces: {Success}, Błędów: {Failed}",
                        result.TotalProcessed,
                        result.SuccessfullySent,
                        result.Failed);

                    if (result.Errors.Any())
                    {
                        foreach (var error in result.Errors.Take(5))
                        {
                            _logger.LogWarning("Błąd pobierania UPO: {Error}", error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Błąd w pętli pobierania UPO");
            }

            // The refreshed UPO interval takes effect only once the current, possibly long, delay
            // has finished.
            await Task.Delay(TimeSpan.FromSeconds(_upoDownloadIntervalSeconds), stoppingToken);
        }
    }

    public override Task StopAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Invoice Sender Background Service zatrzymywany");
        // The base implementation cancels stoppingToken, which ends all three loops through their
        // Task.Delay calls.
        return base.StopAsync(cancellationToken);
    }
}
