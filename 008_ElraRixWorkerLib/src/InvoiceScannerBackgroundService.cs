/*
 * Runs invoice scanning as a hosted background loop: after an optional immediate cycle, it waits
 * the current interval, asks the plugin manager to scan all plugins, and logs the totals. The
 * plugin manager comes from a fresh DI scope on each cycle. The interval starts from
 * InvoiceScannerConfiguration and is replaced by the value read through
 * IBackgroundServiceConfigurationService before the first cycle. It is read again after every
 * tenth timed cycle, so a changed database setting takes effect without a restart. Scoped services
 * are resolved inside short-lived scopes because the hosted service itself outlives any single
 * scope.
 */
using ElraRix.Data;
using ElraRix.WorkerLib.Scanners;
using ElraRix.WorkerLib.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib;

/// <summary>
/// Configuration for Invoice Scanner Background Service
/// </summary>
public class InvoiceScannerConfiguration
{
    /// <summary>
    /// Interval between scan cycles in seconds (default: 300 = 5 minutes)
    /// </summary>
    public int ScanIntervalSeconds { get; set; } = 300;

    /// <summary>
    /// Whether to run scanner immediately on startup
    /// </summary>
    public bool RunOnStartup { get; set; } = true;

    /// <summary>
    /// Whether scanners are enabled
    /// </summary>
    public bool Enabled { get; set; } = true;
}

/// <summary>
/// Background service that periodically scans plugins for new invoices
/// </summary>
public class InvoiceScannerBackgroundService : BackgroundService
{
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly InvoiceScannerConfiguration _configuration;
    private readonly ILogger<InvoiceScannerBackgroundService> _logger;
    /// <summary>
    /// Starts from ScanIntervalSeconds and may be replaced on each refresh; only a value taken from
    /// the database service passes through ClampInterval.
    /// </summary>
    private int _currentIntervalSeconds;
    /// <summary>
    /// Counts timed cycles since the last refresh, and the startup cycle is not counted; with 300
    /// seconds, a refresh comes after ten cycles, about every 3000 seconds plus scan time.
    /// </summary>
    private int _cycleCount;
    private const int CONFIG_REFRESH_CYCLES = 10;

    public InvoiceScannerBackgroundService(
        IServiceScopeFactory serviceScopeFactory,
        InvoiceScannerConfiguration configuration,
        ILogger<InvoiceScannerBackgroundService> logger)
    {
        _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _currentIntervalSeconds = configuration.ScanIntervalSeconds;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // When disabled, the method returns at once, so no refresh and no scan runs for the life
        // of the host.
        if (!_configuration.Enabled)
        {
            _logger.LogInformation("Invoice Scanner Background Service is disabled");
            return;
        }

        await RefreshConfigurationAsync();
        _logger.LogInformation("Invoice Scanner Background Service started. Scan interval: {Interval} seconds", _currentIntervalSeconds);

        if (_configuration.RunOnStartup)
        {
            // The startup cycle runs outside the loop's try block; RunScanCycleAsync itself
            // catches failures of the plugin scan.
            await RunScanCycleAsync(stoppingToken);
        }

        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                // Cancellation during the wait throws OperationCanceledException, which ends the
                // loop through the break below instead of running one more cycle.
                await Task.Delay(TimeSpan.FromSeconds(_currentIntervalSeconds), stoppingToken);

                if (!stoppingToken.IsCancellationRequested)
                {
                    await RunScanCycleAsync(stoppingToken);
                    _cycleCount++;
                    // The refresh happens only after a timed cycle completes, so a new interval
                    // applies from the next wait.
                    if (_cycleCount >= CONFIG_REFRESH_CYCLES)
                    {
                        await RefreshConfigurationAsync();
                        _cycleCount = 0;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                // Other failures are logged and the loop goes back to waiting, so one bad cycle
                // does not stop the service.
                _logger.LogError(ex, "Unexpected error in Invoice Scanner Background Service");
            }
        }

        _logger.LogInformation("Invoice Scanner Background Service stopped");
    }

    private async Task RefreshConfigurationAsync()
    {
        try
        {
            using var scope = _serviceScopeFactory.CreateScope();
            // GetService returns null when the configuration service is not registered, and the
            // current interval is then kept without any log entry.
            var scheduleConfigService = scope.ServiceProvider.GetService<IBackgroundServiceConfigurationService>();
            if (scheduleConfigService != null)
            {
                // Called with the default token, so stopping the host does not cancel a refresh in
                // progress.
                var scheduleConfig = await scheduleConfigService.GetConfigurationAsync(default);
                var newInterval = BackgroundServiceConfiguration.ClampInterval(scheduleConfig.ScannerIntervalSeconds);
                if (newInterval != _currentIntervalSeconds)
                {
                    _logger.LogInformation(
                        "Invoice Scanner interval changed: {OldInterval}s -> {NewInterval}s",
                        _currentIntervalSeconds, newInterval);
                    _currentIntervalSeconds = newInterval;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to refresh Invoice Scanner configuration from database, using current settings");
        }
    }

    private async Task RunScanCycleAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Starting invoice scan cycle");

        var cycleStartTime = DateTime.UtcNow;
        var totalFound = 0;
        var totalProcessed = 0;
        var totalFailed = 0;
        var allErrors = new List<string>();

        // Run plugin scanners
        using (var scope = _serviceScopeFactory.CreateScope())
        {
            var pluginManager = scope.ServiceProvider.GetService<IPluginManager>();
            if (pluginManager != null)
            {
                try
                {
                    _logger.LogInformation("Running plugin scanners...");
                    var results = await pluginManager.ScanAllPluginsAsync(cancellationToken);
                    
                    foreach (var result in results)
                    {
                        // Found is derived rather than reported: a result with 3 processed and 1
                        // failed adds 4 to Found, 3 to Processed and 1 to Failed.
                        totalFound += result.InvoicesProcessed + result.InvoicesFailed;
                        totalProcessed += result.InvoicesProcessed;
                        totalFailed += result.InvoicesFailed;
                        allErrors.AddRange(result.Errors);
                    }
                    
                    _logger.LogInformation(
                        "Plugin scanners completed. Processed: {Processed}, Failed: {Failed}",
                        results.Sum(r => r.InvoicesProcessed),
                        results.Sum(r => r.InvoicesFailed)
                    );
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error running plugin scanners");
                    // A scan that throws counts as a single failure, whatever number of invoices
                    // it had reached, and its message joins the cycle's error list.
                    totalFailed++;
                    allErrors.Add($"Plugin scanners: {ex.Message}");
                }
            }
            else
            {
                // With no plugin manager registered, the cycle still logs a summary with every
                // total at zero.
                _logger.LogWarning("Plugin manager not available - no scanners executed");
            }
        }

        var cycleDuration = DateTime.UtcNow - cycleStartTime;
        
        // The mm\:ss format prints only the minutes and seconds components of the duration.
        _logger.LogInformation(
            "Scan cycle completed in {Duration:mm\\:ss}. Total - Found: {Found}, Processed: {Processed}, Failed: {Failed}, Errors: {ErrorCount}",
            cycleDuration,
            totalFound,
            totalProcessed,
            totalFailed,
            allErrors.Count
        );

        if (allErrors.Any())
        {
            _logger.LogWarning("Scan cycle completed with {ErrorCount} error(s)", allErrors.Count);
        }
    }

    /// <summary>
    /// Base StopAsync signals stoppingToken and waits for ExecuteAsync to leave its loop.
    /// </summary>
    public override async Task StopAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Invoice Scanner Background Service is stopping");
        await base.StopAsync(cancellationToken);
    }
}
