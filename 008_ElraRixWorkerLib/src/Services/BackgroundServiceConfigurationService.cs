/*
 * Reads and writes the single row of background-service interval settings, which is always
 * addressed by Id 1. A read is untracked and falls back to a new entity with its property defaults
 * when the row is absent, so callers always get a value. A save loads or creates that row and
 * passes each of the five intervals through ClampInterval before writing. Each call creates and
 * disposes its own context.
 */
using System.Threading;
using System.Threading.Tasks;
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib.Services;

/// <summary>
/// Konfiguracja interwałów usług w tle: jeden wiersz BACKGROUND_SERVICE_CONFIG (ID = 1)
/// </summary>
public class BackgroundServiceConfigurationService : IBackgroundServiceConfigurationService
{
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;

    public BackgroundServiceConfigurationService(IDbContextFactory<KsefDbContext> contextFactory)
    {
        _contextFactory = contextFactory;
    }

    /// <summary>
    /// Zwraca zapisany wiersz lub wartości domyślne, gdy nic nie zapisano
    /// </summary>
    public async Task<BackgroundServiceConfiguration> GetConfigurationAsync(CancellationToken cancellationToken = default)
    {
        await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        var stored = await context.Set<BackgroundServiceConfiguration>()
            .AsNoTracking()
            .FirstOrDefaultAsync(c => c.Id == 1, cancellationToken);
        // Nothing is written on read; the row only appears after the first SaveConfigurationAsync.
        return stored ?? GetDefaultConfiguration();
    }

    /// <summary>
    /// Zapisuje wiersz konfiguracji; każdy interwał jest sprowadzany do dozwolonego zakresu
    /// </summary>
    public async Task SaveConfigurationAsync(BackgroundServiceConfiguration configuration, CancellationToken cancellationToken = default)
    {
        await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        var set = context.Set<BackgroundServiceConfiguration>();

        // This query is tracked, unlike the read, so changes to row are saved. The Id and
        // ModifiedAt of the incoming configuration are ignored.
        var row = await set.FirstOrDefaultAsync(c => c.Id == 1, cancellationToken);
        if (row == null)
        {
            // The first save inserts the row with the fixed Id 1 instead of a generated key.
            row = new BackgroundServiceConfiguration { Id = 1 };
            set.Add(row);
        }

        row.ScannerIntervalSeconds = BackgroundServiceConfiguration.ClampInterval(configuration.ScannerIntervalSeconds);
        row.SenderSendIntervalSeconds = BackgroundServiceConfiguration.ClampInterval(configuration.SenderSendIntervalSeconds);
        row.SenderCheckIntervalSeconds = BackgroundServiceConfiguration.ClampInterval(configuration.SenderCheckIntervalSeconds);
        row.SenderUpoIntervalSeconds = BackgroundServiceConfiguration.ClampInterval(configuration.SenderUpoIntervalSeconds);
        row.EmailSendIntervalSeconds = BackgroundServiceConfiguration.ClampInterval(configuration.EmailSendIntervalSeconds);
        // ModifiedAt uses local time (DateTime.Now), unlike the UTC timestamps in
        // SellerConfigurationService.
        row.ModifiedAt = DateTime.Now;

        await context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Wartości domyślne (z definicji encji)
    /// </summary>
    public BackgroundServiceConfiguration GetDefaultConfiguration()
    {
        // Each call returns a new unsaved instance, so callers may change it without affecting
        // later calls.
        return new BackgroundServiceConfiguration();
    }
}
