/*
 * Drives each page's main action through bUnit against the real components and services, then
 * checks the outcome twice: in the rendered markup and by reading it back through a service or a
 * fresh database context. Each test opens its own bUnit context from the shared UiAppFixture, so
 * all tests in the UI collection work on the same stored data. Data is therefore made unique
 * (distinct NIPs, invoice numbers, GUID file names) or looked up by identifier, rather than
 * assuming an empty store. Rendering is asynchronous, so checks run inside WaitForAssertion, which
 * repeats them until they pass or the timeout runs out.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Bunit;
using ElraRix.Data;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;
using ElraRix.WorkerLib.Services;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.Tests.UI;

/// <summary>The main action of each page, through the real component and the program's services.</summary>
[Collection("UI")]
public class PageActionTests(UiAppFixture app)
{
    /// <summary>
    /// Upper bound for each retry loop. A slow render only costs time, while a real failure
    /// surfaces after 15 seconds.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Ksef_configuration_is_saved_with_a_cleaned_nip_and_becomes_active()
    {
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/ksef-configuration");
        // The NIP is typed with dashes. The assertion below expects the stored value stripped to
        // ten digits, so 526-025-02-74 becomes 5260250274.
        cut.WaitForElement("#nip").Change("526-025-02-74");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Konfiguracja została dodana", cut.Markup), Wait);
        // Reading back through the service proves the saved configuration is the active one, not
        // just that the page showed its success message.
        var active = await app.Service<IKsefConfigurationService>().GetActiveConfigurationAsync();
        Assert.Equal("5260250274", active!.Nip);
    }

    [Fact]
    public async Task Seller_is_added_and_then_a_bank_account_for_it()
    {
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/seller-configuration");
        // The first primary button opens the new-seller form. The address fields only exist after
        // switching to the Adres tab, hence the click before filling them.
        cut.WaitForElement("button.btn-primary").Click(); // Dodaj nową konfigurację
        UiAppFixture.Field(cut, "NIP").Change("1111111111");
        UiAppFixture.Field(cut, "Nazwa").Change("Sprzedawca UI sp. z o.o.");
        cut.FindAll("button").First(b => b.TextContent.Contains("Adres")).Click();
        UiAppFixture.Field(cut, "Kod kraju").Change("PL");
        UiAppFixture.Field(cut, "Adres linia 1").Change("ul. Testowa 1, 00-001 Warszawa");
        cut.Find("form").Submit();
        // Waiting for this message makes sure the seller is stored before the bank-account tab is
        // opened.
        cut.WaitForAssertion(() => Assert.Contains("Możesz teraz dodać rachunki bankowe", cut.Markup), Wait);

        cut.FindAll("button").First(b => b.TextContent.Contains("Rachunki bankowe")).Click();
        cut.WaitForElement("button.btn-success.btn-sm").Click(); // Dodaj rachunek bankowy
        UiAppFixture.Field(cut, "Numer rachunku").Change("PL61109010140000071219812874");
        cut.FindAll("button.btn-primary.btn-sm").First(b => b.TextContent.Contains("Zapisz")).Click();
        cut.WaitForAssertion(() => Assert.Contains("Rachunek bankowy został zapisany", cut.Markup), Wait);

        var sellers = app.Service<ISellerConfigurationService>();
        // Single picks the seller by NIP because other tests may have stored sellers too. Its
        // account list must hold exactly the one account entered above.
        var seller = (await sellers.GetAllConfigurationsAsync()).Single(s => s.Nip == "1111111111");
        var account = Assert.Single(await sellers.GetBankAccountsAsync(seller.Id));
        Assert.Equal("PL61109010140000071219812874", account.NrRB);
    }

    [Fact]
    public async Task Plugin_toggle_switches_the_stored_state()
    {
        var plugins = app.Service<IPluginConfigurationService>();
        // The first warning button on the page is taken to belong to the plugin with the lowest
        // Priority, so the state read here is the one the click flips.
        var before = (await plugins.GetAllConfigurationsAsync()).OrderBy(c => c.Priority).First();
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/plugins");

        cut.WaitForElement("button.btn-outline-warning").Click();

        // The button title names the next action. A plugin that was enabled now offers Włącz
        // wtyczkę, and a disabled one offers Wyłącz wtyczkę.
        cut.WaitForAssertion(() => Assert.Contains(before.IsEnabled ? "Włącz wtyczkę" : "Wyłącz wtyczkę", cut.Find("button.btn-outline-warning").GetAttribute("title")), Wait);
        var after = await app.Service<IPluginConfigurationService>().GetConfigurationByIdAsync(before.Id);
        Assert.Equal(!before.IsEnabled, after!.IsEnabled);
    }

    [Fact]
    public async Task Invoice_search_keeps_only_matching_invoices()
    {
        // Rows are inserted straight through the context factory, bypassing the services. The
        // context is disposed before the page opens, so the page reads saved data.
        var factory = app.Service<IDbContextFactory<KsefDbContext>>();
        await using (var db = await factory.CreateDbContextAsync())
        {
            db.KsefSales.AddRange(
                new KsefSale { IdKsefSale = Guid.NewGuid(), InvoiceNumber = "FV/UI-SZUKAJ/1", BuyerName = "Nabywca A", ProcessingStatus = InvoiceProcessingStatus.Accepted },
                new KsefSale { IdKsefSale = Guid.NewGuid(), InvoiceNumber = "FV/UI-INNA/2", BuyerName = "Nabywca B", ProcessingStatus = InvoiceProcessingStatus.Accepted });
            await db.SaveChangesAsync();
        }
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/ksef-sales");
        // Waiting for the non-matching number first proves the list has loaded, so its later
        // absence comes from the filter.
        cut.WaitForAssertion(() => Assert.Contains("FV/UI-INNA/2", cut.Markup), Wait);

        // Lower-case search text against upper-case invoice numbers. FV/UI-SZUKAJ/1 must still
        // match, so the filter ignores case.
        cut.Find("#searchFilter").Change("ui-szukaj");

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("FV/UI-SZUKAJ/1", cut.Markup);
            Assert.DoesNotContain("FV/UI-INNA/2", cut.Markup);
        }, Wait);
    }

    [Fact]
    public async Task Processing_error_is_acknowledged_from_its_row()
    {
        // A GUID in the file name keeps the logged row unique on shared data, which SingleAsync
        // below depends on.
        var fileName = $"jpk-ui-{Guid.NewGuid():N}.xml";
        await app.Service<IInvoiceErrorLogger>().LogErrorAsync("JPK_FA", fileName, "Niepoprawny plik JPK_FA");
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/processing-errors");

        // The click sits inside the retry because the row only appears once the page has loaded
        // the logged error.
        cut.WaitForAssertion(() => cut.FindAll("tr").First(r => r.TextContent.Contains(fileName))
            .QuerySelector("button.btn-outline-success")!.Click(), Wait);

        // A separate context reads the acknowledgement as the page's action stored it.
        await using var db = await app.Service<IDbContextFactory<KsefDbContext>>().CreateDbContextAsync();
        var stored = await db.KsefInvoiceProcessingErrors.SingleAsync(e => e.FileName == fileName);
        Assert.True(stored.IsAcknowledged);
        Assert.NotNull(stored.AcknowledgedAt);
    }

    [Fact]
    public async Task Background_intervals_are_saved_for_the_workers()
    {
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/background-services");
        cut.WaitForElement("form");
        UiAppFixture.Field(cut, "Interwał wysyłki maili").Change("90");
        cut.Find("form").Submit();

        // The test treats the absence of any spinner as the end of the save before reading the
        // stored value.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".spinner-border")), Wait);
        var saved = await app.Service<IBackgroundServiceConfigurationService>().GetConfigurationAsync();
        Assert.Equal(90, saved.EmailSendIntervalSeconds);
    }

    [Fact]
    public async Task Invalid_licence_file_is_rejected_and_not_stored()
    {
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/license");
        // Plain text under a .lic name. The file input accepts it, but activation must fail.
        cut.WaitForComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("to nie jest licencja", "firma.lic"));
        // Clicking inside the retry waits until the activation button is present after the upload.
        cut.WaitForAssertion(() => cut.FindAll("button.btn-success").First(b => b.TextContent.Contains("Aktywuj licencję")).Click(), Wait);

        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("article .alert-danger")), Wait);
        // Besides the error alert, the service must report no stored licence, so a rejected file
        // leaves nothing behind.
        Assert.False(await app.Service<ILicenseService>().HasStoredLicenseAsync());
    }

    [Fact]
    public async Task Offline_certificate_is_imported_with_its_validity_and_activated()
    {
        var (certPem, keyPem) = TestCertificate("5260250274", "tajne-haslo");
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/ksef-offline-certificate");
        // The page has two file inputs: the first takes the certificate and the second the key, so
        // the upload order matters.
        var files = cut.WaitForComponents<InputFile>(2).ToList();
        files[0].UploadFiles(InputFileContent.CreateFromText(certPem, "offline.crt"));
        files[1].UploadFiles(InputFileContent.CreateFromText(keyPem, "offline.key"));
        cut.Find("#offlineKeyPassword").Change("tajne-haslo");
        cut.Find("#offlineProfileName").Change("Offline UI");
        cut.FindAll("button").First(b => b.TextContent.Contains("Importuj")).Click();

        // The imported profile must already be listed as Ważny before activation is attempted.
        cut.WaitForAssertion(() => Assert.Contains("Ważny", cut.FindAll(".list-group-item").Single(i => i.TextContent.Contains("Offline UI")).TextContent), Wait);
        cut.FindAll(".list-group-item").Single(i => i.TextContent.Contains("Offline UI"))
            .QuerySelectorAll("button").First(b => b.TextContent.Contains("Ustaw jako aktywny")).Click();

        cut.WaitForAssertion(() => Assert.Contains("jest teraz aktywny", cut.Markup), Wait);
        // The service check confirms that activation reached storage, not only the message on the
        // page.
        Assert.True(await app.Service<IKsefOfflineCertificateService>().IsActiveCertificateValidAsync());
    }

    [Fact]
    public async Task Certificate_tab_authorises_with_certificate_and_encrypted_key()
    {
        // A NIP-context configuration with the same NIP as the certificate's SERIALNUMBER is saved
        // first, so the page has a matching context to authorise in.
        await app.Service<IKsefConfigurationService>().SaveConfigurationAsync(new KsefConfiguration
        {
            Environment = KsefEnvironment.Test, ContextType = KsefContextType.Nip, Nip = "5260250274"
        });
        var (certPem, keyPem) = TestCertificate("5260250274", "haslo-klucza");
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, "/ksef-auth");
        var files = cut.WaitForComponents<InputFile>(2).ToList();
        files[0].UploadFiles(InputFileContent.CreateFromText(certPem, "cert.pem"));
        files[1].UploadFiles(InputFileContent.CreateFromText(keyPem, "key.pem"));
        UiAppFixture.Field(cut, "Hasło do klucza").Change("haslo-klucza");
        UiAppFixture.Field(cut, "Nazwa profilu").Change("Certyfikat UI");
        cut.Find("form").Submit();

        // Authorisation gets a longer 30-second limit than the other steps.
        cut.WaitForAssertion(() => Assert.Contains("Autoryzacja zakończona pomyślnie", cut.Markup), TimeSpan.FromSeconds(30));
        // After success, the new profile name must also appear in the side column.
        cut.WaitForAssertion(() => Assert.Contains("Certyfikat UI", cut.Find(".col-lg-3").TextContent), Wait);
    }

    /// <summary>A certificate naming the NIP as KSeF expects (SERIALNUMBER TINPL-nip) and its password-encrypted key.</summary>
    private static (string Cert, string Key) TestCertificate(string nip, string password)
    {
        // A fresh 2048-bit RSA key is made on each call. The same key signs the certificate and is
        // exported below.
        using var rsa = RSA.Create(2048);
        // For nip 5260250274 the subject reads SERIALNUMBER=TINPL-5260250274, which is where the
        // NIP is carried in the certificate.
        var request = new CertificateRequest($"CN=Jan Testowy, SERIALNUMBER=TINPL-{nip}, C=PL", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // The certificate is valid from a day back, so it is already in force at import even with
        // small clock differences, and it runs for one year.
        using var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        // The key is written as PKCS#8 PEM, encrypted with AES-256-CBC and a SHA-256 key
        // derivation over 10000 iterations, so the page needs the matching password to read it.
        var key = rsa.ExportEncryptedPkcs8PrivateKeyPem(password,
            new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 10000));
        // Certificate and key are returned as separate PEM texts, matching the two separate
        // uploads.
        return (cert.ExportCertificatePem(), key);
    }
}
