/*
 * Imports invoices from the JPK_FA XML files of one folder on every scan. InitializeAsync must run
 * first: it stores the container's scope factory and reads the folder, pattern and subfolder
 * settings, with defaults for missing ones. ScanAsync opens one DI scope per pass and parses each
 * matching file. It maps each invoice through JpkFaToFa3Mapper, hands it to the invoice processor,
 * and logs and counts any failure. Each file is then moved into the processed or the error
 * subfolder, which keeps it out of later scans. ValidateConfigurationAsync and
 * GetConfigurationSchema use the same setting keys and defaults.
 */
using System.Text.Json;
using ElraRix.WorkerLib.Processor;
using ElraRix.WorkerLib.Scanners;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin
{
    /// <summary>
    /// Wbudowany plugin importu faktur z plików JPK_FA: każda faktura z pliku w folderze źródłowym
    /// jest zamieniana na FA(3) i zapisywana przez IKsefInvoiceProcessor jako KsefSale (New).
    /// Plik po przetworzeniu trafia do podfolderu plików przetworzonych albo plików z błędami,
    /// więc kolejny cykl go nie importuje.
    /// </summary>
    public class JpkFaXmlScannerPlugin : IInvoiceScannerPlugin
    {
        /// <summary>
        /// Keys looked up in PluginConfiguration.Settings; the schema below publishes the same
        /// names so that edited settings come back under them.
        /// </summary>
        private const string SourceDirectoryKey = "SourceDirectory";
        private const string FilePatternKey = "FilePattern";
        private const string ProcessedFolderKey = "ProcessedFolder";
        private const string ErrorFolderKey = "ErrorFolder";

        /// <summary>
        /// Defaults used when a setting is absent; both folder names are subfolders of the source
        /// folder.
        /// </summary>
        private const string DefaultFilePattern = "*.xml";
        private const string DefaultProcessedFolder = "Przetworzone";
        private const string DefaultErrorFolder = "Bledne";

        private readonly ILogger<JpkFaXmlScannerPlugin> _logger;
        /// <summary>
        /// Null until InitializeAsync runs; ScanAsync checks it to detect an uninitialised plugin.
        /// </summary>
        private IServiceScopeFactory? _scopeFactory;
        private string _sourceDirectory = string.Empty;
        private string _filePattern = DefaultFilePattern;
        private string _processedFolder = DefaultProcessedFolder;
        private string _errorFolder = DefaultErrorFolder;

        /// <summary>
        /// Tworzy plugin; ustawienia przychodzą w InitializeAsync.
        /// </summary>
        public JpkFaXmlScannerPlugin(ILogger<JpkFaXmlScannerPlugin> logger)
        {
            _logger = logger;
        }

        /// <inheritdoc />
        public string Name => "JpkFaXmlPlugin";

        /// <inheritdoc />
        public string Description => "Import faktur z plików JPK_FA (XML) do FA(3)";

        /// <inheritdoc />
        public string Version => "1.0.0";

        /// <inheritdoc />
        public string SourceType => "JPK_FA";

        /// <summary>
        /// Fałsz do czasu InitializeAsync, które ustawia go z konfiguracji.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Zapamiętuje fabrykę zakresów kontenera i ustawienia folderu.
        /// </summary>
        public Task InitializeAsync(IServiceProvider serviceProvider, PluginConfiguration configuration)
        {
            _scopeFactory = serviceProvider.GetRequiredService<IServiceScopeFactory>();
            // A missing source folder falls back to KsefEnvironmentConfig.GetInvoicesPath(); a
            // setting that is present but empty is kept as it is, because ?? replaces only null.
            _sourceDirectory = GetSetting(configuration, SourceDirectoryKey) ?? KsefEnvironmentConfig.GetInvoicesPath();
            _filePattern = GetSetting(configuration, FilePatternKey) ?? DefaultFilePattern;
            _processedFolder = GetSetting(configuration, ProcessedFolderKey) ?? DefaultProcessedFolder;
            _errorFolder = GetSetting(configuration, ErrorFolderKey) ?? DefaultErrorFolder;
            // Copied from the configuration here; ScanAsync itself does not read IsEnabled.
            IsEnabled = configuration.IsEnabled;

            _logger.LogInformation("Plugin {PluginName} zainicjalizowany, folder: {Folder}, wzorzec: {Pattern}",
                Name, _sourceDirectory, _filePattern);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Importuje wszystkie pliki JPK_FA z folderu źródłowego (bez podfolderów).
        /// </summary>
        public async Task<InvoiceSourceScanResult> ScanAsync(CancellationToken cancellationToken = default)
        {
            if (_scopeFactory == null)
            {
                throw new InvalidOperationException($"Plugin {Name} nie został zainicjalizowany");
            }

            var result = new InvoiceSourceScanResult();
            // A missing source folder is reported in Errors with zero counts instead of throwing.
            if (!Directory.Exists(_sourceDirectory))
            {
                result.Errors.Add($"Folder źródłowy nie istnieje: {_sourceDirectory}");
                return result;
            }

            // The scope lasts for this pass only, so the scoped parser, processor and error logger
            // are shared by all files of the scan and disposed at its end.
            using var scope = _scopeFactory.CreateScope();
            var parser = scope.ServiceProvider.GetRequiredService<JpkFaXmlParser>();
            var processor = scope.ServiceProvider.GetRequiredService<IKsefInvoiceProcessor>();
            var errorLogger = scope.ServiceProvider.GetRequiredService<IInvoiceErrorLogger>();

            // TopDirectoryOnly keeps the processed and error subfolders out of the listing; files
            // are handled in sorted path order.
            var files = Directory.GetFiles(_sourceDirectory, _filePattern, SearchOption.TopDirectoryOnly).OrderBy(f => f);
            foreach (var file in files)
            {
                // Checked before each file; OperationCanceledException is never caught below, so
                // it ends the scan and leaves the current file where it is.
                cancellationToken.ThrowIfCancellationRequested();
                var fileName = Path.GetFileName(file);
                // The failure count before this file tells, once the file is done, whether any of
                // its invoices or the file itself failed.
                var failedBefore = result.InvoicesFailed;

                try
                {
                    var document = await parser.ParseFromFileAsync(file, cancellationToken)
                        ?? throw new InvalidDataException("Plik nie zawiera dokumentu JPK_FA");

                    // Each invoice is mapped and processed on its own, so one bad invoice does not
                    // stop the rest of the file.
                    foreach (var record in document.Faktury)
                    {
                        try
                        {
                            var faktura = JpkFaToFa3Mapper.Map(record, document);
                            await processor.ProcessInvoiceAsync(faktura, cancellationToken);
                            result.InvoicesProcessed++;
                        }
                        catch (Exception ex) when (ex is not OperationCanceledException)
                        {
                            // A file of three invoices where one fails adds 2 to InvoicesProcessed
                            // and 1 to InvoicesFailed, and the file then goes to the error folder.
                            result.InvoicesFailed++;
                            var message = $"Faktura {record.P_2A}: {ex.Message}";
                            result.Errors.Add($"{fileName}: {message}");
                            await errorLogger.LogErrorAsync(SourceType, fileName, message, ex.ToString(), file, cancellationToken: cancellationToken);
                        }
                    }
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    // A file that cannot be read or parsed, or holds no document, counts as one
                    // failure however many invoices it contains.
                    result.InvoicesFailed++;
                    result.Errors.Add($"{fileName}: {ex.Message}");
                    await errorLogger.LogExceptionAsync(SourceType, fileName, ex, file, cancellationToken);
                }

                // Reached on both the success and the failure path; a file with no invoices
                // records no failure and goes to the processed folder.
                MoveToSubfolder(file, result.InvoicesFailed > failedBefore ? _errorFolder : _processedFolder);
            }

            return result;
        }

        /// <summary>
        /// Sprawdza, czy podano istniejący folder źródłowy, wzorzec plików i nazwy podfolderów.
        /// </summary>
        public Task<PluginValidationResult> ValidateConfigurationAsync(PluginConfiguration configuration)
        {
            var errors = new List<string>();
            // Uses the same fallback as InitializeAsync, so an absent source setting is checked
            // against the environment path.
            var sourceDirectory = GetSetting(configuration, SourceDirectoryKey) ?? KsefEnvironmentConfig.GetInvoicesPath();

            if (string.IsNullOrWhiteSpace(sourceDirectory))
            {
                errors.Add("Nie podano folderu źródłowego");
            }
            else if (!Directory.Exists(sourceDirectory))
            {
                errors.Add($"Folder źródłowy nie istnieje: {sourceDirectory}");
            }

            // Because of the defaults, this fails only for a setting that is present but blank,
            // such as "  ".
            if (string.IsNullOrWhiteSpace(GetSetting(configuration, FilePatternKey) ?? DefaultFilePattern))
            {
                errors.Add("Nie podano wzorca nazw plików");
            }

            if (string.IsNullOrWhiteSpace(GetSetting(configuration, ProcessedFolderKey) ?? DefaultProcessedFolder) ||
                string.IsNullOrWhiteSpace(GetSetting(configuration, ErrorFolderKey) ?? DefaultErrorFolder))
            {
                errors.Add("Nie podano nazwy podfolderu plików przetworzonych lub plików z błędami");
            }

            return Task.FromResult(new PluginValidationResult { IsValid = errors.Count == 0, Errors = errors });
        }

        /// <summary>
        /// Schemat ustawień w formacie czytanym przez PluginConfigurationEditor.
        /// </summary>
        public string GetConfigurationSchema()
        {
            // The anonymous object serialises under its member names; @default becomes the
            // property "default".
            var schema = new
            {
                type = "object",
                properties = new Dictionary<string, object>
                {
                    [SourceDirectoryKey] = new
                    {
                        type = "path",
                        title = "Folder z plikami JPK_FA",
                        description = "Folder, w którym wyszukiwane są pliki JPK_FA do importu",
                        @default = KsefEnvironmentConfig.GetInvoicesPath()
                    },
                    [FilePatternKey] = new
                    {
                        type = "string",
                        title = "Wzorzec nazw plików",
                        description = "Np. *.xml",
                        @default = DefaultFilePattern
                    },
                    [ProcessedFolderKey] = new
                    {
                        type = "string",
                        title = "Podfolder plików przetworzonych",
                        description = "Podfolder folderu źródłowego, do którego trafiają zaimportowane pliki",
                        @default = DefaultProcessedFolder
                    },
                    [ErrorFolderKey] = new
                    {
                        type = "string",
                        title = "Podfolder plików z błędami",
                        description = "Podfolder folderu źródłowego, do którego trafiają pliki, których nie udało się zaimportować w całości",
                        @default = DefaultErrorFolder
                    }
                },
                required = new[] { SourceDirectoryKey, FilePatternKey, ProcessedFolderKey, ErrorFolderKey }
            };

            // Default System.Text.Json options keep the member names exactly as written.
            return JsonSerializer.Serialize(schema);
        }

        /// <summary>
        /// Plugin nie trzyma zasobów do zwolnienia.
        /// </summary>
        public Task DisposeAsync() => Task.CompletedTask;

        private void MoveToSubfolder(string file, string subfolder)
        {
            // The subfolder path is relative to the source folder; CreateDirectory does nothing
            // when it already exists.
            var targetDirectory = Path.Combine(_sourceDirectory, subfolder);
            Directory.CreateDirectory(targetDirectory);

            var target = Path.Combine(targetDirectory, Path.GetFileName(file));
            // On a name clash a local timestamp to the second is added before the extension, so
            // file.xml becomes file_yyyyMMddHHmmss.xml.
            if (File.Exists(target))
            {
                target = Path.Combine(targetDirectory,
                    $"{Path.GetFileNameWithoutExtension(file)}_{DateTime.Now:yyyyMMddHHmmss}{Path.GetExtension(file)}");
            }

            File.Move(file, target);
            _logger.LogInformation("Plik {File} przeniesiony do {Target}", file, target);
        }

        /// <summary>
        /// Ustawienia przychodzą jako JsonElement (z JSON wiersza konfiguracji); brak klucza daje null.
        /// </summary>
        private static string? GetSetting(PluginConfiguration configuration, string key)
        {
            // A missing key and a null value both give null, which makes callers fall back to
            // their default.
            if (!configuration.Settings.TryGetValue(key, out var value) || value == null)
            {
                return null;
            }

            // String elements are read unquoted with GetString; other JSON kinds, such as the
            // number 5, become their raw text "5"; values that are not JSON elements use ToString.
            return value is JsonElement element
                ? element.ValueKind == JsonValueKind.String ? element.GetString() : element.ToString()
                : value.ToString();
        }
    }
}
