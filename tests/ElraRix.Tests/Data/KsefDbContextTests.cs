/*
 * Checks that the data context, built from a factory over a new database file, applies every
 * migration and stores and reloads each entity kind with its defaults. Each test runs on its own
 * temporary directory and service provider, created in the constructor. MigratedAsync migrates
 * through one short-lived context and then returns a second one. The tests write through one
 * context and read through a new one, so the values asserted come from the database and not from
 * the change tracker. Dispose removes the provider, the connection pools and the directory.
 */
using ElraRix.Data;
using ElraRix.Data.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Tests.Data;

/// <summary>
/// KsefDbContext on a new database file, registered as the program does
/// (AddDbContextFactory + UseFirebird with a Firebird connection string).
/// </summary>
public sealed class KsefDbContextTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets a separate
    /// directory and database file.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("elrarix-data-").FullName;
    private readonly ServiceProvider _services;
    private readonly IDbContextFactory<KsefDbContext> _factory;

    public KsefDbContextTests()
    {
        // The database path sits inside _dir, so deleting that directory in Dispose also removes
        // the database.
        var connString = $"User=SYSDBA;Password=masterkey;Database={Path.Combine(_dir, "ksef_test.fdb")};DataSource=localhost;Port=3050;Dialect=3;Charset=UTF8;ServerType=1;ClientLibrary=fbclient.dll";
        // A factory is registered instead of a single context so that each step can create and
        // dispose its own context, as the write-then-read pattern needs.
        _services = new ServiceCollection().AddDbContextFactory<KsefDbContext>(o => o.UseFirebird(connString)).BuildServiceProvider();
        _factory = _services.GetRequiredService<IDbContextFactory<KsefDbContext>>();
    }

    public void Dispose()
    {
        // The provider is disposed before the directory is deleted, so the connections it owns are
        // released before their file is removed.
        _services.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private async Task<KsefDbContext> MigratedAsync()
    {
        // The migrating context is disposed before a new one is returned, so the caller starts
        // with an empty change tracker.
        await using (var db = await _factory.CreateDbContextAsync())
            await db.Database.MigrateAsync();
        return await _factory.CreateDbContextAsync();
    }

    [Fact]
    public async Task Migrate_NewDatabase_AppliesAllMigrationsWithNoPendingModelChanges()
    {
        await using var db = await MigratedAsync();

        // Comparing the full list of known migrations with the applied list shows that none was
        // skipped. The model-change check then shows that the last migration's snapshot matches
        // the current entity mapping.
        Assert.Equal(db.Database.GetMigrations(), await db.Database.GetAppliedMigrationsAsync());
        // The newest migration is pinned by name, so adding a migration fails this test until the
        // expected name is updated.
        Assert.Equal("20260124110742_AddLicenseStorage", (await db.Database.GetAppliedMigrationsAsync()).Last());
        Assert.False(db.Database.HasPendingModelChanges());
    }

    [Fact]
    public async Task EveryEntity_IsSavedAndReadBack()
    {
        await using (var db = await MigratedAsync())
        {
            // The session token is added through the parent's collection, so saving the
            // credentials must also insert the child row with its foreign key.
            var credentials = new KsefAuthenticationCredentials { ProfileName = "profil", AuthenticationType = KsefAuthenticationType.Token, KsefToken = "token" };
            credentials.SessionTokens.Add(new KsefSessionToken { AccessToken = "access", RefreshToken = "refresh", RefreshTokenExpiresAt = DateTime.Now.AddDays(7) });
            var seller = new KsefSellerConfiguration { Nip = "1234567890", Nazwa = "Firma", AdresL1 = "ul. Prosta 1", StatusInfoPodatnika = TaxpayerStatus.InRestructuring };
            seller.BankAccounts.Add(new KsefBankAccount { NrRB = "PL61109010140000071219812874", RachunekWlasnyBanku = BankOwnAccountType.OwnEconomy });
            var email = new EmailConfiguration { Name = "smtp", SmtpHost = "127.0.0.1", DefaultFromEmail = "a@b.pl" };
            // All entity kinds go into one SaveChanges. The queue and archive rows reference the
            // same email configuration instance, so it is inserted once and its generated key is
            // used for both.
            db.AddRange(credentials, seller, email,
                new KsefSale { InvoiceNumber = "FV/1", BuyerName = "Nabywca", BuyerVatId = "9876543210", InvoiceIssueDate = new DateTime(2026, 1, 2) },
                new KsefConfiguration { Environment = KsefEnvironment.Demo, ContextType = KsefContextType.Nip, Nip = "1234567890" },
                new KsefInvoiceSession { SessionReference = "S-1", EncryptionKey = "key" },
                new KsefInvoiceProcessingError { FileName = "a.xml", ErrorMessage = "zły plik", SourceType = "DIRECTORY_MONITOR" },
                new KsefInvoiceProcessingError { FileName = "b.xml", ErrorMessage = "zły plik", SourceType = "DIRECTORY_MONITOR" },
                new KsefScannerPluginConfiguration { PluginName = "JPK_FA", AssemblyPath = "x.dll", ClassName = "X.Plugin", IsBuiltIn = true },
                new EmailQueue { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "Faktura", Configuration = email, Priority = EmailPriority.High },
                new EmailArchive { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "Faktura", Configuration = email, FinalStatus = EmailQueueStatus.Sent, CreatedAt = DateTime.Now },
                new BackgroundServiceConfiguration { ScannerIntervalSeconds = 90 },
                new KsefVisualizationConfiguration { OutputFolder = "/tmp/vis", AppName = "ElraRix" },
                new KsefOfflineCertificateConfiguration { ProfileName = "offline", Certificate = "C", PrivateKey = "K", ValidFrom = DateTime.Now.AddDays(-1), ValidTo = DateTime.Now.AddDays(1) },
                new LicenseStorage { LicenseId = Guid.NewGuid().ToString(), EncryptedLicense = "enc", LicenseeName = "Firma", ExpirationDate = DateTime.Today.AddYears(1), ApplicationType = 2 });
            await db.SaveChangesAsync();
        }

        await using var read = await _factory.CreateDbContextAsync();
        // Include on a fresh context proves the token row was stored and linked to its parent,
        // rather than only kept in memory.
        Assert.Equal("refresh", (await read.KsefAuthenticationCredentials.Include(c => c.SessionTokens).SingleAsync()).SessionTokens.Single().RefreshToken);
        var storedSeller = await read.KsefSellerConfigurations.Include(s => s.BankAccounts).SingleAsync();
        // KodKraju was never set on the seller, so "PL" must come from a default in the entity or
        // its mapping.
        Assert.Equal(("PL", TaxpayerStatus.InRestructuring, BankOwnAccountType.OwnEconomy), (storedSeller.KodKraju, storedSeller.StatusInfoPodatnika, storedSeller.BankAccounts.Single().RachunekWlasnyBanku));
        var sale = await read.KsefSales.SingleAsync();
        Assert.Equal(("Nabywca", "9876543210", new DateTime(2026, 1, 2)), (sale.BuyerName, sale.BuyerVatId, sale.InvoiceIssueDate));
        Assert.Equal(KsefEnvironment.Demo, (await read.KsefConfigurations.SingleAsync()).Environment);
        // IsActive was not set on the session, so true here is a default that survived the round
        // trip.
        Assert.True((await read.KsefInvoiceSessions.SingleAsync()).IsActive);
        // On a new file the database generates keys starting at 1, so the two error rows get 1 and
        // 2 in insertion order.
        Assert.Equal(new long[] { 1, 2 }, await read.KsefInvoiceProcessingErrors.OrderBy(e => e.Id).Select(e => e.Id).ToListAsync());
        // Priority was not set on the plugin row, so 100 is its default.
        Assert.Equal(100, (await read.ScannerPluginConfigurations.SingleAsync()).Priority);
        // The filter on the navigation's Name checks that the queue row's foreign key points at
        // the shared "smtp" configuration.
        Assert.Equal(EmailPriority.High, (await read.EmailQueue.Include(q => q.Configuration).SingleAsync(q => q.Configuration!.Name == "smtp")).Priority);
        Assert.Equal(EmailQueueStatus.Sent, (await read.EmailArchive.SingleAsync()).FinalStatus);
        Assert.Equal(90, (await read.BackgroundServiceConfigurations.SingleAsync(c => c.Id == 1)).ScannerIntervalSeconds);
        var vis = await read.KsefVisualizationConfigurations.SingleAsync();
        // A non-empty Guid shows the key was generated on save instead of being left at its
        // default.
        Assert.NotEqual(Guid.Empty, vis.Id);
        Assert.Equal(vis.Id, (await read.KsefVisualizationConfigurations.FindAsync(vis.Id))!.Id);
        // The validity window runs from one day before the save to one day after, so this checks
        // that both dates come back in a form IsValid accepts now.
        Assert.True((await read.KsefOfflineCertificateConfigurations.SingleAsync()).IsValid());
        Assert.Equal(2, (await read.LicenseStorage.SingleAsync()).ApplicationType);
    }

    [Fact]
    public async Task KsefSale_KeepsItsInvoiceProcessingStatus()
    {
        Guid id;
        await using (var db = await MigratedAsync())
        {
            var sale = new KsefSale { InvoiceNumber = "FV/2", ProcessingStatus = InvoiceProcessingStatus.VerificationError };
            db.KsefSales.Add(sale);
            await db.SaveChangesAsync();
            // The key is read after SaveChanges because it is only assigned when the row is
            // inserted.
            id = sale.IdKsefSale;
        }

        await using var read = await _factory.CreateDbContextAsync();
        // Filtering on the enum inside the query checks that the status is stored in a column the
        // database can match, not only mapped on read.
        var stored = await read.KsefSales.SingleAsync(s => s.ProcessingStatus == InvoiceProcessingStatus.VerificationError);
        Assert.Equal(id, stored.IdKsefSale);
        // The display text is derived from the stored status, so it shows the status was read back
        // as VerificationError.
        Assert.Equal("Błąd weryfikacji", stored.ProcessingStatusText);
    }

    [Fact]
    public async Task EmailConfiguration_WithAuthAndEncryption_IsSaved()
    {
        await using (var db = await MigratedAsync())
        {
            db.EmailConfigurations.Add(new EmailConfiguration
            {
                Name = "Biuro", SmtpHost = "127.0.0.1", SmtpPort = 2525, AuthType = SmtpAuthType.OAuth2,
                EncryptionType = SmtpEncryptionType.Ssl, OAuth2ClientId = "klient", DefaultFromEmail = "biuro@firma.pl", IsActive = true
            });
            await db.SaveChangesAsync();
        }

        await using var read = await _factory.CreateDbContextAsync();
        var stored = await read.EmailConfigurations.SingleAsync();
        // TimeoutSeconds was never set, so 30 is the default that reached the database.
        Assert.Equal((SmtpAuthType.OAuth2, SmtpEncryptionType.Ssl, "klient", 30), (stored.AuthType, stored.EncryptionType, stored.OAuth2ClientId, stored.TimeoutSeconds));
    }
}
