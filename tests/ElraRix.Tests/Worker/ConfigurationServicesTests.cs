/*
 * Runs the seller, offline certificate, background interval, invoice processor and dashboard
 * services inside a WorkerTestHost. The tests check the rules these services keep across calls:
 * one active seller, one default bank account, cascade on delete, password-checked certificate
 * import, clamped intervals and counts by period. xUnit builds a new instance for each test and
 * disposes it afterwards, so each test gets its own host and its own data.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ElraRix.Data;
using ElraRix.Utils;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Processor;
using ElraRix.WorkerLib.Services;

namespace ElraRix.Tests.Worker;

/// <summary>
/// Seller, offline certificate, background interval and dashboard services through AddKsefWorkerServices.
/// </summary>
public sealed class ConfigurationServicesTests : IDisposable
{
    private readonly WorkerTestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task SellerProfiles_OnlyOneActive_OneDefaultBankAccount()
    {
        var sellers = _host.Get<ISellerConfigurationService>();
        // Before any save there is no active seller.
        Assert.Null(await sellers.GetActiveConfigurationAsync());

        // first is saved active and second is not. Switching to second must leave exactly one
        // active profile.
        var first = await sellers.SaveConfigurationAsync(new KsefSellerConfiguration { Nip = "1111111111", Nazwa = "Pierwsza", AdresL1 = "ul. A 1", IsActive = true });
        var second = await sellers.SaveConfigurationAsync(new KsefSellerConfiguration { Nip = "2222222222", Nazwa = "Druga", AdresL1 = "ul. B 2" });
        await sellers.SetActiveConfigurationAsync(second.Id);

        // Both accounts are saved claiming default, but afterwards only one may hold it, and
        // SetDefaultBankAccountAsync gives it back to a1.
        var a1 = new KsefBankAccount { SellerConfigurationId = second.Id, NrRB = "PL61109010140000071219812874", IsDefault = true };
        await sellers.SaveBankAccountAsync(a1);
        var a2 = new KsefBankAccount { SellerConfigurationId = second.Id, NrRB = "PL27114020040000300201355387", IsDefault = true };
        await sellers.SaveBankAccountAsync(a2);
        // Saving assigns the identifier to the object passed in, which the calls below rely on.
        Assert.NotEqual(0, a2.Id);
        await sellers.SetDefaultBankAccountAsync(a1.Id);

        var active = await sellers.GetActiveConfigurationAsync();
        Assert.Equal(second.Id, active!.Id);
        Assert.Single(await sellers.GetAllConfigurationsAsync(), c => c.IsActive);
        var accounts = await sellers.GetBankAccountsAsync(second.Id);
        // Accounts come back in insertion order, a1 then a2, with default flags true and false.
        Assert.Equal(new[] { a1.Id, a2.Id }, accounts.Select(a => a.Id));
        Assert.Equal(new[] { true, false }, accounts.Select(a => a.IsDefault));

        // Deleting the active seller removes its accounts and leaves no active profile. The other
        // profile survives but is not made active.
        await sellers.DeleteConfigurationAsync(second.Id);
        Assert.Null(await sellers.GetActiveConfigurationAsync());
        Assert.Empty(await sellers.GetBankAccountsAsync(second.Id));
        Assert.NotNull(await sellers.GetConfigurationByIdAsync(first.Id));
    }

    [Fact]
    public async Task InvoiceProcessor_WithoutActiveSeller_StoresNothing()
    {
        var processor = _host.Get<IKsefInvoiceProcessor>();

        // An empty Faktura is enough: the missing active seller stops processing with this
        // message, and no sale is stored.
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => processor.ProcessInvoiceAsync(new Faktura()));

        Assert.Contains("Brak aktywnej konfiguracji sprzedawcy", ex.Message);
        using var db = _host.Db();
        Assert.Empty(db.KsefSales);
    }

    [Fact]
    public async Task OfflineCertificate_ImportedFromEncryptedPem_ReadsCertificate_RejectsWrongPassword()
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=ElraRix Offline, O=Firma", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var notBefore = DateTimeOffset.Now.AddDays(-1);
        using var cert = request.CreateSelfSigned(notBefore, notBefore.AddYears(1));
        var certPem = cert.ExportCertificatePem();
        var keyPem = rsa.ExportEncryptedPkcs8PrivateKeyPem("tajne-haslo", new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 100_000));
        var service = _host.Get<IKsefOfflineCertificateService>();

        // With the wrong password, import throws and stores no profile.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.ImportCertificateAsync(certPem, keyPem, "złe-hasło", "offline"));
        Assert.Empty(await service.GetAllConfigurationsAsync());

        var imported = await service.ImportCertificateAsync(certPem, keyPem, "tajne-haslo", "offline");
        Assert.Equal((cert.Subject, cert.Thumbprint, cert.SerialNumber), (imported.CertificateSubject, imported.CertificateThumbprint, imported.SerialNumber));
        // Validity dates must match the certificate within one second.
        Assert.Equal(cert.NotBefore, imported.ValidFrom!.Value, TimeSpan.FromSeconds(1));
        Assert.Equal(cert.NotAfter, imported.ValidTo!.Value, TimeSpan.FromSeconds(1));
        // Import alone does not activate the certificate; only SetActiveAsync makes the active
        // check pass.
        Assert.False(await service.IsActiveCertificateValidAsync());

        await service.SetActiveAsync(imported.Id);
        Assert.True(await service.IsActiveCertificateValidAsync());
        Assert.True(await service.IsValidAsync(imported.Id));
    }

    [Fact]
    public async Task BackgroundIntervals_DefaultsUntilSaved_SavedValuesClamped()
    {
        var service = _host.Get<IBackgroundServiceConfigurationService>();
        // With nothing saved, the scanner interval defaults to 300 seconds.
        Assert.Equal(300, (await service.GetConfigurationAsync()).ScannerIntervalSeconds);

        await service.SaveConfigurationAsync(new BackgroundServiceConfiguration
        {
            ScannerIntervalSeconds = 10,
            SenderSendIntervalSeconds = 900,
            SenderCheckIntervalSeconds = 45,
            SenderUpoIntervalSeconds = 600,
            EmailSendIntervalSeconds = 0
        });

        var saved = await service.GetConfigurationAsync();
        // Clamping traced: scanner 10 rises to 30, sender send 900 falls to 600, 45 and 600 stay
        // as they are, and email 0 rises to 30.
        Assert.Equal(new[] { 30, 600, 45, 600, 30 },
            new[] { saved.ScannerIntervalSeconds, saved.SenderSendIntervalSeconds, saved.SenderCheckIntervalSeconds, saved.SenderUpoIntervalSeconds, saved.EmailSendIntervalSeconds });
    }

    [Fact]
    public async Task Dashboard_CountsInvoicesErrorsAndEmailsByPeriod()
    {
        // Errors and e-mails use local now, while sales use UTC. Yesterday's sale is set at noon,
        // so its day does not depend on the hour the test runs.
        var now = DateTime.Now;
        using (var db = _host.Db())
        {
            db.KsefSales.AddRange(
                new KsefSale { CreateTime = DateTime.UtcNow, ProcessingStatus = InvoiceProcessingStatus.New },
                new KsefSale { CreateTime = DateTime.UtcNow, ProcessingStatus = InvoiceProcessingStatus.Accepted },
                new KsefSale { CreateTime = DateTime.UtcNow, ProcessingStatus = InvoiceProcessingStatus.Rejected },
                new KsefSale { CreateTime = DateTime.Today.AddDays(-1).AddHours(12).ToUniversalTime(), ProcessingStatus = InvoiceProcessingStatus.Sent },
                new KsefSale { CreateTime = DateTime.Today.AddDays(-10).ToUniversalTime(), ProcessingStatus = InvoiceProcessingStatus.Error },
                new KsefSale { CreateTime = DateTime.Today.AddDays(-40).ToUniversalTime(), ProcessingStatus = InvoiceProcessingStatus.Sending });
            db.KsefInvoiceProcessingErrors.AddRange(
                new KsefInvoiceProcessingError { FileName = "a.xml", ErrorMessage = "błąd", SourceType = "JPK_FA", ErrorTime = now },
                new KsefInvoiceProcessingError { FileName = "b.xml", ErrorMessage = "błąd", SourceType = "JPK_FA", ErrorTime = now, IsAcknowledged = true },
                new KsefInvoiceProcessingError { FileName = "c.xml", ErrorMessage = "błąd", SourceType = "JPK_FA", ErrorTime = now.AddDays(-60) });
            db.EmailQueue.AddRange(
                new EmailQueue { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "1", Status = EmailQueueStatus.Pending },
                new EmailQueue { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "2", Status = EmailQueueStatus.Failed });
            db.EmailArchive.AddRange(
                new EmailArchive { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "3", FinalStatus = EmailQueueStatus.Sent, ArchivedAt = now },
                new EmailArchive { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "4", FinalStatus = EmailQueueStatus.FinallyFailed, ArchivedAt = now.AddDays(-3) });
            await db.SaveChangesAsync();
        }

        var stats = await _host.Get<IDashboardService>().GetStatisticsAsync();

        var inv = stats.Invoices;
        // Today has New, Accepted and Rejected, for a total of 3. None is sent, 1 is accepted, and
        // the Rejected one is the 1 error.
        Assert.Equal((3, 0, 1, 1), (inv.TodayTotal, inv.TodaySent, inv.TodayAccepted, inv.TodayErrors));
        Assert.Equal((1, 1), (inv.YesterdayTotal, inv.YesterdaySent));
        // Seven days add yesterday's Sent sale, for 4. Thirty days add the Error from ten days
        // back, for 5, and that period's errors are Rejected and Error, so 2.
        Assert.Equal((4, 5, 2), (inv.Last7DaysTotal, inv.Last30DaysTotal, inv.Last30DaysErrors));
        // Pending and sending counts ignore age: New counts as pending, and the 40-day-old Sending
        // still counts.
        Assert.Equal((1, 1), (inv.PendingCount, inv.SendingCount));
        // a and b fall today, with one unacknowledged. c, at 60 days, is outside the 30 days but
        // still unacknowledged, so the total unacknowledged is 2.
        Assert.Equal((2, 1, 2, 2), (stats.Errors.TodayCount, stats.Errors.TodayUnacknowledged, stats.Errors.Last30DaysCount, stats.Errors.TotalUnacknowledged));
        var mail = stats.Emails;
        // The queue holds one Pending and one Failed message. The archive has one sent today and
        // one finally failed three days ago, which counts within seven days but not today.
        Assert.Equal((1, 0, 1, 1, 0, 1, 1), (mail.PendingCount, mail.SendingCount, mail.FailedCount, mail.TodaySent, mail.TodayFailed, mail.Last7DaysSent, mail.Last7DaysFailed));
    }
}
