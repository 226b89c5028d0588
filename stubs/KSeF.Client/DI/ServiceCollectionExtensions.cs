// Stand-in for the KSeF.Client library (KSeF.Client.DI): registration of the clients and the cryptography service.
using KSeF.Client.Api.Services;
using KSeF.Client.Clients;
using KSeF.Client.Core.Interfaces;
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;
using Microsoft.Extensions.DependencyInjection;

namespace KSeF.Client.DI;

/// <summary>Opcje klienta KSeF.</summary>
public class KSeFClientOptions
{
    /// <summary>Adres środowiska KSeF (używany w adresach UPO).</summary>
    public string BaseUrl { get; set; } = string.Empty;
}

/// <summary>Rejestracja klienta KSeF w kontenerze DI.</summary>
public static class ServiceCollectionExtensions
{
    /// <summary>Rejestruje IKSeFClient, IAuthorizationClient i IAuthCoordinator.</summary>
    public static IServiceCollection AddKSeFClient(this IServiceCollection services, Action<KSeFClientOptions> configure)
    {
        var options = new KSeFClientOptions();
        configure(options);
        services.AddSingleton(options);
        services.AddSingleton<IKSeFClient, KSeFClient>();
        services.AddSingleton<IAuthorizationClient, AuthorizationClient>();
        services.AddSingleton<IAuthCoordinator, AuthCoordinator>();
        return services;
    }

    /// <summary>Rejestruje ICryptographyService jako singleton.</summary>
    public static IServiceCollection AddCryptographyClient(this IServiceCollection services, CryptographyServiceWarmupMode mode = CryptographyServiceWarmupMode.Lazy)
    {
        services.AddSingleton<ICryptographyService>(_ => new CryptographyService(mode));
        return services;
    }
}
