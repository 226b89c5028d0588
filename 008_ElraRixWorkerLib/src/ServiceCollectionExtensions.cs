using ElraRix.Data;
using ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin;
using ElraRix.WorkerLib.Processor;
using ElraRix.WorkerLib.Scanners;
using ElraRix.WorkerLib.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.WorkerLib;

/// <summary>
/// Rejestracja usług biblioteki WorkerLib
/// </summary>
public static class KsefWorkerServiceCollectionExtensions
{
    /// <summary>
    /// Rejestruje fabrykę KsefDbContext (Firebird), serwisy konfiguracji, dashboard, logger błędów,
    /// procesor faktur i menedżer pluginów (singleton)
    /// </summary>
    public static IServiceCollection AddKsefWorkerServices(this IServiceCollection services, string connectionString)
    {
        services.AddDbContextFactory<KsefDbContext>(options => options.UseFirebird(connectionString));

        services.AddScoped<IKsefConfigurationService, KsefConfigurationService>();
        services.AddScoped<ISellerConfigurationService, SellerConfigurationService>();
        services.AddScoped<IKsefOfflineCertificateService, KsefOfflineCertificateService>();
        services.AddScoped<IPluginConfigurationService, PluginConfigurationService>();
        services.AddScoped<IBackgroundServiceConfigurationService, BackgroundServiceConfigurationService>();
        services.AddScoped<IDashboardService, DashboardService>();
        services.AddScoped<IInvoiceErrorLogger, InvoiceErrorLogger>();
        services.AddScoped<IKsefInvoiceProcessor, KsefInvoiceProcessor>();

        // One plug-in manager for the whole application: the scanner resolves it from a new scope
        // each cycle and MauiProgram loads the plug-ins in a throw-away scope.
        services.AddSingleton<IPluginManager, PluginManager>();

        // Import plug-ins: the loader keeps the load contexts of external plug-ins, so it is shared
        // like the manager; the JPK_FA plug-in resolves its parser from a new scope per scan.
        services.AddSingleton<IPluginLoader, PluginLoader>();
        services.AddSingleton<BuiltInPluginRegistrationService>();
        services.AddScoped<JpkFaXmlParser>();

        return services;
    }
}
