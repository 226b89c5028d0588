/*
 * Tests the invoice visualization service as the program registers it. The worker and KSeF
 * registrations point at the test API, a migrated database sits in a temporary folder, and one
 * scope is held for the whole test. Each test saves an active configuration giving the output
 * folder, the file name template and the auto-generate flag. It then asks the service to write or
 * render an accepted sale built from PrintSample. The constructor builds and migrates everything,
 * and Dispose releases the scope and provider, clears connection pools and deletes the folder.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using ElraRix.Data;
using ElraRix.KSeF;
using ElraRix.KSeF.Services;
using ElraRix.WorkerLib;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Tests.Print;

/// <summary>
/// KsefVisualizationService resolved from the registrations the program makes
/// (AddKsefWorkerServices + AddKsefServices) over a new database file.
/// </summary>
public sealed class KsefVisualizationServiceTests : IDisposable
{
    /// <summary>
    /// A unique folder per test instance, holding both the database file and the output folder.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("elrarix-print-").FullName;
    private readonly ServiceProvider _services;
    private readonly AsyncServiceScope _scope;

    public KsefVisualizationServiceTests()
    {
        var connString = $"User=SYSDBA;Password=masterkey;Database={Path.Combine(_dir, "ksef_test.fdb")};DataSource=localhost;Port=3050;Dialect=3;Charset=UTF8;ServerType=1;ClientLibrary=fbclient.dll";
        var services = new ServiceCollection().AddLogging();
        services.AddKsefWorkerServices(connString);
        services.AddKsefServices(KsefEnvironmentConfig.ApiUrl, enableAutoReauthorization: true);
        _services = services.BuildServiceProvider();
        // Creates the schema before the scope resolves any service.
        using (var db = _services.GetRequiredService<IDbContextFactory<KsefDbContext>>().CreateDbContext())
            db.Database.Migrate();
        // Every lookup through Service resolves from this one scope.
        _scope = _services.CreateAsyncScope();
    }

    public void Dispose()
    {
        _scope.Dispose();
        _services.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private IKsefVisualizationService Service => _scope.ServiceProvider.GetRequiredService<IKsefVisualizationService>();

    /// <summary>
    /// An accepted sale with the PrintSample KSeF number and XML, the case that gets a file
    /// written.
    /// </summary>
    private static KsefSale AcceptedSale() => new()
    {
        IdKsefSale = Guid.NewGuid(),
        InvoiceNumber = "FV/1/2026",
        KsefNumber = PrintSample.KsefNumber,
        KsefXml = PrintSample.Xml,
        ProcessingStatus = InvoiceProcessingStatus.Accepted,
        InvoiceIssueDate = new DateTime(2026, 2, 1)
    };

    /// <summary>
    /// A new Id on every call, so two calls store two configurations, both marked active. The
    /// activation test relies on this.
    /// </summary>
    private async Task SaveActiveAsync(bool autoGenerate, string fileNameTemplate)
    {
        var config = new KsefVisualizationConfiguration
        {
            Id = Guid.NewGuid(),
            AutoGenerate = autoGenerate,
            OutputFolder = Path.Combine(_dir, "out"),
            FileNameTemplate = fileNameTemplate,
            AppName = "ElraRix",
            IsActive = true
        };
        await Service.SaveConfigurationAsync(config);
    }

    [Theory]
    [InlineData("{ksef_number}.html", "<!DOCTYPE html>")]
    [InlineData("{ksef_number}.pdf", "%PDF")]
    public async Task AcceptedSale_WithAutoGenerate_IsWrittenUnderTemplateName(string template, string start)
    {
        // The PDF case needs a browser, so the installed Chromium is selected before generating.
        PrintSample.UseInstalledChromium();
        await SaveActiveAsync(autoGenerate: true, template);

        var path = await Service.GenerateVisualizationAsync(AcceptedSale());

        // The path is the output folder plus the template with {ksef_number} replaced. The file
        // starts with a doctype or %PDF, so the template's extension chooses the format.
        Assert.Equal(Path.Combine(_dir, "out", template.Replace("{ksef_number}", PrintSample.KsefNumber)), path);
        Assert.StartsWith(start, File.ReadAllText(path));
    }

    [Fact]
    public async Task AcceptedSale_WithoutAutoGenerate_WritesNothing()
    {
        await SaveActiveAsync(autoGenerate: false, "{ksef_number}.html");

        var path = await Service.GenerateVisualizationAsync(AcceptedSale());

        // With AutoGenerate off, the service returns an empty string and never creates the output
        // folder.
        Assert.Equal("", path);
        Assert.False(Directory.Exists(Path.Combine(_dir, "out")));
    }

    [Fact]
    public async Task Html_ForSaleWithoutKsefNumber_HasVerificationQr_AndCertificateQrOfActiveOfflineCertificate()
    {
        // A 2048-bit RSA-PSS certificate valid from yesterday for 30 days, imported with an empty
        // key password and made the active offline certificate.
        using var key = RSA.Create(2048);
        using var cert = new CertificateRequest("CN=5260250274", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pss)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
        var offline = _scope.ServiceProvider.GetRequiredService<IKsefOfflineCertificateService>();
        var stored = await offline.ImportCertificateAsync(cert.ExportCertificatePem(), key.ExportPkcs8PrivateKeyPem(), "", "offline");
        await offline.SetActiveAsync(stored.Id);
        var sale = AcceptedSale();
        // Clearing the KSeF number marks the invoice as not yet in KSeF, so the HTML holds two PNG
        // QR codes and the OFFLINE label.
        sale.KsefNumber = null;

        var html = await Service.GenerateVisualizationHtmlAsync(sale);

        Assert.Equal(2, Regex.Matches(html, "src=\"data:image/png;base64,").Count);
        Assert.Contains("OFFLINE", html);
    }

    [Fact]
    public async Task Activate_LeavesOnlyTheChosenConfigurationActive()
    {
        await SaveActiveAsync(autoGenerate: false, "a.html");
        await SaveActiveAsync(autoGenerate: false, "b.html");
        var chosen = (await Service.GetAllConfigurationsAsync()).Single(c => c.FileNameTemplate == "b.html");

        await Service.ActivateConfigurationAsync(chosen.Id);

        // Only the chosen configuration remains active, and it is the one returned as active.
        Assert.Equal([chosen.Id], (await Service.GetAllConfigurationsAsync()).Where(c => c.IsActive).Select(c => c.Id));
        Assert.Equal(chosen.Id, (await Service.GetActiveConfigurationAsync())!.Id);
    }
}
