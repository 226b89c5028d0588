/*
 * Builds the worker's service graph on a fresh temporary folder that holds the database file and
 * the licence path. The constructor sets up configuration, registers the services and migrates the
 * schema before any test uses them. Dispose releases everything and deletes the folder.
 */
using ElraRix.Data;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Tests.Worker;

/// <summary>
/// The WorkerLib services as MauiProgram wires them (AddKsefWorkerServices + AddLicensing) on a
/// new, migrated database in a temporary folder.
/// </summary>
public sealed class WorkerTestHost : IDisposable
{
    /// <summary>
    /// Each host gets its own uniquely named folder, so tests can run side by side without sharing
    /// files.
    /// </summary>
    public string Dir { get; } = Directory.CreateTempSubdirectory("elrarix-worker-").FullName;
    public ServiceProvider Services { get; }

    public WorkerTestHost(bool requireLicense = false)
    {
        // These in-memory keys are what AddLicensing reads. bool.ToString gives "True" or "False".
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Licensing:RequireLicense"] = requireLicense.ToString(),
            ["Licensing:LicenseFilePath"] = Path.Combine(Dir, "license.lic")
        }).Build();
        var connString = $"User=SYSDBA;Password=masterkey;Database={Path.Combine(Dir, "ksef_test.fdb")};DataSource=localhost;Port=3050;Dialect=3;Charset=UTF8";
        Services = new ServiceCollection()
            .AddLogging()
            .AddKsefWorkerServices(connString)
            .AddLicensing(configuration)
            .BuildServiceProvider();

        // The schema is migrated once here so that services find their tables. The context is
        // disposed straight away.
        using var db = Services.GetRequiredService<IDbContextFactory<KsefDbContext>>().CreateDbContext();
        db.Database.Migrate();
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// Each call returns a new context, which the caller must dispose.
    /// </summary>
    public KsefDbContext Db() => Get<IDbContextFactory<KsefDbContext>>().CreateDbContext();

    public void Dispose()
    {
        Services.Dispose();
        // Pooled connections are cleared before the recursive delete so no open handle blocks
        // removing the folder.
        SqliteConnection.ClearAllPools();
        Directory.Delete(Dir, true);
    }
}
