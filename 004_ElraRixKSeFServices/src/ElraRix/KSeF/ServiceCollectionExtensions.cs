using KSeF.Client.Api.Services;
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.DI;
using ElraRix.Data;
using ElraRix.KSeF.Services;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ElraRix.KSeF;

/// <summary>
/// Extension methods do rejestracji wszystkich serwisów KSeF
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Rejestruje wszystkie serwisy potrzebne do integracji z KSeF
    /// </summary>
    /// <param name="services">Service collection</param>
    /// <param name="ksefEnvironmentUrl">URL środowiska KSeF (Test/Demo/Prod)</param>
    /// <param name="authContextProvider">Opcjonalny provider kontekstu autoryzacji - jeśli podany, włącza auto-reautoryzację</param>
    /// <returns>Service collection dla chain calls</returns>
    /// <exception cref="ArgumentException">Gdy ksefEnvironmentUrl jest null lub pusty</exception>
    public static IServiceCollection AddKsefServices(
        this IServiceCollection services,
        string ksefEnvironmentUrl,
        Func<IServiceProvider, Func<Task<KsefAuthenticationContext>>>? authContextProvider = null)
    {
        // Only the string overload validates the URL; the provider-based overload passes whatever
        // its delegate returns straight to the client options.
        if (string.IsNullOrWhiteSpace(ksefEnvironmentUrl))
        {
            throw new ArgumentException("URL środowiska KSeF nie może być pusty", nameof(ksefEnvironmentUrl));
        }

        // Eksplicytnie zarejestruj KSeF Client z URL środowiska
        services.InitKsefClient(ksefEnvironmentUrl);

        // Zarejestruj serwis autentykacji
        services.AddScoped<IKsefAuthenticationService, KsefAuthenticationService>();

        // Zarejestruj orchestrator
        services.AddScoped<IKsefAuthorizationOrchestrator, KsefAuthorizationOrchestrator>();

        // Jeśli authContextProvider jest podany, zarejestruj z auto-reautoryzacją
        if (authContextProvider != null)
        {
            // A factory registration is needed because the extra context-provider argument cannot
            // be resolved from the container; the delegate is built once per scope.
            services.AddScoped<IKsefInvoiceSenderService>(sp =>
            {
                // The outer delegate receives the scoped provider, so anything it resolves lives
                // as long as this sender instance.
                var contextProvider = authContextProvider(sp);
                return new KsefInvoiceSenderService(
                    sp.GetRequiredService<global::KSeF.Client.Core.Interfaces.Clients.IKSeFClient>(),
                    sp.GetRequiredService<IKsefAuthorizationOrchestrator>(),
                    sp.GetRequiredService<IDbContextFactory<KsefDbContext>>(),
                    sp.GetRequiredService<global::KSeF.Client.Core.Interfaces.Services.ICryptographyService>(),
                    sp.GetRequiredService<ISellerConfigurationService>(),
                    sp.GetRequiredService<ILicenseService>(),
                    sp.GetRequiredService<ILogger<KsefInvoiceSenderService>>(),
                    contextProvider);
            });
        }
        else
        {
            // Bez auto-reautoryzacji
            services.AddScoped<IKsefInvoiceSenderService, KsefInvoiceSenderService>();
        }

        // Zarejestruj serwis wizualizacji
        services.AddScoped<IKsefVisualizationService, KsefVisualizationService>();

        // Returning the same collection lets registrations be chained.
        return services;
    }

    /// <summary>
    /// Rejestruje wszystkie serwisy potrzebne do integracji z KSeF z opcjonalną auto-reautoryzacją
    /// </summary>
    /// <param name="services">Service collection</param>
    /// <param name="ksefEnvironmentUrl">URL środowiska KSeF</param>
    /// <param name="enableAutoReauthorization">Czy włączyć automatyczną reautoryzację (używa IKsefConfigurationService)</param>
    /// <returns>Service collection dla chain calls</returns>
    public static IServiceCollection AddKsefServices(
        this IServiceCollection services,
        string ksefEnvironmentUrl,
        bool enableAutoReauthorization)
    {
        // With false, null is passed, so the sender is registered by type and gets no context
        // provider at all.
        return services.AddKsefServices(
            ksefEnvironmentUrl,
            enableAutoReauthorization ? sp => CreateAutoReauthorizationContextProvider(sp) : null);
    }

    /// <summary>
    /// Rejestruje wszystkie serwisy potrzebne do integracji z KSeF
    /// </summary>
    /// <param name="services">Service collection</param>
    /// <param name="environmentUrlProvider">Provider URL środowiska z parametrów</param>
    /// <param name="authContextProvider">Opcjonalny provider kontekstu autoryzacji - jeśli podany, włącza auto-reautoryzację</param>
    /// <returns>Service collection dla chain calls</returns>
    public static IServiceCollection AddKsefServices(
        this IServiceCollection services,
        Func<IServiceProvider, string> environmentUrlProvider,
        Func<IServiceProvider, Func<Task<KsefAuthenticationContext>>>? authContextProvider = null)
    {
        if (environmentUrlProvider == null)
        {
            throw new ArgumentNullException(nameof(environmentUrlProvider));
        }

        // Pobierz URL środowiska z providera
        var sp = services.BuildServiceProvider();
        // The URL is read from a provider built from the registrations made so far, so services
        // registered after this call are not visible to the delegate.
        var ksefEnvironmentUrl = environmentUrlProvider(sp);

        // Eksplicytnie zarejestruj KSeF Client z URL środowiska
        services.InitKsefClient(ksefEnvironmentUrl);

        // Zarejestruj serwis autentykacji
        services.AddScoped<IKsefAuthenticationService, KsefAuthenticationService>();

        // Zarejestruj orchestrator
        services.AddScoped<IKsefAuthorizationOrchestrator, KsefAuthorizationOrchestrator>();

        // Jeśli authContextProvider jest podany, zarejestruj z auto-reautoryzacją
        if (authContextProvider != null)
        {
            // Same factory shape as the string overload; the lambda parameter is named differently
            // so it does not shadow the provider built above.
            services.AddScoped<IKsefInvoiceSenderService>(sp2 =>
            {
                var contextProvider = authContextProvider(sp2);
                return new KsefInvoiceSenderService(
                    sp2.GetRequiredService<global::KSeF.Client.Core.Interfaces.Clients.IKSeFClient>(),
                    sp2.GetRequiredService<IKsefAuthorizationOrchestrator>(),
                    sp2.GetRequiredService<IDbContextFactory<KsefDbContext>>(),
                    sp2.GetRequiredService<global::KSeF.Client.Core.Interfaces.Services.ICryptographyService>(),
                    sp2.GetRequiredService<ISellerConfigurationService>(),
                    sp2.GetRequiredService<ILicenseService>(),
                    sp2.GetRequiredService<ILogger<KsefInvoiceSenderService>>(),
                    contextProvider);
            });
        }
        else
        {
            // Bez auto-reautoryzacji
            services.AddScoped<IKsefInvoiceSenderService, KsefInvoiceSenderService>();
        }

        // Zarejestruj serwis wizualizacji
        services.AddScoped<IKsefVisualizationService, KsefVisualizationService>();

        return services;
    }

    /// <summary>
    /// Tworzy provider kontekstu autoryzacji dla auto-reautoryzacji z IKsefConfigurationService
    /// </summary>
    private static Func<Task<KsefAuthenticationContext>> CreateAutoReauthorizationContextProvider(IServiceProvider sp)
    {
        // The returned delegate runs on every call, so the assembly scan and reflection below
        // repeat each time a context is requested.
        return async () => {
            // Every failure path returns null instead of throwing, so callers must treat a null
            // context as "no re-authorization".
            try
            {
                // Szukamy IKsefConfigurationService w aplikacji (interfejs musi być zaimplementowany przez aplikację)
                var configurationServiceType = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == "IKsefConfigurationService" && t.IsInterface);

                // The interface is matched by simple name only, so the first type named
                // IKsefConfigurationService in any loaded assembly wins, whatever its namespace.
                if (configurationServiceType == null)
                {
                    var logger = sp.GetService<ILogger<IKsefInvoiceSenderService>>();
                    logger?.LogWarning("IKsefConfigurationService nie znaleziono - automatyczna reautoryzacja wyłączona");
                    return null!;
                }

                // A found interface with no registration behaves the same as a missing interface,
                // apart from the warning text.
                var configService = sp.GetService(configurationServiceType);
                if (configService == null)
                {
                    var logger = sp.GetService<ILogger<IKsefInvoiceSenderService>>();
                    logger?.LogWarning("IKsefConfigurationService nie jest zarejestrowany - automatyczna reautoryzacja wyłączona");
                    return null!;
                }

                // Pobierz metodę GetActiveConfigurationAsync używając refleksji
                var getActiveConfigMethod = configurationServiceType.GetMethod("GetActiveConfigurationAsync");
                // Missing method, non-Task result or null result all end silently without logging,
                // unlike the two cases above.
                if (getActiveConfigMethod == null)
                {
                    return null!;
                }

                var configTask = getActiveConfigMethod.Invoke(configService, null) as Task;
                if (configTask == null)
                {
                    return null!;
                }

                // Awaiting first lets any exception from the configuration call reach the catch
                // below instead of surfacing through Result.
                await configTask;
                // Result is read by reflection because the task's generic argument is not known at
                // compile time.
                var configResult = configTask.GetType().GetProperty("Result")?.GetValue(configTask);

                if (configResult == null)
                {
                    return null!;
                }

                // Wyciągnij właściwości przez refleksję
                var contextTypeProperty = configResult.GetType().GetProperty("ContextType");
                var nipProperty = configResult.GetType().GetProperty("Nip");
                var internalIdProperty = configResult.GetType().GetProperty("InternalId");

                // All three properties must exist even though only one of Nip or InternalId is
                // used for a given context type.
                if (contextTypeProperty == null || nipProperty == null || internalIdProperty == null)
                {
                    return null!;
                }

                var contextType = contextTypeProperty.GetValue(configResult);
                var nip = nipProperty.GetValue(configResult) as string;
                var internalId = internalIdProperty.GetValue(configResult) as string;

                // Any context type whose numeric value is not 0 is treated as InternalId.
                var isNip = Convert.ToInt32(contextType) == 0; // 0 = Nip
                var contextValue = isNip ? nip : internalId;

                // An empty identifier for the chosen type yields no context rather than one with a
                // blank value.
                if (string.IsNullOrWhiteSpace(contextValue))
                {
                    return null!;
                }

                return new KsefAuthenticationContext
                {
                    ContextValue = contextValue,
                    ContextType = isNip ? global::KSeF.Client.Core.Models.Authorization.AuthenticationTokenContextIdentifierType.Nip : global::KSeF.Client.Core.Models.Authorization.AuthenticationTokenContextIdentifierType.InternalId
                };
            }
            catch (Exception ex)
            {
                // Reflection failures, including type-load errors from the assembly scan, end up
                // here and are logged as errors.
                var logger = sp.GetService<ILogger<IKsefInvoiceSenderService>>();
                logger?.LogError(ex, "Błąd podczas pobierania kontekstu autoryzacji dla auto-reautoryzacji");
                return null!;
            }
        };
    }

    /// <summary>
    /// Inicjalizuje KSeF Client z konkretnym URL środowiska
    /// </summary>
    private static IServiceCollection InitKsefClient(
        this IServiceCollection services,
        string ksefEnvironmentUrl)
    {
        // Dodaj KSeF klienta
        services.AddKSeFClient(options =>
        {
            // The URL string is passed as given with no normalisation.
            options.BaseUrl = ksefEnvironmentUrl;
        });

        // Dodaj serwis kryptografii
        services.AddCryptographyClient(CryptographyServiceWarmupMode.NonBlocking);

        return services;
    }
}
