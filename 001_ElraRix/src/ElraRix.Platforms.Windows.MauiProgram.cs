/*
 * Composes the Windows MAUI host. It prints the KSeF environment and ensures its directories
 * exist. It then layers configuration from an embedded appsettings.json, an optional file beside
 * the executable and an optional per-environment file in app data. Next it sets up Serilog file
 * logging and overwrites the database connection string and invoice folder with
 * environment-derived values. After registering UI, KSeF, licensing, scanner, sender and email
 * services, it builds the app and blocks until database migrations and plugin loading finish.
 * Finally it starts the background services without waiting. Migration failures abort startup,
 * while plugin and background-start failures are only logged.
 */
#pragma warning disable

#nullable enable

using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using Serilog;
using ElraRix.KSeF;
using ElraRix.Sender;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;

namespace ElraRix
{
    public static class MauiProgram
    {
        /// <summary>
        /// Order matters: directories exist before any log, config or database path is used,
        /// configuration is complete before Serilog reads it, and the connection string is
        /// overwritten before worker services receive it.
        /// </summary>
        public static global::Microsoft.Maui.Hosting.MauiApp CreateMauiApp()
        {
            var builder = global::Microsoft.Maui.Hosting.MauiApp.CreateBuilder();
            _ = builder
                .UseMauiApp<global::ElraRix.App>()
                .ConfigureFonts(fonts => { _ = fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular"); });

            // Display environment info
            global::System.Console.WriteLine("=".PadRight(60, '='));
            global::System.Console.WriteLine(global::ElraRix.WorkerLib.KsefEnvironmentConfig.GetEnvironmentInfo());
            global::System.Console.WriteLine("=".PadRight(60, '='));

            global::ElraRix.WorkerLib.KsefEnvironmentConfig.EnsureDirectoriesExist();
            global::System.Console.WriteLine("✓ Directories created/verified");

            // Configure configuration
            var configurationBuilder = new global::Microsoft.Extensions.Configuration.ConfigurationBuilder();

            var assembly = global::System.Reflection.Assembly.GetExecutingAssembly();
            // The exact name depends on the assembly's default namespace and the file's folder, so
            // a mismatch falls through to the search below.
            var resourceName = "ElraRix.appsettings.json";

            var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                var resources = assembly.GetManifestResourceNames();
                global::System.Console.WriteLine("=== Available Embedded Resources ===");
                foreach (var name in resources)
                {
                    global::System.Console.WriteLine("  - " + name);
                }
                // Takes the first resource whose name ends with appsettings.json, so a name such
                // as Some.Folder.appsettings.json still matches; with no match startup throws.
                resourceName = resources.FirstOrDefault(r => r.EndsWith("appsettings.json"))
                    ?? throw new global::System.InvalidOperationException("Could not find appsettings.json in embedded resources!");
                global::System.Console.WriteLine($"Found appsettings.json as: {resourceName}");
                stream = assembly.GetManifestResourceStream(resourceName);
            }

            // Later sources override earlier ones on equal keys, so the embedded file gives
            // defaults that the external and app-data files below can replace.
            if (stream != null)
            {
                // Embedded configuration
                configurationBuilder.AddJsonStream(stream);
                global::System.Console.WriteLine("✓ Loaded embedded appsettings.json");
            }

            // External appsettings.json (optional)
            var externalConfig = global::System.IO.Path.Combine(global::System.AppContext.BaseDirectory, "appsettings.json");
            // optional: true already tolerates a missing file; the Exists check only chooses which
            // console line is printed.
            if (global::System.IO.File.Exists(externalConfig))
            {
                configurationBuilder.AddJsonFile(externalConfig, optional: true, reloadOnChange: false);
                global::System.Console.WriteLine($"✓ Loaded external appsettings.json from: {externalConfig}");
            }
            else
            {
                global::System.Console.WriteLine($"  No external appsettings.json found at: {externalConfig}");
            }

            // Environment-specific config from AppData (optional)
            var envConfigPath = global::System.IO.Path.Combine(
                global::ElraRix.WorkerLib.KsefEnvironmentConfig.GetAppDataPath(),
                $"appsettings.{(global::ElraRix.WorkerLib.KsefEnvironmentConfig.EnvironmentShortName)}.json");
            // The name includes EnvironmentShortName, so each KSeF environment reads its own file,
            // and being added last its keys win over both appsettings.json sources.
            if (global::System.IO.File.Exists(envConfigPath))
            {
                configurationBuilder.AddJsonFile(envConfigPath, optional: true, reloadOnChange: false);
                global::System.Console.WriteLine($"✓ Loaded environment config from: {envConfigPath}");
            }
            else
            {
                global::System.Console.WriteLine($"  No environment config found at: {envConfigPath}");
            }

            var configuration = configurationBuilder.Build();
            _ = builder.Configuration.AddConfiguration(configuration);

            // Configure logging
            var logPath = global::System.IO.Path.Combine(
                global::ElraRix.WorkerLib.KsefEnvironmentConfig.GetLogsPath(),
                "elrarix-.log");
            global::System.Console.WriteLine($"Log path: {logPath}");

            // Settings from the merged configuration apply first and a file sink is always added;
            // with daily rolling Serilog puts the date after the hyphen in elrarix-.log, and
            // retainedFileCountLimit keeps only the newest 31 files, about a month.
            global::Serilog.Log.Logger = new global::Serilog.LoggerConfiguration()
                .ReadFrom.Configuration(builder.Configuration)
                .WriteTo.File(
                    logPath,
                    retainedFileCountLimit: 31,
                    rollingInterval: global::Serilog.RollingInterval.Day,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] [{SourceContext}] {Message:lj}{NewLine}{Exception}")
                .Enrich.WithProperty("Environment", global::ElraRix.WorkerLib.KsefEnvironmentConfig.EnvironmentShortName)
                .CreateLogger();

            // Clearing the default providers makes Serilog the only ILogger sink; dispose: true
            // lets the provider dispose, and so flush, Log.Logger when it is disposed.
            _ = builder.Logging.ClearProviders();
            _ = builder.Logging.AddSerilog(global::Serilog.Log.Logger, dispose: true);
            global::System.Console.WriteLine("✓ Serilog configured for file logging");

            // Set connection string and paths from environment
            var connectionString = global::ElraRix.WorkerLib.KsefEnvironmentConfig.GetConnectionString();
            // The assignment below replaces any KsefDatabase value from the JSON files, so the
            // database location comes from KsefEnvironmentConfig.
            global::System.Console.WriteLine($"Database path: {(global::ElraRix.WorkerLib.KsefEnvironmentConfig.GetDatabasePath())}");

            // Override connection string from configuration with environment-specific one
            builder.Configuration["ConnectionStrings:KsefDatabase"] = connectionString;

            var invoicesPath = global::ElraRix.WorkerLib.KsefEnvironmentConfig.GetInvoicesPath();
            // Readers of this key get the environment's invoices folder instead of a value from
            // the JSON files.
            builder.Configuration["InvoiceScanner:XmlSourceDirectory"] = invoicesPath;
            global::System.Console.WriteLine($"Invoices path: {invoicesPath}");

            // These helpers live for the app's lifetime, except HtmlPreviewService, which is
            // scoped, so each scope gets its own instance.
            _ = builder.Services.AddSingleton<global::ElraRix.Shared.Services.IFormFactor, global::ElraRix.Services.FormFactor>();
            _ = builder.Services.AddScoped<global::ElraRix.Shared.Services.IHtmlPreviewService, global::ElraRix.Services.HtmlPreviewService>();
            _ = builder.Services.AddSingleton<global::ElraRix.Shared.Services.IFolderLauncherService, global::ElraRix.Services.FolderLauncherService>();
            _ = builder.Services.AddSingleton<global::ElraRix.Shared.Services.IFolderPickerService, global::ElraRix.Services.FolderPickerService>();

            // Reads back the value written above; if GetConnectionString gave null or empty,
            // startup stops here before any database service is registered.
            var connString = builder.Configuration.GetConnectionString("KsefDatabase");
            if (string.IsNullOrEmpty(connString))
            {
                throw new global::System.InvalidOperationException("KsefDatabase connection string is not configured");
            }

            _ = builder.Services.AddKsefWorkerServices(connString);
            _ = builder.Services.AddLicensing(builder.Configuration);
            // enableAutoReauthorization: true is passed with the environment's API URL to the KSeF
            // client registration.
            _ = builder.Services.AddKsefServices(global::ElraRix.WorkerLib.KsefEnvironmentConfig.ApiUrl, enableAutoReauthorization: true);
            global::System.Console.WriteLine($"✓ KSeF API URL: {(global::ElraRix.WorkerLib.KsefEnvironmentConfig.ApiUrl)}");

            // Its CancellationTokenSource property starts as null and must be assigned before
            // anything reads it.
            _ = builder.Services.AddSingleton<global::ElraRix.BackgroundServiceCancellationTokenSource>();
            // Scanner settings are fixed in code, not read from configuration: enabled, with a
            // startup run requested and a 300-second interval, i.e. every 5 minutes.
            _ = builder.Services.AddSingleton(new global::ElraRix.WorkerLib.InvoiceScannerConfiguration
            {
                Enabled = true,
                RunOnStartup = true,
                ScanIntervalSeconds = 300
            });
            // Registered as an ordinary singleton, not through AddHostedService, so registration
            // alone does not start it.
            _ = builder.Services.AddSingleton<global::ElraRix.WorkerLib.InvoiceScannerBackgroundService>();
            _ = builder.Services.AddInvoiceSenderServices(enableBackgroundService: true, useMauiManualStart: true);
            _ = builder.Services.AddEmailServices(enableBackgroundProcessing: true, enableAutoScanning: true);
            _ = builder.Services.AddSingleton<global::ElraRix.Services.BackgroundServiceManager>();
            _ = builder.Services.AddMauiBlazorWebView();
            var app = builder.Build();

            // The async work runs on a thread-pool thread and is blocked on, so CreateMauiApp
            // returns only after migrations and plugin loading, and the awaits never need the
            // caller's synchronization context. The rethrow in the catch surfaces through
            // GetResult and aborts startup.
            global::System.Threading.Tasks.Task.Run(async () =>
            {
                using var scope = app.Services.CreateScope();
                try
                {
                    var dbContextFactory = scope.ServiceProvider.GetRequiredService<global::Microsoft.EntityFrameworkCore.IDbContextFactory<global::ElraRix.Data.KsefDbContext>>();
                    // Created from the factory rather than injected, so this code owns the context
                    // and disposes it in the finally block.
                    var dbContext = await dbContextFactory.CreateDbContextAsync();

                    try
                    {
                        var logger = scope.ServiceProvider.GetService<global::Microsoft.Extensions.Logging.ILogger<global::Microsoft.Maui.Hosting.MauiApp>>();
                        logger?.LogInformation("KSeF Environment: {Environment} ({ShortName})",
                            global::ElraRix.WorkerLib.KsefEnvironmentConfig.EnvironmentName,
                            global::ElraRix.WorkerLib.KsefEnvironmentConfig.EnvironmentShortName);

                        logger?.LogInformation("Applying database migrations...");
                        // Migrations must finish before the plugin steps, which use plugin records
                        // in the database; a migration failure skips them and reaches the outer
                        // catch.
                        await dbContext.Database.MigrateAsync();
                        logger?.LogInformation("Database migrations applied successfully");

                        // Register built-in plugins in the database
                        try
                        {
                            logger?.LogInformation("Registering built-in plugins...");
                            var builtInRegistration = scope.ServiceProvider.GetRequiredService<
                                global::ElraRix.WorkerLib.Scanners.BuiltInPluginRegistrationService>();
                            // Called directly with no cancellation token; a failure is only a
                            // warning, and plugin loading still runs.
                            await builtInRegistration.StartAsync(default);
                            logger?.LogInformation("Built-in plugins registered successfully");
                        }
                        catch (global::System.Exception bpEx)
                        {
                            logger?.LogWarning(bpEx, "Failed to register built-in plugins");
                        }

                        // Load all scanner plugins after database migrations are applied
                        try
                        {
                            logger?.LogInformation("Loading scanner plugins from database...");
                            
                            var pluginManager = scope.ServiceProvider.GetRequiredService<global::ElraRix.WorkerLib.Scanners.IPluginManager>();
                            
                            await pluginManager.LoadAllPluginsAsync();
                            
                            // Materialised once so the count and the listing enumerate the same
                            // snapshot.
                            var loadedPlugins = pluginManager.GetLoadedPlugins().ToList();
                            
                            logger?.LogInformation("Successfully loaded {Count} scanner plugins", loadedPlugins.Count);
                            
                            foreach (var plugin in loadedPlugins)
                            {
                                logger?.LogInformation("  - {PluginName} v{Version} ({SourceType})", 
                                    plugin.Name, plugin.Version, plugin.SourceType);
                            }
                        }
                        catch (global::System.Exception pluginEx)
                        {
                            logger?.LogWarning(pluginEx, "Failed to load some or all scanner plugins");
                        }
                    }
                    finally
                    {
                        await dbContext.DisposeAsync();
                    }
                }
                catch (global::System.Exception ex)
                {
                    // The inner logger is out of scope here, so it is resolved again; message and
                    // stack trace also go to the console in case logging is unavailable.
                    var logger = scope.ServiceProvider.GetService<global::Microsoft.Extensions.Logging.ILogger<global::Microsoft.Maui.Hosting.MauiApp>>();
                    logger?.LogError(ex, "An error occurred while migrating the database");

                    global::System.Console.WriteLine($"ERROR migrating database: {ex.Message}");
                    global::System.Console.WriteLine(ex.StackTrace);
                    throw;
                }
            }).GetAwaiter().GetResult();

            // Fire-and-forget: the app is returned without waiting for services to start, and a
            // failure is logged, not rethrown. The manager comes from the root provider, with no
            // scope.
            _ = global::System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var backgroundServiceManager = app.Services.GetRequiredService<global::ElraRix.Services.BackgroundServiceManager>();
                    await backgroundServiceManager.StartAllServicesAsync();
                }
                catch (global::System.Exception ex)
                {
                    var logger = app.Services.GetService<global::Microsoft.Extensions.Logging.ILogger<global::Microsoft.Maui.Hosting.MauiApp>>();
                    logger?.LogError(ex, "Failed to start background services");
                }
            });

            return app;
        }
    }
}
