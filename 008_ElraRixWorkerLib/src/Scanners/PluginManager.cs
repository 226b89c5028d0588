/*
 * Keeps a registry of scanner plugins that are built from database configuration rows, then
 * validates, initializes, scans and disposes them. LoadAllPluginsAsync reads every row in
 * ascending Priority order and passes each enabled row to LoadPluginAsync. ReloadPluginAsync
 * unloads one row's plugin and loads it again. ScanAllPluginsAsync runs the registered plugins one
 * after another and collects one result for each. A single lock guards most registry access, and
 * snapshots are copied out under that lock before awaited or disposal work runs outside it.
 */
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace ElraRix.WorkerLib.Scanners
{
    /// <summary>
    /// Manager pluginów - zarządza cyklem życia pluginów
    /// </summary>
    public class PluginManager : IPluginManager
    {
        /// <summary>
        /// Each method creates its own short-lived context and disposes it when the method ends.
        /// </summary>
        private readonly IDbContextFactory<KsefDbContext> _contextFactory;
        private readonly IPluginLoader _pluginLoader;
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger<PluginManager> _logger;
        /// <summary>
        /// Keyed by the plugin's own Name, not the row's PluginName. A plugin can sit here even
        /// when it failed validation or was never initialized.
        /// </summary>
        private readonly Dictionary<string, IInvoiceScannerPlugin> _loadedPlugins = new();
        private readonly object _lock = new object();

        public PluginManager(
            IDbContextFactory<KsefDbContext> contextFactory,
            IPluginLoader pluginLoader,
            IServiceProvider serviceProvider,
            ILogger<PluginManager> logger)
        {
            _contextFactory = contextFactory;
            _pluginLoader = pluginLoader;
            _serviceProvider = serviceProvider;
            _logger = logger;
        }

        /// <summary>
        /// The enabled list keeps the query's Priority order, so plugins load from lowest to
        /// highest Priority. LoadPluginAsync catches its own errors and its result is ignored, so
        /// one failing row does not stop the rest.
        /// </summary>
        public async Task LoadAllPluginsAsync()
        {
            await using var context = await _contextFactory.CreateDbContextAsync();

            // Pobierz wszystkie konfiguracje najpierw, aby sprawdzić co jest w bazie
            var allConfigs = await context.ScannerPluginConfigurations
                .OrderBy(c => c.Priority)
                .ToListAsync();

            // Filtering in memory keeps the full list available for the diagnostic listing below.
            var enabledConfigs = allConfigs.Where(c => c.IsEnabled).ToList();

            _logger.LogInformation("Znaleziono {Total} pluginów w bazie danych: {Enabled} włączonych, {Disabled} wyłączonych",
                allConfigs.Count,
                enabledConfigs.Count,
                allConfigs.Count - enabledConfigs.Count);

            // When no row is enabled, every row is logged with its flags and nothing is loaded.
            if (!enabledConfigs.Any())
            {
                _logger.LogWarning("BRAK WŁĄCZONYCH PLUGINÓW! Wszystkie pluginy są wyłączone (IsEnabled = false). Przejdź do Zarządzania Pluginami i włącz wybrane pluginy.");

                // Loguj wszystkie pluginy i ich status
                foreach (var config in allConfigs)
                {
                    _logger.LogInformation("  - {PluginName} (IsEnabled={IsEnabled}, Priority={Priority})",
                        config.PluginName, config.IsEnabled, config.Priority);
                }

                return;
            }

            foreach (var config in enabledConfigs)
            {
                await LoadPluginAsync(config);
            }
        }

        /// <summary>
        /// Returns true when the plugin was already registered, was loaded in skipValidation mode,
        /// or was fully initialized. Returns false when the loader gives null, validation fails
        /// (the plugin is still registered), or any exception is thrown.
        /// </summary>
        public async Task<bool> LoadPluginAsync(KsefScannerPluginConfiguration config, bool skipValidation = false)
        {
            try
            {
                _logger.LogInformation("Ładowanie pluginu: {PluginName} (skipValidation={SkipValidation})", config.PluginName, skipValidation);

                // C# locks are reentrant, so FindLoadedName can take the same lock again on this
                // thread. The duplicate check matches by row name or by class full name.
                lock (_lock)
                {
                    if (FindLoadedName(config) != null)
                    {
                        _logger.LogWarning("Plugin {PluginName} jest już załadowany", config.PluginName);
                        // An already registered plugin is neither validated nor initialized again.
                        return true;
                    }
                }

                // Load plugin assembly
                var plugin = await _pluginLoader.LoadPluginAsync(config.AssemblyPath, config.ClassName);
                if (plugin == null)
                {
                    _logger.LogError("Nie udało się załadować pluginu: {PluginName}", config.PluginName);
                    return false;
                }

                // Jeśli skipValidation = true, załaduj plugin bez inicjalizacji (do pobierania schematu)
                if (skipValidation)
                {
                    // The plugin is stored without ValidateConfigurationAsync or InitializeAsync.
                    // ScanAllPluginsAsync will still pick it up whenever its own IsEnabled reports
                    // true.
                    _logger.LogInformation("Plugin {PluginName} załadowany bez walidacji (tryb odczytu schematu)", config.PluginName);
                    lock (_lock)
                    {
                        _loadedPlugins[plugin.Name] = plugin;
                    }
                    return true;
                }

                // Parse configuration JSON
                var pluginConfig = new PluginConfiguration
                {
                    Id = config.Id,
                    PluginName = config.PluginName,
                    IsEnabled = config.IsEnabled,
                    Priority = config.Priority
                };

                // For a null or empty string, Settings stays unset. For example, {"Path":"x"}
                // gives Settings["Path"] as a boxed JsonElement; values are not converted to CLR
                // types.
                if (!string.IsNullOrEmpty(config.ConfigurationJson))
                {
                    try
                    {
                        var jsonDoc = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(config.ConfigurationJson);
                        if (jsonDoc != null)
                        {
                            pluginConfig.Settings = jsonDoc.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Malformed JSON is logged and swallowed, and validation then runs without
                        // the settings.
                        _logger.LogError(ex, "Błąd deserializacji konfiguracji pluginu {PluginName}", config.PluginName);
                    }
                }

                // Waliduj konfigurację
                var validation = await plugin.ValidateConfigurationAsync(pluginConfig);
                // An invalid configuration still registers the plugin, so it can be found by name,
                // but it is not initialized.
                if (!validation.IsValid)
                {
                    _logger.LogError("Nieprawidłowa konfiguracja pluginu {PluginName}: {Errors}",
                        config.PluginName, string.Join(", ", validation.Errors));

                    _logger.LogWarning("Plugin {PluginName} zostanie załadowany bez inicjalizacji z powodu błędnej konfiguracji. Możliwe jest pobranie schematu, ale plugin nie będzie skanował.", config.PluginName);

                    // Załaduj plugin mimo błędnej konfiguracji (uniemożliwi skanowanie ale pozwoli pobrać schemat)
                    lock (_lock)
                    {
                        _loadedPlugins[plugin.Name] = plugin;
                    }
                    return false; // Zwracamy false bo plugin nie jest gotowy do skanowania
                }

                // Warnings do not block loading; they are only logged.
                foreach (var warning in validation.Warnings)
                {
                    _logger.LogWarning("Plugin {PluginName}: {Warning}", config.PluginName, warning);
                }

                // Initialize plugin
                await plugin.InitializeAsync(_serviceProvider, pluginConfig);

                // The plugin is registered only after InitializeAsync completes. If
                // InitializeAsync throws, the outer catch returns false and the plugin stays out
                // of the registry.
                lock (_lock)
                {
                    _loadedPlugins[plugin.Name] = plugin;
                }

                _logger.LogInformation("Załadowano i zainicjalizowano plugin: {PluginName} v{Version}", plugin.Name, plugin.Version);
                return true;
            }
            catch (Exception ex)
            {
                // Errors from the loader, validation or initialization all end here, so callers
                // get false instead of an exception.
                _logger.LogError(ex, "Błąd podczas ładowania pluginu {PluginName}", config.PluginName);
                return false;
            }
        }

        /// <summary>
        /// Returns false only when the row is missing or the reload fails. A disabled row returns
        /// true once its plugin is unloaded.
        /// </summary>
        public async Task<bool> ReloadPluginAsync(int configId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            var config = await context.ScannerPluginConfigurations.FirstOrDefaultAsync(c => c.Id == configId);

            if (config == null)
            {
                _logger.LogError("Nie znaleziono konfiguracji pluginu o ID: {ConfigId}", configId);
                return false;
            }

            // Unload existing plugin
            UnloadPlugin(FindLoadedName(config) ?? config.PluginName);

            // Reload if enabled
            if (config.IsEnabled)
            {
                // The earlier unload uses whatever key the loaded instance has, falling back to
                // the row name. This stops LoadPluginAsync's duplicate check from returning early
                // with the old instance.
                return await LoadPluginAsync(config);
            }

            return true;
        }

        /// <summary>
        /// Plugins are stored under their own Name, which may differ from the row's PluginName, so
        /// the plugin loaded for a row is found by either name or by its class.
        /// </summary>
        private string? FindLoadedName(KsefScannerPluginConfiguration config)
        {
            lock (_lock)
            {
                // Example: a row named "A" whose plugin registered itself as "B" with a class full
                // name equal to ClassName returns "B". With no match, FirstOrDefault yields a
                // default pair whose Key is null.
                return _loadedPlugins.ContainsKey(config.PluginName)
                    ? config.PluginName
                    : _loadedPlugins.FirstOrDefault(p => p.Value.GetType().FullName == config.ClassName).Key;
            }
        }

        /// <summary>
        /// Works on a snapshot taken under the lock, so plugins loaded or unloaded during a scan do
        /// not change this run.
        /// </summary>
        public async Task<List<InvoiceSourceScanResult>> ScanAllPluginsAsync(CancellationToken cancellationToken = default)
        {
            var results = new List<InvoiceSourceScanResult>();
            IInvoiceScannerPlugin[] enabledPlugins;

            lock (_lock)
            {
                // This uses each plugin's own IsEnabled property, not the database row's flag.
                enabledPlugins = _loadedPlugins.Values.Where(p => p.IsEnabled).ToArray();
            }

            if (enabledPlugins.Length == 0)
            {
                _logger.LogWarning("Brak włączonych pluginów do skanowania. Załadowane pluginy: {LoadedCount}, Włączone: 0. Włącz pluginy w Zarządzaniu Pluginami.", _loadedPlugins.Count);
                // Returns an empty list, never null.
                return results;
            }

            _logger.LogInformation("Rozpoczęcie skanowania {Count} pluginów", enabledPlugins.Length);

            // Run plugins sequentially to avoid DbContext concurrency issues
            foreach (var plugin in enabledPlugins)
            {
                // Check for cancellation before starting next plugin
                if (cancellationToken.IsCancellationRequested)
                {
                    // Cancellation is checked only between plugins. The plugin currently scanning
                    // receives the token itself.
                    _logger.LogWarning("Skanowanie przerwane przez cancellation token");
                    break;
                }

                try
                {
                    _logger.LogInformation("Uruchamianie skanowania dla pluginu: {PluginName}", plugin.Name);
                    var result = await plugin.ScanAsync(cancellationToken);
                    results.Add(result);

                    _logger.LogInformation("Plugin {PluginName} przetworzył {Processed} faktur, {Failed} błędów",
                        plugin.Name, result.InvoicesProcessed, result.InvoicesFailed);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Błąd podczas skanowania pluginu {PluginName}", plugin.Name);
                    // A thrown exception becomes a result with one failure and the message, so
                    // each plugin attempted before any cancellation adds exactly one entry.
                    results.Add(new InvoiceSourceScanResult
                    {
                        InvoicesFailed = 1,
                        Errors = new List<string> { $"Plugin {plugin.Name}: {ex.Message}" }
                    });
                }
            }

            return results;
        }

        public IEnumerable<IInvoiceScannerPlugin> GetLoadedPlugins()
        {
            lock (_lock)
            {
                // Returns a copy, so callers can enumerate it without holding the lock.
                return _loadedPlugins.Values.ToList();
            }
        }

        public IInvoiceScannerPlugin? GetPlugin(string name)
        {
            lock (_lock)
            {
                // Matches the registry key exactly, which is the plugin's Name.
                return _loadedPlugins.TryGetValue(name, out var plugin) ? plugin : null;
            }
        }

        /// <summary>
        /// The registry entry is removed under the lock. Disposal and the loader unload run outside
        /// it, with the DisposeAsync task waited on synchronously. An unknown name does nothing.
        /// </summary>
        public void UnloadPlugin(string name)
        {
            IInvoiceScannerPlugin? plugin = null;

            lock (_lock)
            {
                if (!_loadedPlugins.TryGetValue(name, out plugin))
                {
                    return; // Plugin nie jest załadowany
                }
                _loadedPlugins.Remove(name);
            }

            try
            {
                // Zwolnij zasoby pluginu
                plugin.DisposeAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // A disposal failure is logged and the loader unload still runs.
                _logger.LogError(ex, "Błąd podczas dispose pluginu {PluginName}", name);
            }

            // Wyładuj plugin z loader
            _pluginLoader.UnloadPlugin(name);
        }

        public void UnloadAllPlugins()
        {
            IInvoiceScannerPlugin[] plugins;

            lock (_lock)
            {
                plugins = _loadedPlugins.Values.ToArray();
                // The registry is cleared before any disposal, so lookups stop finding these
                // plugins at once.
                _loadedPlugins.Clear();
            }

            foreach (var plugin in plugins)
            {
                try
                {
                    plugin.DisposeAsync().GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    // One failing plugin does not stop the others from being disposed.
                    _logger.LogError(ex, "Błąd podczas dispose pluginu {PluginName}", plugin.Name);
                }
            }

            // The loader is cleared as a whole instead of name by name.
            _pluginLoader.UnloadAll();
            _logger.LogInformation("Wyładowano wszystkie pluginy");
        }
    }
}
