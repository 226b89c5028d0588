using ElraRix.WorkerLib.Email.BackgroundServices;
using ElraRix.WorkerLib.Email.Services;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.WorkerLib;

/// <summary>
/// Rejestracja usług modułu email
/// </summary>
public static class EmailServiceCollectionExtensions
{
    /// <summary>
    /// Rejestruje serwisy konfiguracji SMTP, kolejki i wysyłki email; przy
    /// <paramref name="enableBackgroundProcessing"/> także EmailSenderBackgroundService jako singleton
    /// (uruchamia go BackgroundServiceManager). Wymaga fabryki KsefDbContext (AddKsefWorkerServices).
    /// </summary>
    /// <param name="services">Kolekcja usług</param>
    /// <param name="enableBackgroundProcessing">Czy rejestrować wysyłkę w tle</param>
    /// <param name="enableAutoScanning">Przyjmowany dla zgodności; moduł email nie ma automatycznego skanowania</param>
    public static IServiceCollection AddEmailServices(this IServiceCollection services, bool enableBackgroundProcessing, bool enableAutoScanning)
    {
        services.AddScoped<IEmailConfigurationService, EmailConfigurationService>();
        services.AddScoped<IEmailQueueService, EmailQueueService>();
        services.AddScoped<IEmailSenderService, EmailSenderService>();

        if (enableBackgroundProcessing)
        {
            services.AddSingleton<EmailSenderBackgroundService>();
        }

        return services;
    }
}
