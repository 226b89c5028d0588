using ElraRix.Data;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib.Email.Services;

/// <summary>
/// Serwis profili SMTP (tabela EMAIL_CONFIGURATION); aktywny może być co najwyżej jeden profil
/// </summary>
public class EmailConfigurationService : IEmailConfigurationService
{
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;

    public EmailConfigurationService(IDbContextFactory<KsefDbContext> contextFactory)
    {
        _contextFactory = contextFactory;
    }

    /// <summary>
    /// Pobiera wszystkie konfiguracje (aktywna pierwsza)
    /// </summary>
    public async Task<List<EmailConfiguration>> GetAllConfigurationsAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.EmailConfigurations
            .OrderByDescending(c => c.IsActive)
            .ThenBy(c => c.Name)
            .ToListAsync();
    }

    /// <summary>
    /// Pobiera aktywną konfigurację lub null, gdy żadna nie jest aktywna
    /// </summary>
    public async Task<EmailConfiguration?> GetActiveConfigurationAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.EmailConfigurations.FirstOrDefaultAsync(c => c.IsActive);
    }

    /// <summary>
    /// Pobiera konfigurację po ID lub null
    /// </summary>
    public async Task<EmailConfiguration?> GetConfigurationByIdAsync(int id)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.EmailConfigurations.FirstOrDefaultAsync(c => c.Id == id);
    }

    /// <summary>
    /// Zapisuje nową konfigurację (Id = 0) lub aktualizuje istniejącą i zwraca zapisany wiersz.
    /// Zapis konfiguracji oznaczonej jako aktywna dezaktywuje pozostałe.
    /// </summary>
    public async Task<EmailConfiguration> SaveConfigurationAsync(EmailConfiguration configuration)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var now = DateTime.Now;
        EmailConfiguration stored;

        if (configuration.Id == 0)
        {
            configuration.CreatedAt = now;
            configuration.UpdatedAt = now;
            context.EmailConfigurations.Add(configuration);
            stored = configuration;
        }
        else
        {
            stored = await context.EmailConfigurations.FindAsync(configuration.Id)
                ?? throw new InvalidOperationException($"Konfiguracja email o ID {configuration.Id} nie istnieje.");
            var createdAt = stored.CreatedAt;
            context.Entry(stored).CurrentValues.SetValues(configuration);
            stored.CreatedAt = createdAt;
            stored.UpdatedAt = now;
        }

        if (stored.IsActive)
        {
            await DeactivateOthersAsync(context, stored.Id);
        }

        await context.SaveChangesAsync();
        return stored;
    }

    /// <summary>
    /// Ustawia konfigurację jako jedyną aktywną
    /// </summary>
    public async Task SetActiveConfigurationAsync(int configId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var configuration = await context.EmailConfigurations.FindAsync(configId)
            ?? throw new InvalidOperationException($"Konfiguracja email o ID {configId} nie istnieje.");

        await DeactivateOthersAsync(context, configId);
        configuration.IsActive = true;
        configuration.UpdatedAt = DateTime.Now;

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Usuwa konfigurację
    /// </summary>
    public async Task DeleteConfigurationAsync(int configId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var configuration = await context.EmailConfigurations.FindAsync(configId)
            ?? throw new InvalidOperationException($"Konfiguracja email o ID {configId} nie istnieje.");

        context.EmailConfigurations.Remove(configuration);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Dezaktywuje wszystkie aktywne konfiguracje poza wskazaną (zapis w SaveChanges wywołującego)
    /// </summary>
    private static async Task DeactivateOthersAsync(KsefDbContext context, int keepId)
    {
        var active = await context.EmailConfigurations
            .Where(c => c.IsActive && c.Id != keepId)
            .ToListAsync();

        foreach (var config in active)
        {
            config.IsActive = false;
        }
    }
}
