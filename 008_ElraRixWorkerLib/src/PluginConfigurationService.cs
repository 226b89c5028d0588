using ElraRix.Data;
using ElraRix.WorkerLib.Scanners;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib;

/// <summary>
/// Serwis konfiguracji wtyczek (KSEF_SCANNER_PLUGIN_CONFIG). Zapis, włączenie/wyłączenie i usunięcie
/// trafiają też do załadowanych pluginów (IPluginManager), więc wyłączony plugin przestaje skanować.
/// </summary>
public class PluginConfigurationService : IPluginConfigurationService
{
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;
    private readonly IPluginManager _pluginManager;

    public PluginConfigurationService(IDbContextFactory<KsefDbContext> contextFactory, IPluginManager pluginManager)
    {
        _contextFactory = contextFactory;
        _pluginManager = pluginManager;
    }

    /// <summary>
    /// Pobiera wszystkie konfiguracje w kolejności priorytetu
    /// </summary>
    public async Task<List<KsefScannerPluginConfiguration>> GetAllConfigurationsAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.ScannerPluginConfigurations
            .OrderBy(c => c.Priority)
            .ThenBy(c => c.PluginName)
            .ToListAsync();
    }

    /// <summary>
    /// Pobiera konfigurację po ID lub null
    /// </summary>
    public async Task<KsefScannerPluginConfiguration?> GetConfigurationByIdAsync(int id)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.ScannerPluginConfigurations.FirstOrDefaultAsync(c => c.Id == id);
    }

    /// <summary>
    /// Pobiera konfigurację po nazwie pluginu lub null
    /// </summary>
    public async Task<KsefScannerPluginConfiguration?> GetConfigurationByNameAsync(string name)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.ScannerPluginConfigurations.FirstOrDefaultAsync(c => c.PluginName == name);
    }

    /// <summary>
    /// Zapisuje nową konfigurację lub aktualizuje pola edytowane w UI (nazwa, biblioteka, klasa,
    /// ustawienia, włączenie, priorytet). Nazwa pluginu musi być unikalna. Po zapisie plugin jest
    /// przeładowywany w IPluginManager jak w TogglePluginAsync (włączony działa od razu z nowymi ustawieniami).
    /// </summary>
    public async Task<KsefScannerPluginConfiguration> SaveConfigurationAsync(KsefScannerPluginConfiguration configuration)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var now = DateTime.Now;

        if (await context.ScannerPluginConfigurations.AnyAsync(c => c.PluginName == configuration.PluginName && c.Id != configuration.Id))
        {
            throw new InvalidOperationException($"Plugin o nazwie '{configuration.PluginName}' już istnieje.");
        }

        if (configuration.Id == 0)
        {
            configuration.CreatedAt = now;
            configuration.UpdatedAt = now;
            context.ScannerPluginConfigurations.Add(configuration);
            await context.SaveChangesAsync();
            await _pluginManager.ReloadPluginAsync(configuration.Id);
            return configuration;
        }

        var existing = await context.ScannerPluginConfigurations.FirstOrDefaultAsync(c => c.Id == configuration.Id)
            ?? throw new InvalidOperationException($"Konfiguracja pluginu o ID {configuration.Id} nie istnieje.");

        existing.PluginName = configuration.PluginName;
        existing.AssemblyPath = configuration.AssemblyPath;
        existing.ClassName = configuration.ClassName;
        existing.ConfigurationJson = configuration.ConfigurationJson;
        existing.IsEnabled = configuration.IsEnabled;
        existing.Priority = configuration.Priority;
        existing.UpdatedAt = now;

        await context.SaveChangesAsync();
        await _pluginManager.ReloadPluginAsync(existing.Id);
        return existing;
    }

    /// <summary>
    /// Usuwa konfigurację i wyładowuje plugin
    /// </summary>
    public async Task DeleteConfigurationAsync(int configId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var configuration = await context.ScannerPluginConfigurations.FirstOrDefaultAsync(c => c.Id == configId)
            ?? throw new InvalidOperationException($"Konfiguracja pluginu o ID {configId} nie istnieje.");

        _pluginManager.UnloadPlugin(_pluginManager.GetLoadedPlugins().FirstOrDefault(p => p.GetType().FullName == configuration.ClassName)?.Name ?? configuration.PluginName);
        context.ScannerPluginConfigurations.Remove(configuration);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Włącza lub wyłącza plugin i przeładowuje go w IPluginManager (wyłączony zostaje wyładowany).
    /// Zwraca false, gdy konfiguracja nie istnieje.
    /// </summary>
    public async Task<bool> TogglePluginAsync(int configId, bool enabled)
    {
        await using (var context = await _contextFactory.CreateDbContextAsync())
        {
            var configuration = await context.ScannerPluginConfigurations.FirstOrDefaultAsync(c => c.Id == configId);
            if (configuration == null)
            {
                return false;
            }

            configuration.IsEnabled = enabled;
            configuration.UpdatedAt = DateTime.Now;
            await context.SaveChangesAsync();
        }

        // Unloads the plug-in and loads it again only if it is now enabled
        await _pluginManager.ReloadPluginAsync(configId);
        return true;
    }

    /// <summary>
    /// Zmienia priorytet; zwraca false, gdy konfiguracja nie istnieje
    /// </summary>
    public async Task<bool> UpdatePriorityAsync(int configId, int newPriority)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var configuration = await context.ScannerPluginConfigurations.FirstOrDefaultAsync(c => c.Id == configId);
        if (configuration == null)
        {
            return false;
        }

        configuration.Priority = newPriority;
        configuration.UpdatedAt = DateTime.Now;
        await context.SaveChangesAsync();
        return true;
    }
}
