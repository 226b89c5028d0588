/*
 * Runs a hosted worker that waits 10 seconds after start, reads the send interval once, then runs
 * two independent loops until the host stops. One loop drains the email queue in batches and the
 * other purges old archive entries. Each pass opens its own DI scope, so scoped queue, sender and
 * configuration services are resolved fresh every time. The two loops share only the stopping
 * token and the settings fixed in the constructor. Only the send loop re-reads its interval from
 * the database, on every tenth pass.
 */
using ElraRix.WorkerLib.Email.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib.Email.BackgroundServices
{
    /// <summary>
    /// Background Service do wysyłki maili w tle
    /// </summary>
    public class EmailSenderBackgroundService : BackgroundService
    {
        private readonly ILogger<EmailSenderBackgroundService> _logger;
        private readonly IServiceProvider _serviceProvider;
        private readonly TimeSpan _cleanupInterval;
        private readonly int _batchSize;
        private readonly int _archiveRetentionDays;
        /// <summary>
        /// The only mutable setting. RefreshConfigurationAsync writes it before the loops start and
        /// afterwards only from the send loop, so there is a single writer; the send loop reads it
        /// for each wait.
        /// </summary>
        private int _sendIntervalSeconds;
        /// <summary>
        /// Counts send passes that reach the end of their try block, and is reset to 0 when it
        /// reaches CONFIG_REFRESH_CYCLES.
        /// </summary>
        private int _cycleCount;
        private const int CONFIG_REFRESH_CYCLES = 10;

        /// <summary>
        /// Every default is hard-coded here: a 60 s send interval, 24 h cleanup gap, 50-email
        /// batches and 31-day archive retention. Only the send interval can change later.
        /// </summary>
        public EmailSenderBackgroundService(
            ILogger<EmailSenderBackgroundService> logger,
            IServiceProvider serviceProvider)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
            _sendIntervalSeconds = 60;
            _cleanupInterval = TimeSpan.FromHours(24);
            _batchSize = 50;
            _archiveRetentionDays = 31;
        }

        /// <summary>
        /// Awaiting both loops keeps ExecuteAsync pending until each loop sees the stopping token
        /// and exits.
        /// </summary>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            _logger.LogInformation("Email Sender Background Service uruchomiony");

            // Opóźnienie startowe
            await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken);

            // Reading the configuration before the loops start means even the first wait between
            // sends uses the database value instead of the 60 s default.
            await RefreshConfigurationAsync();
            _logger.LogInformation("Email Sender interval: {Interval}s", _sendIntervalSeconds);

            // Uruchom pętle
            var sendTask = SendEmailsPeriodicallyAsync(stoppingToken);
            var cleanupTask = CleanupArchivePeriodicallyAsync(stoppingToken);

            await Task.WhenAll(sendTask, cleanupTask);
        }

        /// <summary>
        /// Odświeża konfigurację z bazy danych
        /// </summary>
        private async Task RefreshConfigurationAsync()
        {
            // Any failure, including a null configuration service, leaves the current interval in
            // place, so a broken configuration source never stops sending.
            try
            {
                using var scope = _serviceProvider.CreateScope();
                var configService = scope.ServiceProvider.GetService<ElraRix.WorkerLib.Services.IBackgroundServiceConfigurationService>();
                if (configService != null)
                {
                    var config = await configService.GetConfigurationAsync();
                    // The database value passes through ClampInterval before it is compared, so
                    // only the clamped result can replace the current interval.
                    var newInterval = ElraRix.Data.BackgroundServiceConfiguration.ClampInterval(config.EmailSendIntervalSeconds);

                    if (newInterval != _sendIntervalSeconds)
                    {
                        _logger.LogInformation("Email Sender interval changed: {OldInterval}s -> {NewInterval}s",
                            _sendIntervalSeconds, newInterval);
                        _sendIntervalSeconds = newInterval;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to refresh Email Sender configuration from database, using current settings");
            }
        }

        private async Task SendEmailsPeriodicallyAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    _logger.LogDebug("Sprawdzanie kolejki email...");

                    // With using var, the scope and the services resolved from it are disposed at
                    // the end of each pass's try block.
                    using var scope = _serviceProvider.CreateScope();
                    var queueService = scope.ServiceProvider.GetRequiredService<IEmailQueueService>();
                    var senderService = scope.ServiceProvider.GetRequiredService<IEmailSenderService>();

                    // Pobierz maile do wysłania
                    var pendingEmails = await queueService.GetPendingEmailsAsync(_batchSize);

                    if (pendingEmails.Any())
                    {
                        _logger.LogInformation("Znaleziono {Count} maili do wysłania", pendingEmails.Count);

                        int successCount = 0;
                        int failedCount = 0;

                        foreach (var email in pendingEmails)
                        {
                            // Checking the token between emails lets a stop end a batch part-way,
                            // for example after 20 of 50 emails.
                            if (stoppingToken.IsCancellationRequested)
                                break;

                            try
                            {
                                // Oznacz jako w trakcie wysyłki
                                await queueService.MarkAsSendingAsync(email.Id);

                                // Wyślij email
                                var result = await senderService.SendEmailAsync(email);

                                if (result.Success)
                                {
                                    await queueService.MarkAsSentAsync(email.Id);
                                    successCount++;
                                }
                                else
                                {
                                    await queueService.MarkAsFailedAsync(
                                        email.Id,
                                        result.ErrorMessage ?? "Unknown error",
                                        result.CanRetry);
                                    failedCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError(ex, "Błąd podczas przetwarzania email (ID: {EmailId})", email.Id);
                                // If this call also throws, the exception reaches the outer catch.
                                // The batch then ends, and the summary log and the cycle counter
                                // are skipped for this pass.
                                await queueService.MarkAsFailedAsync(email.Id, ex.Message, true);
                                failedCount++;
                            }

                            // Krótkie opóźnienie między mailami
                            await Task.Delay(TimeSpan.FromSeconds(1), stoppingToken);
                        }

                        _logger.LogInformation(
                            "Przetworzono {Total} maili. Wysłano: {Success}, Nieudanych: {Failed}",
                            pendingEmails.Count, successCount, failedCount);
                    }

                    // Odśwież config co 10 cykli
                    _cycleCount++;
                    // The counter also grows on passes where the queue was empty. With a 60 s
                    // interval this means a refresh about every 10 minutes, plus the time spent
                    // sending.
                    if (_cycleCount >= CONFIG_REFRESH_CYCLES)
                    {
                        await RefreshConfigurationAsync();
                        _cycleCount = 0;
                    }
                }
                catch (Exception ex)
                {
                    // This also catches the cancellation raised by the one-second pause between
                    // emails. The delay below then sees the cancelled token and ends the loop.
                    _logger.LogError(ex, "Błąd podczas wysyłki maili");
                }

                try
                {
                    // The interval is read fresh on each wait, so a refreshed value takes effect
                    // from the next pause.
                    await Task.Delay(TimeSpan.FromSeconds(_sendIntervalSeconds), stoppingToken);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }

            _logger.LogInformation("Email Sender Background Service - wysyłka zatrzymana");
        }

        /// <summary>
        /// Each cycle waits 1 h, cleans up, then waits _cleanupInterval. The first cleanup
        /// therefore runs about an hour after the loops start, and later ones about every 25 h plus
        /// cleanup time.
        /// </summary>
        private async Task CleanupArchivePeriodicallyAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    // Czekaj 1 godzinę przed czyszczeniem
                    await Task.Delay(TimeSpan.FromHours(1), stoppingToken);

                    _logger.LogInformation("Uruchamianie czyszczenia archiwum email...");

                    using var scope = _serviceProvider.CreateScope();
                    var queueService = scope.ServiceProvider.GetRequiredService<IEmailQueueService>();

                    await queueService.CleanupOldArchiveAsync(_archiveRetentionDays);

                    _logger.LogInformation("Czyszczenie archiwum email zakończone");
                }
                catch (TaskCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Błąd podczas czyszczenia archiwum email");
                }

                try
                {
                    await Task.Delay(_cleanupInterval, stoppingToken);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }

            _logger.LogInformation("Email Sender Background Service - czyszczenie archiwum zatrzymane");
        }

        /// <summary>
        /// base.StopAsync signals the stopping token and waits for ExecuteAsync or for
        /// cancellationToken. The second log line can therefore appear before the loops have fully
        /// finished if the host's shutdown timeout expires first.
        /// </summary>
        public override async Task StopAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Email Sender Background Service zatrzymywany...");
            await base.StopAsync(cancellationToken);
            _logger.LogInformation("Email Sender Background Service zatrzymany");
        }
    }
}
