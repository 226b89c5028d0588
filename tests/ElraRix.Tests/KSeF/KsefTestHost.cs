using ElraRix.Data;
using ElraRix.KSeF;
using ElraRix.KSeF.Services;
using ElraRix.Sender;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Tests.KSeF;

/// <summary>
/// The KSeF services as MauiProgram wires them (AddKsefWorkerServices, AddLicensing,
/// AddKsefServices with automatic re-authorisation, AddInvoiceSenderServices) on a new, migrated
/// database, with an active KSeF configuration for <see cref="Nip"/>.
/// </summary>
public sealed class KsefTestHost : IDisposable
{
    public const string Nip = "5261040828";

    static KsefTestHost()
    {
        // One in-process KSeF server state folder for the whole test run.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("KSEF_STUB_STATE_DIR")))
        {
            Environment.SetEnvironmentVariable("KSEF_STUB_STATE_DIR", Directory.CreateTempSubdirectory("elrarix-ksef-server-").FullName);
        }
    }

    public string Dir { get; } = Directory.CreateTempSubdirectory("elrarix-ksef-").FullName;
    public ServiceProvider Services { get; }

    public KsefTestHost()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Licensing:LicenseFilePath"] = Path.Combine(Dir, "license.lic")
        }).Build();
        var connString = $"User=SYSDBA;Password=masterkey;Database={Path.Combine(Dir, "ksef_test.fdb")};DataSource=localhost;Port=3050;Dialect=3;Charset=UTF8";
        Services = new ServiceCollection()
            .AddLogging()
            .AddKsefWorkerServices(connString)
            .AddLicensing(configuration)
            .AddKsefServices(KsefEnvironmentConfig.ApiUrl, enableAutoReauthorization: true)
            .AddInvoiceSenderServices(enableBackgroundService: true, useMauiManualStart: true)
            .BuildServiceProvider();

        using (var db = Db())
        {
            db.Database.Migrate();
        }
        Get<IKsefConfigurationService>().SaveConfigurationAsync(new KsefConfiguration
        {
            ContextType = KsefContextType.Nip,
            Nip = Nip
        }).GetAwaiter().GetResult();
    }

    public T Get<T>() where T : notnull => Services.CreateScope().ServiceProvider.GetRequiredService<T>();

    public KsefDbContext Db() => Services.GetRequiredService<IDbContextFactory<KsefDbContext>>().CreateDbContext();

    /// <summary>A KSeF token as the in-process server issues them for a NIP.</summary>
    public static string TokenFor(string nip) => $"20260101-EC-0A1B2C3D4E-5F6A7B8C9D-11|nip-{nip}|{Guid.NewGuid():N}";

    /// <summary>Signs in with a remembered token profile that allows automatic re-authorisation.</summary>
    public async Task<AuthenticationResult> SignInWithTokenAsync()
        => await Get<IKsefAuthorizationOrchestrator>().AuthenticateWithTokenAsync(
            TokenFor(Nip), Nip, global::KSeF.Client.Core.Models.Authorization.AuthenticationTokenContextIdentifierType.Nip,
            rememberCredentials: true, allowAutoReauthorization: true, profileName: "Profil testowy");

    public void Dispose()
    {
        Services.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(Dir, true);
    }
}
