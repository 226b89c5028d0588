/*
 * Stores and switches KSeF configuration records. Saving a new record, or activating another,
 * first clears IsActive on every active row, and the active row cannot be deleted. Each public
 * method creates and disposes its own context from the factory, so returned entities are not
 * tracked by any live context. Timestamps use local time.
 */
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib;

/// <summary>
/// Serwis konfiguracji KSeF
/// </summary>
public class KsefConfigurationService : IKsefConfigurationService
{
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;

    public KsefConfigurationService(IDbContextFactory<KsefDbContext> contextFactory)
    {
        _contextFactory = contextFactory;
    }

    /// <summary>
    /// Pobiera aktywną konfigurację
    /// </summary>
    public async Task<KsefConfiguration?> GetActiveConfigurationAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // With no active row this returns null; with several, it returns whichever one
        // FirstOrDefault picks, since no order is applied.
        return await context.KsefConfigurations
            .Where(c => c.IsActive)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Pobiera wszystkie konfiguracje
    /// </summary>
    public async Task<List<KsefConfiguration>> GetAllConfigurationsAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // Active records come first, then the rest by UpdatedAt from newest.
        return await context.KsefConfigurations
            .OrderByDescending(c => c.IsActive)
            .ThenByDescending(c => c.UpdatedAt)
            .ToListAsync();
    }

    /// <summary>
    /// Zapisuje nową konfigurację lub aktualizuje istniejącą
    /// </summary>
    public async Task<KsefConfiguration> SaveConfigurationAsync(KsefConfiguration configuration)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();

        var now = DateTime.Now;

        // An Id of 0 marks an unsaved record; any other Id must already exist or the call throws.
        if (configuration.Id == 0)
        {
            // Nowa konfiguracja
            configuration.CreatedAt = now;
            configuration.UpdatedAt = now;
            // A new record is always activated, regardless of the IsActive value passed in.
            configuration.IsActive = true;

            // Dezaktywuj wszystkie poprzednie konfiguracje
            await DeactivateAllConfigurationsAsync(context);

            // Added only after deactivation, because DeactivateAllConfigurationsAsync saves
            // changes itself and would otherwise insert the record early.
            context.KsefConfigurations.Add(configuration);
        }
        else
        {
            // Aktualizacja istniejącej konfiguracji
            var existing = await context.KsefConfigurations.FindAsync(configuration.Id);
            if (existing == null)
            {
                throw new InvalidOperationException($"Konfiguracja o ID {configuration.Id} nie istnieje.");
            }

            // Aktualizuj pola
            existing.Environment = configuration.Environment;
            // Only Environment, ContextType, Nip, InternalId and UpdatedAt are copied; other
            // properties of the passed object are ignored.
            existing.ContextType = configuration.ContextType;
            existing.Nip = configuration.Nip;
            existing.InternalId = configuration.InternalId;
            existing.UpdatedAt = now;

            // Jeśli żądano aktywacji tej konfiguracji
            if (configuration.IsActive && !existing.IsActive)
            {
                // The save inside this call also writes the field changes already made to
                // existing, before the final save.
                await DeactivateAllConfigurationsAsync(context);
                existing.IsActive = true;
            }

            // Saving can only turn IsActive on, since a passed false on an active record is
            // ignored; the tracked entity is returned, not the caller's object.
            configuration = existing;
        }

        await context.SaveChangesAsync();
        return configuration;
    }

    /// <summary>
    /// Ustawia konfigurację jako aktywną
    /// </summary>
    public async Task SetActiveConfigurationAsync(int configurationId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();

        // If this record is already active, the deactivation below finds the same tracked
        // instance, so its own save writes it inactive and the final save restores it as active.
        var configuration = await context.KsefConfigurations.FindAsync(configurationId);
        if (configuration == null)
        {
            throw new InvalidOperationException($"Konfiguracja o ID {configurationId} nie istnieje.");
        }

        // Dezaktywuj wszystkie inne
        await DeactivateAllConfigurationsAsync(context);

        // Aktywuj wybraną
        configuration.IsActive = true;
        configuration.UpdatedAt = DateTime.Now;

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Usuwa konfigurację
    /// </summary>
    public async Task DeleteConfigurationAsync(int configurationId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();

        var configuration = await context.KsefConfigurations.FindAsync(configurationId);
        if (configuration == null)
        {
            throw new InvalidOperationException($"Konfiguracja o ID {configurationId} nie istnieje.");
        }

        // The active record can be removed only after another is activated.
        if (configuration.IsActive)
        {
            throw new InvalidOperationException("Nie można usunąć aktywnej konfiguracji.");
        }

        context.KsefConfigurations.Remove(configuration);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Dezaktywuje wszystkie konfiguracje
    /// </summary>
    private async Task DeactivateAllConfigurationsAsync(KsefDbContext context)
    {
        var activeConfigs = await context.KsefConfigurations
            .Where(c => c.IsActive)
            .ToListAsync();

        foreach (var config in activeConfigs)
        {
            config.IsActive = false;
        }

        // The deactivation is committed here by its own SaveChangesAsync, separate from the
        // caller's final save.
        if (activeConfigs.Any())
        {
            await context.SaveChangesAsync();
        }
    }
}
