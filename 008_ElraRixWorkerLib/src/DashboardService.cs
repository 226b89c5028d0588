/*
 * Reads invoice, processing-error and email rows through short-lived contexts from the injected
 * factory and folds them into one statistics object. Each section method opens its own context and
 * loads only the columns of its widest date window in a single query. It then counts the narrower
 * windows from that list in memory, so extra periods cost no extra database round trip. Counts
 * that ignore dates (pending, sending, failed, unacknowledged) are separate COUNT queries, and
 * GetStatisticsAsync awaits the three sections one after another.
 */
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib;

/// <summary>
/// Statystyki pulpitu: faktury (KsefSales, data utworzenia w UTC), błędy przetwarzania
/// (czas lokalny) i emaile (kolejka oraz archiwum, czas lokalny). Okresy liczone są od północy
/// czasu lokalnego: dzisiaj, wczoraj, ostatnie 7 i 30 dni (łącznie z dzisiaj).
/// </summary>
public class DashboardService : IDashboardService
{
    /// <summary>
    /// A factory rather than one context, so every method creates and disposes its own context and
    /// no two calls share change tracking.
    /// </summary>
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;

    public DashboardService(IDbContextFactory<KsefDbContext> contextFactory)
    {
        _contextFactory = contextFactory;
    }

    /// <summary>
    /// Pobiera wszystkie statystyki
    /// </summary>
    public async Task<DashboardStatistics> GetStatisticsAsync()
    {
        // The sections run one after another, each with its own context; GeneratedAt is evaluated
        // last, in local time, after all three have finished.
        return new DashboardStatistics
        {
            Invoices = await GetInvoiceStatisticsAsync(),
            Errors = await GetErrorStatisticsAsync(),
            Emails = await GetEmailStatisticsAsync(),
            GeneratedAt = DateTime.Now
        };
    }

    /// <summary>
    /// Statystyki faktur: łącznie utworzone w okresie, w tym wysłane (Sent), przyjęte (Accepted)
    /// i błędne (Rejected, Error); oczekujące (New) i w trakcie wysyłki (Sending) bez względu na datę
    /// </summary>
    public async Task<InvoiceStatistics> GetInvoiceStatisticsAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var today = DateTime.Today;
        // Local midnight 29 days ago, converted to UTC because CreateTime is compared in UTC;
        // together with today this covers 30 local days, the widest period counted below.
        var from30 = today.AddDays(-29).ToUniversalTime();

        // Only the two columns the counts need are fetched, once, and every period is then
        // filtered from this list in memory.
        var rows = await context.KsefSales
            .Where(s => s.CreateTime >= from30)
            .Select(s => new { s.CreateTime, s.ProcessingStatus })
            .ToListAsync();

        var stats = new InvoiceStatistics();
        (stats.TodayTotal, stats.TodaySent, stats.TodayAccepted, stats.TodayErrors) = Count(today, today.AddDays(1));
        (stats.YesterdayTotal, stats.YesterdaySent, stats.YesterdayAccepted, stats.YesterdayErrors) = Count(today.AddDays(-1), today);
        (stats.Last7DaysTotal, stats.Last7DaysSent, stats.Last7DaysAccepted, stats.Last7DaysErrors) = Count(today.AddDays(-6), today.AddDays(1));
        (stats.Last30DaysTotal, stats.Last30DaysSent, stats.Last30DaysAccepted, stats.Last30DaysErrors) = Count(today.AddDays(-29), today.AddDays(1));

        // Pending and sending are counted over the whole table, not limited to the 30-day window.
        stats.PendingCount = await context.KsefSales.CountAsync(s => s.ProcessingStatus == InvoiceProcessingStatus.New);
        stats.SendingCount = await context.KsefSales.CountAsync(s => s.ProcessingStatus == InvoiceProcessingStatus.Sending);
        return stats;

        (int total, int sent, int accepted, int errors) Count(DateTime fromLocal, DateTime toLocal)
        {
            // Each local bound is converted to UTC on its own, so a window that crosses a
            // daylight-saving change still starts and ends at local midnight; yesterday, for
            // example, is [today-1 00:00, today 00:00) local, with the end excluded.
            var from = fromLocal.ToUniversalTime();
            var to = toLocal.ToUniversalTime();
            var period = rows.Where(r => r.CreateTime >= from && r.CreateTime < to).ToList();
            // The total counts every status in the window, while Rejected and Error are merged
            // into one error count; New or Sending rows appear only in the total.
            return (period.Count,
                period.Count(r => r.ProcessingStatus == InvoiceProcessingStatus.Sent),
                period.Count(r => r.ProcessingStatus == InvoiceProcessingStatus.Accepted),
                period.Count(r => r.ProcessingStatus == InvoiceProcessingStatus.Rejected || r.ProcessingStatus == InvoiceProcessingStatus.Error));
        }
    }

    /// <summary>
    /// Statystyki błędów przetwarzania: liczba i nieodczytane w okresach oraz wszystkie nieodczytane
    /// </summary>
    public async Task<ErrorStatistics> GetErrorStatisticsAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var today = DateTime.Today;

        // ErrorTime is compared without conversion, as local time, unlike invoice creation times.
        var from30 = today.AddDays(-29);
        var rows = await context.KsefInvoiceProcessingErrors
            .Where(e => e.ErrorTime >= from30)
            .Select(e => new { e.ErrorTime, e.IsAcknowledged })
            .ToListAsync();

        var stats = new ErrorStatistics();
        (stats.TodayCount, stats.TodayUnacknowledged) = Count(today, today.AddDays(1));
        (stats.YesterdayCount, stats.YesterdayUnacknowledged) = Count(today.AddDays(-1), today);
        (stats.Last7DaysCount, stats.Last7DaysUnacknowledged) = Count(today.AddDays(-6), today.AddDays(1));
        (stats.Last30DaysCount, stats.Last30DaysUnacknowledged) = Count(today.AddDays(-29), today.AddDays(1));
        // Counted over the whole table, so this can be larger than the 30-day unacknowledged
        // figure.
        stats.TotalUnacknowledged = await context.KsefInvoiceProcessingErrors.CountAsync(e => !e.IsAcknowledged);
        return stats;

        (int count, int unacknowledged) Count(DateTime from, DateTime to)
        {
            // Half-open range [from, to): an error logged exactly at midnight belongs to the day
            // that starts then.
            var period = rows.Where(r => r.ErrorTime >= from && r.ErrorTime < to).ToList();
            return (period.Count, period.Count(r => !r.IsAcknowledged));
        }
    }

    /// <summary>
    /// Statystyki emaili: kolejka według statusu; wysłane i ostatecznie nieudane z archiwum
    /// </summary>
    public async Task<EmailStatistics> GetEmailStatisticsAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var today = DateTime.Today;
        // Seven local days including today; archived emails older than this are never loaded.
        var from7 = today.AddDays(-6);

        // Queue counts are current states with no date filter.
        var stats = new EmailStatistics
        {
            PendingCount = await context.EmailQueue.CountAsync(e => e.Status == EmailQueueStatus.Pending),
            SendingCount = await context.EmailQueue.CountAsync(e => e.Status == EmailQueueStatus.Sending),
            FailedCount = await context.EmailQueue.CountAsync(e => e.Status == EmailQueueStatus.Failed)
        };

        var archived = await context.EmailArchive
            .Where(e => e.ArchivedAt >= from7)
            .Select(e => new { e.ArchivedAt, e.FinalStatus })
            .ToListAsync();

        // Today needs only the lower bound at midnight, and the 7-day counts take every loaded row
        // because the query already started at from7; statuses other than Sent and FinallyFailed
        // are loaded but counted in neither.
        stats.TodaySent = archived.Count(e => e.ArchivedAt >= today && e.FinalStatus == EmailQueueStatus.Sent);
        stats.TodayFailed = archived.Count(e => e.ArchivedAt >= today && e.FinalStatus == EmailQueueStatus.FinallyFailed);
        stats.Last7DaysSent = archived.Count(e => e.FinalStatus == EmailQueueStatus.Sent);
        stats.Last7DaysFailed = archived.Count(e => e.FinalStatus == EmailQueueStatus.FinallyFailed);
        return stats;
    }
}
