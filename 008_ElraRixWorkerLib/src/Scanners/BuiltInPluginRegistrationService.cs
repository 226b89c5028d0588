using System.Text.Json;
using System.Text.Json.Nodes;
using ElraRix.Data;
using ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib.Scanners
{
    /// <summary>
    /// Rejestruje wbudowane pluginy w tabeli KSEF_SCANNER_PLUGIN_CONFIG, aby PluginManager mógł je
    /// załadować, a strona /plugins pokazać i skonfigurować.
    /// </summary>
    public class BuiltInPluginRegistrationService : IHostedService
    {
        /// <summary>
        /// Klasy pluginów wbudowanych w ElraRix.WorkerLib.
        /// </summary>
        private static readonly Type[] BuiltInPluginTypes =
        {
            typeof(JpkFaXmlScannerPlugin)
        };

        private readonly IDbContextFactory<KsefDbContext> _contextFactory;
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger<BuiltInPluginRegistrationService> _logger;

        /// <summary>
        /// Tworzy serwis rejestracji pluginów wbudowanych.
        /// </summary>
        public BuiltInPluginRegistrationService(
            IDbContextFactory<KsefDbContext> contextFactory,
            IServiceProvider serviceProvider,
            ILogger<BuiltInPluginRegistrationService> logger)
        {
            _contextFactory = contextFactory;
            _serviceProvider = serviceProvider;
            _logger = logger;
        }

        /// <summary>
        /// Dodaje brakujące wiersze pluginów wbudowanych (wyłączone, z wartościami domyślnymi
        /// schematu) i odświeża metadane istniejących, zachowując ich IsEnabled, ustawienia i
        /// priorytet.
        /// </summary>
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);

            foreach (var type in BuiltInPluginTypes)
            {
                // The instance only supplies the metadata; it is never initialised.
                var plugin = (IInvoiceScannerPlugin)ActivatorUtilities.CreateInstance(_serviceProvider, type);

                var row = await context.ScannerPluginConfigurations
                    .FirstOrDefaultAsync(c => c.PluginName == plugin.Name, cancellationToken);

                if (row == null)
                {
                    row = new KsefScannerPluginConfiguration
                    {
                        PluginName = plugin.Name,
                        IsEnabled = false,
                        ConfigurationJson = GetSchemaDefaultsJson(plugin.GetConfigurationSchema())
                    };
                    context.ScannerPluginConfigurations.Add(row);
                    _logger.LogInformation("Zarejestrowano plugin wbudowany {PluginName} (wyłączony)", plugin.Name);
                }
                else
                {
                    _logger.LogInformation("Plugin wbudowany {PluginName} jest już zarejestrowany", plugin.Name);
                }

                row.AssemblyPath = PluginLoader.BuiltInAssemblyFileName;
                row.ClassName = type.FullName!;
                row.IsBuiltIn = true;
                row.Description = plugin.Description;
                row.Version = plugin.Version;
                row.UpdatedAt = DateTime.Now;

                await plugin.DisposeAsync();
            }

            await context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Nic nie robi; rejestracja jest jednorazowa.
        /// </summary>
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;

        /// <summary>
        /// Zbiera wartości "default" z sekcji properties schematu w JSON ustawień pluginu.
        /// </summary>
        private static string GetSchemaDefaultsJson(string schema)
        {
            var defaults = new JsonObject();
            if (JsonNode.Parse(schema)?["properties"] is JsonObject properties)
            {
                foreach (var property in properties)
                {
                    var defaultValue = property.Value?["default"];
                    if (defaultValue != null)
                    {
                        defaults[property.Key] = defaultValue.DeepClone();
                    }
                }
            }

            return defaults.ToJsonString(new JsonSerializerOptions { WriteIndented = true });
        }
    }
}
