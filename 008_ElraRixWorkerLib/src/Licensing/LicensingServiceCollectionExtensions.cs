using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Rejestracja usług licencjonowania
/// </summary>
public static class LicensingServiceCollectionExtensions
{
    /// <summary>
    /// Rejestruje LicenseEncryptionService, LicenseStorageService i LicenseService (singletony)
    /// z ustawieniami z sekcji "Licensing" (RequireLicense, ShowLicensingUI, LicenseFilePath)
    /// </summary>
    public static IServiceCollection AddLicensing(this IServiceCollection services, IConfiguration configuration)
    {
        var options = configuration.GetSection(LicensingOptions.SectionName).Get<LicensingOptions>() ?? new LicensingOptions();
        services.AddSingleton(options);
        services.AddSingleton<ILicenseEncryptionService, LicenseEncryptionService>();
        services.AddSingleton<ILicenseStorageService, LicenseStorageService>();
        services.AddSingleton<ILicenseService, LicenseService>();
        return services;
    }
}
