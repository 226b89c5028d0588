/*
 * Keeps a database-backed outgoing email queue. Callers enqueue requests tied to an SMTP
 * configuration. A sender polls for due rows, marks each as sending, then reports success or
 * failure. Every method opens and disposes its own context from the factory, so the only state
 * shared between calls is in the EmailQueue and EmailArchive tables. Failed rows are rescheduled
 * with growing delays until retries run out or the error is non-retryable. Both success and final
 * failure copy the row into the archive and delete it from the queue, and a separate cleanup pass
 * prunes old archive rows.
 */
using ElraRix.Data;
using ElraRix.WorkerLib.Email.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace ElraRix.WorkerLib.Email.Services
{
    /// <summary>
    /// Serwis zarządzania kolejką emaili
    /// </summary>
    public class EmailQueueService : IEmailQueueService
    {
        /// <summary>
        /// A factory rather than one injected context, so each operation gets a fresh context and
        /// no tracked entities carry over between calls.
        /// </summary>
        private readonly IDbContextFactory<KsefDbContext> _contextFactory;
        private readonly IEmailConfigurationService _configService;
        private readonly ILogger<EmailQueueService> _logger;

        public EmailQueueService(
            IDbContextFactory<KsefDbContext> contextFactory,
            IEmailConfigurationService configService,
            ILogger<EmailQueueService> logger)
        {
            _contextFactory = contextFactory;
            _configService = configService;
            _logger = logger;
        }

        /// <summary>
        /// Dodaje email do kolejki wysyłki
        /// </summary>
        public async Task<int> EnqueueEmailAsync(EmailRequest request)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            // Pobierz konfigurację SMTP
            EmailConfiguration? config = null;
            // An explicit ConfigurationId takes precedence. The active configuration is used only
            // when no id is given, and there is no fallback to it when the explicit lookup yields
            // null.
            if (request.ConfigurationId.HasValue)
            {
                config = await _configService.GetConfigurationByIdAsync(request.ConfigurationId.Value);
            }
            else
            {
                config = await _configService.GetActiveConfigurationAsync();
            }

            // This check runs before any database write, so a request with no usable configuration
            // leaves no queue row behind.
            if (config == null)
            {
                throw new InvalidOperationException("Brak dostępnej konfiguracji email");
            }

            // Serializuj załączniki do JSON
            string? attachmentsJson = null;
            // A null list and an empty list both leave AttachmentsJson null, so an empty JSON
            // array is never stored.
            if (request.Attachments?.Any() == true)
            {
                attachmentsJson = JsonSerializer.Serialize(request.Attachments);
            }

            // Sender fields fall back to the configuration defaults only when null; an empty
            // string is kept as given. A null ScheduledAt makes the row due at once.
            var email = new EmailQueue
            {
                FromEmail = request.FromEmail ?? config.DefaultFromEmail,
                FromName = request.FromName ?? config.DefaultFromName,
                ToEmail = request.ToEmail,
                CcEmail = request.CcEmail,
                BccEmail = request.BccEmail,
                Subject = request.Subject,
                BodyText = request.BodyText,
                BodyHtml = request.BodyHtml,
                AttachmentsJson = attachmentsJson,
                Priority = request.Priority,
                ConfigurationId = config.Id,
                MaxRetries = request.MaxRetries,
                Status = EmailQueueStatus.Pending,
                CreatedAt = DateTime.Now,
                ScheduledAt = request.ScheduledAt,
                RetryCount = 0
            };

            context.EmailQueue.Add(email);
            await context.SaveChangesAsync();

            _logger.LogInformation("Dodano email do kolejki (ID: {EmailId}): {Subject}", email.Id, email.Subject);

            // Id is read after SaveChangesAsync, which is when EF fills in a store-generated key.
            return email.Id;
        }

        /// <summary>
        /// Pobiera emaile oczekujące na wysyłkę
        /// </summary>
        public async Task<List<EmailQueue>> GetPendingEmailsAsync(int maxCount = 50)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            // Captured once, so every comparison in the query uses the same instant. It is local
            // time, matching the other timestamps this class writes with DateTime.Now.
            var now = DateTime.Now;

            // A row is due when it is Pending or Failed, its schedule and backoff times have
            // passed, and it still has retries left. Rows in Sending are excluded, so a claimed
            // row is not returned again while in that state. Highest priority comes first, and
            // ties go oldest first.
            return await context.EmailQueue
                .Include(e => e.Configuration)
                .Where(e => (e.Status == EmailQueueStatus.Pending || e.Status == EmailQueueStatus.Failed) &&
                            (e.ScheduledAt == null || e.ScheduledAt <= now) &&
                            (e.NextRetryAt == null || e.NextRetryAt <= now) &&
                            e.RetryCount < e.MaxRetries)
                .OrderByDescending(e => e.Priority)
                .ThenBy(e => e.CreatedAt)
                .Take(maxCount)
                .ToListAsync();
        }

        /// <summary>
        /// Oznacza email jako "Wysyłany"
        /// </summary>
        public async Task MarkAsSendingAsync(int emailId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            // An unknown id is ignored silently, with no error and no write.
            var email = await context.EmailQueue.FindAsync(emailId);
            if (email != null)
            {
                email.Status = EmailQueueStatus.Sending;
                email.LastAttemptAt = DateTime.Now;
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Oznacza email jako "Wysłany pomyślnie"
        /// </summary>
        public async Task MarkAsSentAsync(int emailId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            var email = await context.EmailQueue
                .Include(e => e.Configuration)
                .FirstOrDefaultAsync(e => e.Id == emailId);
            
            if (email != null)
            {
                // SentAt is set and LastError cleared before saving, so the archive row gets the
                // send time and a null error message.
                email.Status = EmailQueueStatus.Sent;
                email.SentAt = DateTime.Now;
                email.LastError = null;
                await context.SaveChangesAsync();

                _logger.LogInformation("Email wysłany pomyślnie (ID: {EmailId}): {Subject}", emailId, email.Subject);

                // Archiwizuj od razu po wysyłce
                await ArchiveEmailAsync(email);
            }
        }

        /// <summary>
        /// Oznacza email jako "Błąd wysyłki"
        /// </summary>
        public async Task MarkAsFailedAsync(int emailId, string errorMessage, bool canRetry)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            var email = await context.EmailQueue.FindAsync(emailId);
            if (email != null)
            {
                // Incremented before the limit check, so the count includes the attempt that just
                // failed.
                email.RetryCount++;
                // Only the stored copy is cut to 2000 characters; the log messages below still
                // carry the full text.
                email.LastError = errorMessage.Length > 2000 
                    ? errorMessage.Substring(0, 2000) 
                    : errorMessage;
                email.LastAttemptAt = DateTime.Now;

                // Example with MaxRetries 3: after the third failure RetryCount is 3, and 3 >= 3
                // makes it final. When canRetry is false the row ends at once, whatever the count.
                if (!canRetry || email.RetryCount >= email.MaxRetries)
                {
                    // Ostateczne niepowodzenie
                    email.Status = EmailQueueStatus.FinallyFailed;
                    email.NextRetryAt = null;

                    _logger.LogWarning("Email ostatecznie nieudany po {RetryCount} próbach (ID: {EmailId}): {Subject}. Błąd: {Error}", 
                        email.RetryCount, emailId, email.Subject, errorMessage);

                    // Saved before archiving, so the archive copies FinallyFailed as FinalStatus
                    // along with the truncated error.
                    await context.SaveChangesAsync();

                    // Archiwizuj od razu (nie będzie więcej prób)
                    var updatedEmail = await context.EmailQueue
                        .Include(e => e.Configuration)
                        .FirstOrDefaultAsync(e => e.Id == emailId);
                    if (updatedEmail != null)
                    {
                        await ArchiveEmailAsync(updatedEmail);
                    }
                }
                else
                {
                    // Zaplanuj kolejną próbę z backoff
                    // Backoff: 5min, 10min, 20min, 40min, ... (max 12h)
                    var delayMinutes = Math.Min(5 * Math.Pow(2, email.RetryCount - 1), 720);
                    // Example: RetryCount 9 gives 5 × 2^8 = 1280 minutes, which the cap lowers to
                    // 720.
                    email.NextRetryAt = DateTime.Now.AddMinutes(delayMinutes);
                    // Failed, not Pending, but GetPendingEmailsAsync picks up both, so the row
                    // becomes eligible again once NextRetryAt has passed.
                    email.Status = EmailQueueStatus.Failed;

                    _logger.LogWarning("Email nieudany, próba {RetryCount}/{MaxRetries} (ID: {EmailId}): {Subject}. Następna próba za {Delay} minut. Błąd: {Error}", 
                        email.RetryCount, email.MaxRetries, emailId, email.Subject, delayMinutes, errorMessage);
                }

                // On the final-failure path everything was already saved above, so this call has
                // nothing left to write. On the retry path it stores the count, error and backoff
                // time.
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Pobiera informacje o konkretnym emailu
        /// </summary>
        public async Task<EmailQueue?> GetEmailByIdAsync(int emailId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            return await context.EmailQueue
                .Include(e => e.Configuration)
                .FirstOrDefaultAsync(e => e.Id == emailId);
        }

        /// <summary>
        /// Pobiera emaile według statusu
        /// </summary>
        public async Task<List<EmailQueue>> GetEmailsByStatusAsync(EmailQueueStatus status, int maxCount = 100)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            // Newest first, capped at maxCount. Unlike the pending query, this ignores schedule
            // and retry limits.
            return await context.EmailQueue
                .Include(e => e.Configuration)
                .Where(e => e.Status == status)
                .OrderByDescending(e => e.CreatedAt)
                .Take(maxCount)
                .ToListAsync();
        }

        /// <summary>
        /// Archiwizuje zakończony email (sukces lub ostateczna porażka)
        /// </summary>
        public async Task ArchiveEmailAsync(EmailQueue email)
        {
            // The passed entity belongs to the caller's context and is only read here; it is never
            // attached to this one.
            await using var context = await _contextFactory.CreateDbContextAsync();

            // FinalStatus is whatever status the entity holds now, which is Sent or FinallyFailed
            // when called from the two marking methods above.
            var archive = new EmailArchive
            {
                FromEmail = email.FromEmail,
                FromName = email.FromName,
                ToEmail = email.ToEmail,
                CcEmail = email.CcEmail,
                BccEmail = email.BccEmail,
                Subject = email.Subject,
                BodyText = email.BodyText,
                BodyHtml = email.BodyHtml,
                AttachmentsJson = email.AttachmentsJson,
                FinalStatus = email.Status,
                RetryCount = email.RetryCount,
                ErrorMessage = email.LastError,
                ConfigurationId = email.ConfigurationId,
                CreatedAt = email.CreatedAt,
                SentAt = email.SentAt,
                ArchivedAt = DateTime.Now
            };

            context.EmailArchive.Add(archive);
            
            // Usuń z kolejki
            var queueEmail = await context.EmailQueue.FindAsync(email.Id);
            if (queueEmail != null)
            {
                context.EmailQueue.Remove(queueEmail);
            }
            
            // The archive insert and the queue delete go through one SaveChangesAsync, which EF
            // runs in a single transaction on relational providers, so both commit together.
            await context.SaveChangesAsync();

            _logger.LogDebug("Email zarchiwizowany (ID: {EmailId}, Status: {Status})", email.Id, email.Status);
        }

        /// <summary>
        /// Pobiera najnowsze wpisy z archiwum
        /// </summary>
        public async Task<List<EmailArchive>> GetArchivedEmailsAsync(int maxCount = 100)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            // Newest archived first, up to maxCount rows.
            return await context.EmailArchive
                .OrderByDescending(e => e.ArchivedAt)
                .Take(maxCount)
                .ToListAsync();
        }

        /// <summary>
        /// Usuwa stare rekordy z archiwum (starsze niż X dni)
        /// </summary>
        public async Task CleanupOldArchiveAsync(int daysToKeep = 31)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            // Example: with the default 31 days, a row archived 32 days ago is removed and one
            // archived 30 days ago is kept.
            var cutoffDate = DateTime.Now.AddDays(-daysToKeep);
            
            // The matching rows are loaded into memory and then deleted through change tracking,
            // one entity each.
            var oldEmails = await context.EmailArchive
                .Where(e => e.ArchivedAt < cutoffDate)
                .ToListAsync();

            // When nothing is old enough, nothing is saved and nothing is logged.
            if (oldEmails.Any())
            {
                context.EmailArchive.RemoveRange(oldEmails);
                await context.SaveChangesAsync();

                _logger.LogInformation("Usunięto {Count} starych emaili z archiwum (starsze niż {DaysToKeep} dni)", 
                    oldEmails.Count, daysToKeep);
            }
        }
    }
}
