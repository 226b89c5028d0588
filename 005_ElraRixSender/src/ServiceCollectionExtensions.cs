using ElraRix.Sender.Services;
using ElraRix.Sender.BackgroundServices;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Sender;

/// <summary>
/// Rozszerzenia dla IServiceCollection do rejestracji usług wysyłki faktur
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Dodaje usługi związane z wysyłaniem faktur KSeF
    /// </summary>
    /// <param name="services">Kolekcja usług</param>
    /// <param name="enableBackgroundService">Czy włączyć usługę w tle (domyślnie true)</param>
    /// <param name="useMauiManualStart">Czy używać ręcznego uruchamiania dla .NET MAUI (domyślnie false)</param>
    /// <returns>Kolekcja usług</returns>
    public static IServiceCollection AddInvoiceSenderServices(this IServiceCollection services, 
        bool enableBackgroundService = true, bool useMauiManualStart = false)
    {
        // Rejestracja serwisu przetwarzania faktur
        services.AddScoped<IInvoiceProcessorService, InvoiceProcessorService>();

        // Rejestracja usługi w tle tylko jeśli jest włączona
        if (enableBackgroundService)
        {
            // When manual start is chosen the service is only registered as a singleton, so the
            // host never starts it; the caller must resolve it and start it. Both branches depend
            // on IInvoiceProcessorService being registered above.
            if (useMauiManualStart)
            {
                // Dla .NET MAUI - ręczne uruchamianie jako Singleton
                services.AddSingleton<InvoiceSenderBackgroundService>();
            }
            else
            {
                // Dla konsoli/ASP.NET Core - automatyczne uruchamianie
                services.AddHostedService<InvoiceSenderBackgroundService>();
            }
        }

        // When enableBackgroundService is false only the processor service is added, and nothing
        // runs on a schedule.
        return services;
    }
}
