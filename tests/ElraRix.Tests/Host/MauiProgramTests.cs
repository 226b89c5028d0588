/*
 * Runs the application's real startup with HOME set to a temporary folder and checks the result
 * end to end. The database file is created and migrated, and the built-in scanner plugin row is
 * registered. Every service injected into a component resolves, and the three background workers
 * start and then stop through the manager. Environment variables apply to the whole process, so
 * the collection disables parallel runs, and the outer finally restores them and deletes the
 * folder.
 */
using System.Reflection;
using ElraRix.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace ElraRix.Tests.Host;

/// <summary>
/// Changes HOME for the whole process, so it runs alone.
/// </summary>
[CollectionDefinition(nameof(HostCollection), DisableParallelization = true)]
public class HostCollection
{
}

/// <summary>
/// The program's start (MauiProgram.CreateMauiApp) in a scratch HOME, and the exit's stop of the workers.
/// </summary>
[Collection(nameof(HostCollection))]
public class MauiProgramTests
{
    [Fact]
    public async Task CreateMauiApp_MigratesRegistersPluginResolvesPageServicesAndStopsWorkers()
    {
        var home = Directory.CreateTempSubdirectory("elrarix-host-").FullName;
        // ApplicationData and MyDocuments resolve only to folders that exist.
        Directory.CreateDirectory(Path.Combine(home, ".config"));
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        var previousHome = Environment.GetEnvironmentVariable("HOME");
        var previousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("HOME", home);
        // With XDG_CONFIG_HOME cleared, .NET on Unix derives ApplicationData from HOME/.config,
        // which is where the test expects the database.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        try
        {
            var app = MauiProgram.CreateMauiApp();
            try
            {
                // Startup itself must create the database file under the application's folder in
                // the scratch config directory.
                Assert.True(File.Exists(Path.Combine(home, ".config", "ElraRix-Test", "ksef_test.fdb")));
                await using (var db = await app.Services.GetRequiredService<IDbContextFactory<KsefDbContext>>().CreateDbContextAsync())
                {
                    Assert.Empty(await db.Database.GetPendingMigrationsAsync());
                    // A single plugin row on a fresh database shows startup registers the built-in
                    // plugin exactly once.
                    var plugin = Assert.Single(await db.ScannerPluginConfigurations.ToListAsync());
                    Assert.Equal("JpkFaXmlPlugin", plugin.PluginName);
                    Assert.True(plugin.IsBuiltIn);
                }

                // Every [Inject] of every page and component of ElraRix.Shared resolves in a scope, as a page gets it.
                var injected = typeof(ElraRix.Shared.Routes).Assembly.GetTypes()
                    .Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.IsAbstract)
                    .SelectMany(t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(p => p.GetCustomAttribute<InjectAttribute>() is not null)
                    .Select(p => p.PropertyType)
                    .Distinct()
                    .ToList();
                Assert.NotEmpty(injected);
                using (var scope = app.Services.CreateScope())
                {
                    foreach (var type in injected)
                    {
                        // Resolving inside a scope matches how a page receives scoped services.
                        // The failure message names the type that is missing.
                        Assert.True(scope.ServiceProvider.GetService(type) is not null, $"{type} is not registered");
                    }
                }

                // The workers that CreateMauiApp starts in the background stop when the manager stops them.
                var workers = new BackgroundService[]
                {
                    app.Services.GetRequiredService<ElraRix.WorkerLib.InvoiceScannerBackgroundService>(),
                    app.Services.GetRequiredService<ElraRix.Sender.BackgroundServices.InvoiceSenderBackgroundService>(),
                    app.Services.GetRequiredService<ElraRix.WorkerLib.Email.BackgroundServices.EmailSenderBackgroundService>(),
                };
                var deadline = DateTime.UtcNow.AddSeconds(30);
                // ExecuteTask is set once a worker's StartAsync has run, so the test waits up to
                // 30 s for all three workers to start.
                while (workers.Any(w => w.ExecuteTask is null) && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(100);
                }
                // A null ExecuteTask counts as a failure through ?? true, so each worker must have
                // started and still be running.
                Assert.All(workers, w => Assert.False(w.ExecuteTask?.IsCompleted ?? true));

                // Stopping through the manager must complete every worker's task and cancel the
                // shared token source, as the two checks below assert.
                await app.Services.GetRequiredService<ElraRix.Services.BackgroundServiceManager>().StopAllServicesAsync();

                Assert.All(workers, w => Assert.True(w.ExecuteTask!.IsCompleted));
                Assert.True(app.Services.GetRequiredService<BackgroundServiceCancellationTokenSource>().CancellationTokenSource.IsCancellationRequested);
            }
            finally
            {
                // The app is disposed before the outer finally runs, so its services release the
                // database file before the folder is deleted.
                app.Dispose();
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", previousHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfigHome);
            SqliteConnection.ClearAllPools();
            Directory.Delete(home, true);
        }
    }
}
