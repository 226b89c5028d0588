/*
 * Runs the JPK_FA import end to end on real services. Each test gets its own temporary folder and
 * database file, and a provider built with the worker and licensing registrations. The schema is
 * migrated, an active seller configuration is saved, and the built-in registration creates the
 * single plug-in row. Tests then point that row at the source folder, enable it and load plug-ins
 * through the manager. They drop XML files there, scan, and check the stored sales, the processing
 * errors and the folder each file was moved to. The helpers read and update the row that
 * InitializeAsync creates, so that setup must run first.
 */
using System.Text.Json.Nodes;
using ElraRix.Data;
using ElraRix.Utils;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;
using ElraRix.WorkerLib.Scanners;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Tests.Import;

/// <summary>
/// Import of JPK_FA files through the built-in plug-in, wired as MauiProgram wires it:
/// AddKsefWorkerServices + AddLicensing, built-in registration, plug-in manager loading enabled rows.
/// </summary>
public sealed class JpkFaImportTests : IAsyncLifetime
{
    /// <summary>
    /// Name the built-in registration gives the row. SetSourceDirectoryAsync finds the row by this
    /// name, so it can run only once in a test that renames the row.
    /// </summary>
    private const string PluginName = "JpkFaXmlPlugin";

    /// <summary>
    /// xUnit creates a new class instance for every test, so each test gets a fresh GUID folder,
    /// database file and plug-in row.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "elrarix-import-" + Guid.NewGuid().ToString("N"));
    private string SourceDir => Path.Combine(_root, "in");
    private ServiceProvider _services = null!;

    public async Task InitializeAsync()
    {
        // Must exist before the plug-in is pointed at it and before tests write files into it.
        Directory.CreateDirectory(SourceDir);
        var services = new ServiceCollection();
        services.AddLogging();
        // The database file sits inside _root, so deleting the folder in DisposeAsync also removes
        // the database.
        services.AddKsefWorkerServices($"Database={Path.Combine(_root, "ksef.fdb")}");
        services.AddLicensing(new ConfigurationBuilder().Build());
        // The licensing registration gets an empty configuration, with no keys at all.
        _services = services.BuildServiceProvider();

        await using (var db = await _services.GetRequiredService<IDbContextFactory<KsefDbContext>>().CreateDbContextAsync())
        {
            // Creates the schema in the new file before any service reads or writes rows.
            await db.Database.MigrateAsync();
        }

        using var scope = _services.CreateScope();
        // The seller settings service is resolved from a scope. Its NIP matches the Podmiot1 NIP
        // that JpkFa writes into every test document.
        await scope.ServiceProvider.GetRequiredService<ISellerConfigurationService>().SaveConfigurationAsync(new KsefSellerConfiguration
        {
            Nip = "5260250274",
            Nazwa = "Sprzedawca Testowy Sp. z o.o.",
            AdresL1 = "ul. Testowa 1, 00-001 Warszawa",
            KodKraju = "PL",
            IsActive = true
        });
        // Adds the built-in plug-in row, disabled, so every test starts with exactly one row, as
        // the registration test asserts.
        await _services.GetRequiredService<BuiltInPluginRegistrationService>().StartAsync(default);
    }

    public async Task DisposeAsync()
    {
        // The provider is disposed before its database file is deleted with the folder.
        await _services.DisposeAsync();
        Directory.Delete(_root, recursive: true);
    }

    [Fact]
    public async Task JpkFaFile_BecomesNewSalesWithValidFa3_AndIsNotImportedTwice()
    {
        // Sets the folder, enables the row and loads it, so the manager holds exactly one plug-in.
        await EnablePluginAsync();
        File.WriteAllText(Path.Combine(SourceDir, "jpk.xml"), JpkFa(ValidInvoices));
        var manager = _services.GetRequiredService<IPluginManager>();

        // One loaded plug-in gives one scan result, and the two Faktura elements in ValidInvoices
        // give two processed invoices.
        var result = Assert.Single(await manager.ScanAllPluginsAsync());
        Assert.Equal(2, result.InvoicesProcessed);
        Assert.Equal(0, result.InvoicesFailed);

        // Ordinal sort puts "FK/1/2026" before "FV/1/2026", so sales[0] is the correction and
        // sales[1] is the VAT invoice.
        var sales = await QueryAsync(db => db.KsefSales.OrderBy(s => s.InvoiceNumber).ToListAsync());
        Assert.Equal(new[] { "FK/1/2026", "FV/1/2026" }, sales.Select(s => s.InvoiceNumber));
        var validator = new XmlSchemaValidator();
        foreach (var sale in sales)
        {
            Assert.Equal(InvoiceProcessingStatus.New, sale.ProcessingStatus);
            Assert.Equal("Nabywca Sp. z o.o.", sale.BuyerName);
            Assert.Equal("1234563218", sale.BuyerVatId);
            // Every stored document must pass XmlSchemaValidator. Its error text becomes the
            // assertion message, so a failure shows why the document was refused.
            var validation = validator.ValidateWithDetails(sale.KsefXml!);
            Assert.True(validation.IsValid, validation.GetErrorMessage());
        }
        // These come from each Faktura's P_1: 2026-01-20 for the correction and 2026-01-10 for the
        // invoice.
        Assert.Equal(new DateTime(2026, 1, 20), sales[0].InvoiceIssueDate);
        Assert.Equal(new DateTime(2026, 1, 10), sales[1].InvoiceIssueDate);

        var correction = sales[0].KsefXml!;
        // KOREKTA in the JPK becomes KOR. The correction's Faktura has no date of the corrected
        // invoice, so 2026-01-10 must come from the FV/1/2026 invoice in the same file, found
        // through NrFaKorygowanej.
        Assert.Contains("<RodzajFaktury>KOR</RodzajFaktury>", correction);
        Assert.Contains("<PrzyczynaKorekty>Zwrot towaru</PrzyczynaKorekty>", correction);
        Assert.Contains("<NrFaKorygowanej>FV/1/2026</NrFaKorygowanej>", correction);
        Assert.Contains("<DataWystFaKorygowanej>2026-01-10</DataWystFaKorygowanej>", correction);
        var invoice = sales[1].KsefXml!;
        // P_18A true is written as 1 and P_6 is carried over. Both FakturaWiersz rows with P_2B
        // FV/1/2026 join that invoice, so a line numbered 2 exists.
        Assert.Contains("<P_18A>1</P_18A>", invoice);
        Assert.Contains("<P_6>2026-01-09</P_6>", invoice);
        Assert.Contains("<NrWierszaFa>2</NrWierszaFa>", invoice);

        // After a successful scan the file is moved to the Przetworzone subfolder.
        Assert.True(File.Exists(Path.Combine(SourceDir, "Przetworzone", "jpk.xml")));
        // The source folder is now empty, so a second scan counts nothing and the sale count stays
        // at 2.
        var second = Assert.Single(await manager.ScanAllPluginsAsync());
        Assert.Equal(0, second.InvoicesProcessed + second.InvoicesFailed);
        Assert.Equal(2, await QueryAsync(db => db.KsefSales.CountAsync()));
    }

    [Fact]
    public async Task MalformedFile_IsLoggedAsProcessingError_WithoutSale()
    {
        await EnablePluginAsync();
        // P_2A is never closed, so the document is not well-formed XML.
        File.WriteAllText(Path.Combine(SourceDir, "broken.xml"), "<JPK><Faktura><P_2A>FV/9</Faktura>");

        var result = Assert.Single(await _services.GetRequiredService<IPluginManager>().ScanAllPluginsAsync());

        Assert.Equal(1, result.InvoicesFailed);
        // The failure is stored as one processing-error row naming the file and source type
        // JPK_FA, and no sale is created.
        var error = Assert.Single(await QueryAsync(db => db.KsefInvoiceProcessingErrors.ToListAsync()));
        Assert.Equal("broken.xml", error.FileName);
        Assert.Equal("JPK_FA", error.SourceType);
        Assert.Equal(0, await QueryAsync(db => db.KsefSales.CountAsync()));
        // A failed file is moved to the Bledne subfolder.
        Assert.True(File.Exists(Path.Combine(SourceDir, "Bledne", "broken.xml")));
    }

    [Fact]
    public async Task DisabledPlugin_ScansNothing()
    {
        var manager = _services.GetRequiredService<IPluginManager>();
        // Only the folder is set and the row stays disabled, so the file would be found if the
        // plug-in were loaded.
        await SetSourceDirectoryAsync();
        File.WriteAllText(Path.Combine(SourceDir, "jpk.xml"), JpkFa(ValidInvoices));

        await manager.LoadAllPluginsAsync();

        // Loading skips disabled rows, so there is no plug-in to scan. The result list is empty
        // and the file stays where it was.
        Assert.Empty(await manager.ScanAllPluginsAsync());
        Assert.Equal(0, await QueryAsync(db => db.KsefSales.CountAsync()));
        Assert.True(File.Exists(Path.Combine(SourceDir, "jpk.xml")));
    }

    [Fact]
    public async Task BuiltInRegistration_RunTwice_KeepsOneRowAndUserSettings()
    {
        // The state the first registration leaves: disabled, built-in, the full class name, and a
        // default FilePattern of *.xml in the settings JSON.
        var row = await QueryAsync(db => db.ScannerPluginConfigurations.SingleAsync());
        Assert.False(row.IsEnabled);
        Assert.True(row.IsBuiltIn);
        Assert.Equal("ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin.JpkFaXmlScannerPlugin", row.ClassName);
        Assert.Contains("\"FilePattern\": \"*.xml\"", row.ConfigurationJson);

        using (var scope = _services.CreateScope())
        {
            var configs = scope.ServiceProvider.GetRequiredService<IPluginConfigurationService>();
            // User edits: the settings JSON is replaced (dropping FilePattern), the priority is
            // changed and the row is enabled through the configuration service.
            row.ConfigurationJson = "{\"SourceDirectory\": \"/moje/faktury\"}";
            row.Priority = 5;
            await configs.SaveConfigurationAsync(row);
            await configs.TogglePluginAsync(row.Id, true);
        }

        // A second registration run must neither add a row nor overwrite the flag, priority or
        // settings the user saved.
        await _services.GetRequiredService<BuiltInPluginRegistrationService>().StartAsync(default);

        var after = await QueryAsync(db => db.ScannerPluginConfigurations.SingleAsync());
        Assert.True(after.IsEnabled);
        Assert.Equal(5, after.Priority);
        Assert.Equal("{\"SourceDirectory\": \"/moje/faktury\"}", after.ConfigurationJson);
    }

    [Fact]
    public async Task RowNamedDifferentlyFromPlugin_IsNotLoadedTwice_AndReloads()
    {
        // Renames the row so that the row name and the plug-in name differ.
        await EnablePluginAsync(rowName: "Import JPK");
        var manager = _services.GetRequiredService<IPluginManager>();
        var first = Assert.Single(manager.GetLoadedPlugins());

        // Loading again must keep the instance already loaded for this row, so the same reference
        // is still the only plug-in.
        await manager.LoadAllPluginsAsync();
        Assert.Same(first, Assert.Single(manager.GetLoadedPlugins()));

        var id = await QueryAsync(db => db.ScannerPluginConfigurations.Select(c => c.Id).SingleAsync());
        // Reloading by row id replaces that instance with a new one.
        Assert.True(await manager.ReloadPluginAsync(id));
        Assert.NotSame(first, Assert.Single(manager.GetLoadedPlugins()));
    }

    /// <summary>
    /// Sets SourceDirectory inside the row's existing JSON, keeping its other keys such as
    /// FilePattern, and optionally renames the row. SingleAsync throws if no row still carries
    /// PluginName.
    /// </summary>
    private async Task SetSourceDirectoryAsync(string? rowName = null)
    {
        await using var db = await _services.GetRequiredService<IDbContextFactory<KsefDbContext>>().CreateDbContextAsync();
        var row = await db.ScannerPluginConfigurations.SingleAsync(c => c.PluginName == PluginName);
        var settings = JsonNode.Parse(row.ConfigurationJson!)!;
        settings["SourceDirectory"] = SourceDir;
        row.ConfigurationJson = settings.ToJsonString();
        row.PluginName = rowName ?? row.PluginName;
        await db.SaveChangesAsync();
    }

    /// <summary>Points the plug-in at the test folder, enables it and loads the enabled rows.</summary>
    private async Task EnablePluginAsync(string? rowName = null)
    {
        await SetSourceDirectoryAsync(rowName);
        // Updates the database directly rather than a tracked entity, setting IsEnabled on every
        // row (there is only one). It must run before loading, because the manager loads enabled
        // rows.
        await QueryAsync(db => db.ScannerPluginConfigurations.ExecuteUpdateAsync(s => s.SetProperty(c => c.IsEnabled, true)));
        await _services.GetRequiredService<IPluginManager>().LoadAllPluginsAsync();
    }

    /// <summary>
    /// Uses a fresh context per query, disposed afterwards, so reads see what the services saved
    /// rather than entities cached earlier.
    /// </summary>
    private async Task<T> QueryAsync<T>(Func<KsefDbContext, Task<T>> query)
    {
        await using var db = await _services.GetRequiredService<IDbContextFactory<KsefDbContext>>().CreateDbContextAsync();
        return await query(db);
    }

    /// <summary>
    /// Two invoices, their control totals and three lines joined to their invoice by P_2B.
    /// WartoscFaktur 123.00 is the sum of the P_15 values, 246.00 + (-123.00).
    /// </summary>
    private const string ValidInvoices = """
          <Faktura>
            <KodWaluty>PLN</KodWaluty>
            <P_1>2026-01-10</P_1>
            <P_2A>FV/1/2026</P_2A>
            <P_3A>Nabywca Sp. z o.o.</P_3A>
            <P_3B>ul. Prosta 2, 00-002 Warszawa</P_3B>
            <P_5B>1234563218</P_5B>
            <P_6>2026-01-09</P_6>
            <P_13_1>200.00</P_13_1>
            <P_14_1>46.00</P_14_1>
            <P_15>246.00</P_15>
            <P_16>false</P_16>
            <P_17>false</P_17>
            <P_18>false</P_18>
            <P_18A>true</P_18A>
            <P_19>false</P_19>
            <P_20>false</P_20>
            <P_21>false</P_21>
            <P_22>false</P_22>
            <P_23>false</P_23>
            <P_106E_2>false</P_106E_2>
            <P_106E_3>false</P_106E_3>
            <RodzajFaktury>VAT</RodzajFaktury>
          </Faktura>
          <Faktura>
            <KodWaluty>PLN</KodWaluty>
            <P_1>2026-01-20</P_1>
            <P_2A>FK/1/2026</P_2A>
            <P_3A>Nabywca Sp. z o.o.</P_3A>
            <P_3B>ul. Prosta 2, 00-002 Warszawa</P_3B>
            <P_5B>1234563218</P_5B>
            <P_13_1>-100.00</P_13_1>
            <P_14_1>-23.00</P_14_1>
            <P_15>-123.00</P_15>
            <RodzajFaktury>KOREKTA</RodzajFaktury>
            <PrzyczynaKorekty>Zwrot towaru</PrzyczynaKorekty>
            <NrFaKorygowanej>FV/1/2026</NrFaKorygowanej>
          </Faktura>
          <FakturaCtrl>
            <LiczbaFaktur>2</LiczbaFaktur>
            <WartoscFaktur>123.00</WartoscFaktur>
          </FakturaCtrl>
          <FakturaWiersz>
            <P_2B>FV/1/2026</P_2B>
            <P_7>Towar A</P_7>
            <P_8A>szt.</P_8A>
            <P_8B>1</P_8B>
            <P_9A>100.00</P_9A>
            <P_11>100.00</P_11>
            <P_12>23</P_12>
          </FakturaWiersz>
          <FakturaWiersz>
            <P_2B>FV/1/2026</P_2B>
            <P_7>Towar B</P_7>
            <P_8A>szt.</P_8A>
            <P_8B>2</P_8B>
            <P_9A>50.00</P_9A>
            <P_11>100.00</P_11>
            <P_12>23</P_12>
          </FakturaWiersz>
          <FakturaWiersz>
            <P_2B>FK/1/2026</P_2B>
            <P_7>Towar A (zwrot)</P_7>
            <P_8A>szt.</P_8A>
            <P_8B>-1</P_8B>
            <P_9A>100.00</P_9A>
            <P_11>-100.00</P_11>
            <P_12>23</P_12>
          </FakturaWiersz>
        """;

    /// <summary>A JPK_FA(4) document: root in the form's namespace, children unqualified.</summary>
    private static string JpkFa(string body) => $"""
        <?xml version="1.0" encoding="UTF-8"?>
        <tns:JPK xmlns:tns="http://jpk.mf.gov.pl/wzor/2022/02/17/02171/">
          <Naglowek>
            <KodFormularza kodSystemowy="JPK_FA (4)" wersjaSchemy="1-0">JPK_FA</KodFormularza>
            <WariantFormularza>4</WariantFormularza>
            <CelZlozenia>1</CelZlozenia>
            <DataWytworzeniaJPK>2026-02-01T10:00:00</DataWytworzeniaJPK>
            <DataOd>2026-01-01</DataOd>
            <DataDo>2026-01-31</DataDo>
            <KodUrzedu>1471</KodUrzedu>
          </Naglowek>
          <Podmiot1>
            <IdentyfikatorPodmiotu>
              <NIP>5260250274</NIP>
              <PelnaNazwa>Sprzedawca Testowy Sp. z o.o.</PelnaNazwa>
            </IdentyfikatorPodmiotu>
          </Podmiot1>
        {body}
        </tns:JPK>
        """;
}
