/*
 * Drives invoice sending against KsefTestHost. Sale rows are either produced by the invoice
 * processor from an FA(3) object or inserted directly as New with any XML. Then the processor's
 * send, status-check and UPO steps are called in order, and the row is reloaded through a fresh
 * context after each step. The tests expect status to advance one step per check. After sending,
 * the first check still leaves the invoice Sent, and the second check accepts or rejects it.
 */
using ElraRix.Data;
using ElraRix.Sender.Services;
using ElraRix.Utils;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Processor;

namespace ElraRix.Tests.KSeF;

public class InvoiceSendingTests
{
    /// <summary>
    /// Saves the seller configuration with the host's NIP, the same NIP the token sign-in uses. The
    /// test stops here if sign-in fails.
    /// </summary>
    private static async Task<KsefTestHost> SignedInHostAsync()
    {
        var host = new KsefTestHost();
        await host.Get<ISellerConfigurationService>().SaveConfigurationAsync(new KsefSellerConfiguration
        {
            Nip = KsefTestHost.Nip,
            Nazwa = "Sprzedawca Sp. z o.o.",
            AdresL1 = "ul. Prosta 1, 00-001 Warszawa",
            KodKraju = "PL",
            IsActive = true
        });
        Assert.True((await host.SignInWithTokenAsync()).Success);
        return host;
    }

    // A New row made by the import's processor from an FA(3) invoice.
    private static async Task<KsefSale> ImportInvoiceAsync(KsefTestHost host, string number)
    {
        // Builds the invoice from the FakturaHelper template, adds a buyer and a total of 123.00.
        // The processor stores it as a New row and returns it.
        var faktura = FakturaHelper.CreateInvoiceTemplate(number, DateTime.Today);
        faktura.Podmiot2 = new FakturaPodmiot2
        {
            DaneIdentyfikacyjne = new TPodmiot2 { Items = ["7740001454"], ItemsElementName = [ItemsChoiceType.NIP], Nazwa = "Nabywca S.A." },
            Adres = new TAdres { KodKraju = TKodKraju.PL, AdresL1 = "ul. Krzywa 2, 30-001 Kraków" },
            JST = FakturaPodmiot2JST.Item2,
            GV = FakturaPodmiot2GV.Item2
        };
        faktura.Fa.P_15 = 123.00m;
        return await host.Get<IKsefInvoiceProcessor>().ProcessInvoiceAsync(faktura);
    }

    /// <summary>
    /// A new context on every call, so the row shows what the processor last saved rather than a
    /// tracked copy.
    /// </summary>
    private static KsefSale Reload(KsefTestHost host, Guid id)
    {
        using var db = host.Db();
        return db.KsefSales.Single(s => s.IdKsefSale == id);
    }

    [Fact]
    public async Task NewInvoice_IsSentAcceptedWithKsefNumberAndGetsUpo()
    {
        using var host = await SignedInHostAsync();
        var sale = await ImportInvoiceAsync(host, "FV/1/2026");
        var processor = host.Get<IInvoiceProcessorService>();

        // Each step reads the state the previous step saved, so the order send, check, check, UPO
        // matters.
        var sent = await processor.ProcessNewInvoicesAsync();
        var afterSend = Reload(host, sale.IdKsefSale);
        var firstCheck = await processor.CheckPendingInvoicesAsync();
        var inProgress = Reload(host, sale.IdKsefSale);
        var secondCheck = await processor.CheckPendingInvoicesAsync();
        var accepted = Reload(host, sale.IdKsefSale);
        var upo = await processor.DownloadPendingUpoAsync();
        var final = Reload(host, sale.IdKsefSale);

        Assert.Equal(1, sent.SuccessfullySent);
        Assert.Equal(InvoiceProcessingStatus.Sent, afterSend.ProcessingStatus);
        // Sending stores the element reference number and the session reference number in their
        // KSeF formats.
        Assert.Matches(@"^\d{8}-EE-[0-9A-F]{10}-[0-9A-F]{10}-[0-9A-F]{2}$", afterSend.KsefRefNumber);
        Assert.Matches(@"^\d{8}-SO-", afterSend.KsefSessionRefNumber);
        // The first check sees status 150, counts nothing as sent and leaves the row Sent.
        Assert.Equal(0, firstCheck.SuccessfullySent);
        Assert.Equal(InvoiceProcessingStatus.Sent, inProgress.ProcessingStatus);
        Assert.Equal((short)150, inProgress.KsefStatus);
        // The second check sees status 200, marks the row Accepted and stores the KSeF number,
        // which begins with the seller NIP, and a UPO link under the API address.
        Assert.Equal(1, secondCheck.SuccessfullySent);
        Assert.Equal(InvoiceProcessingStatus.Accepted, accepted.ProcessingStatus);
        Assert.Matches($@"^{KsefTestHost.Nip}-\d{{8}}-[0-9A-F]{{12}}-[0-9A-F]{{2}}$", accepted.KsefNumber);
        Assert.Equal((short)200, accepted.KsefStatus);
        Assert.StartsWith(KsefEnvironmentConfig.ApiUrl, accepted.KsefUpoUrl);
        Assert.Equal(1, upo.SuccessfullySent);
        // The downloaded UPO names the same KSeF number, the document hash stored on the row and
        // the invoice number.
        Assert.Contains($"<NumerKSeFDokumentu>{accepted.KsefNumber}</NumerKSeFDokumentu>", final.KsefUpo);
        Assert.Contains($"<SkrotDokumentu>{final.KsefInvoiceHash}</SkrotDokumentu>", final.KsefUpo);
        Assert.Contains("<NumerFaktury>FV/1/2026</NumerFaktury>", final.KsefUpo);
    }

    // A New row as the import stores it, with the given document.
    private static async Task<KsefSale> AddNewRowAsync(KsefTestHost host, string number, string xml)
    {
        // Bypasses the processor, so the XML is stored exactly as given, valid or not.
        var sale = new KsefSale
        {
            IdKsefSale = Guid.NewGuid(),
            InvoiceNumber = number,
            CreateTime = DateTime.UtcNow,
            ProcessingStatus = InvoiceProcessingStatus.New,
            KsefXml = xml
        };
        await using var db = host.Db();
        db.KsefSales.Add(sale);
        await db.SaveChangesAsync();
        return sale;
    }

    [Fact]
    public async Task InvalidDocument_IsRejectedWithReason()
    {
        using var host = await SignedInHostAsync();
        var sale = await AddNewRowAsync(host, "FV/2/2026",
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Faktura xmlns=\"urn:inna-struktura\"><P_2>FV/2/2026</P_2></Faktura>");
        var processor = host.Get<IInvoiceProcessorService>();

        await processor.ProcessNewInvoicesAsync();
        await processor.CheckPendingInvoicesAsync();
        var check = await processor.CheckPendingInvoicesAsync();
        var rejected = Reload(host, sale.IdKsefSale);

        // The second check reports status 450. The row becomes Rejected with the semantic error
        // text mentioning FA(3) and no KSeF number.
        Assert.Equal(1, check.Failed);
        Assert.Equal(InvoiceProcessingStatus.Rejected, rejected.ProcessingStatus);
        Assert.Equal((short)450, rejected.KsefStatus);
        Assert.StartsWith("Błąd weryfikacji semantyki dokumentu faktury\n", rejected.ErrorMessage);
        Assert.Contains("FA(3)", rejected.ErrorMessage);
        Assert.Null(rejected.KsefNumber);
    }

    [Fact]
    public async Task WithoutSignIn_NoSessionIsOpenedAndInvoicesStayNew()
    {
        // No sign-in and no seller configuration, so no sending session can be opened.
        using var host = new KsefTestHost();
        var sale = await AddNewRowAsync(host, "FV/3/2026", "<Faktura/>");

        var result = await host.Get<IInvoiceProcessorService>().ProcessNewInvoicesAsync();

        Assert.Equal(1, result.Failed);
        Assert.Contains("Nie udało się utworzyć sesji wysyłki KSeF", result.Errors);
        // The row stays New, so a later run can try again.
        Assert.Equal(InvoiceProcessingStatus.New, Reload(host, sale.IdKsefSale).ProcessingStatus);
    }

    [Fact]
    public async Task StatusCheckWithoutToken_LeavesInvoiceSentForTheNextCheck()
    {
        using var host = new KsefTestHost();
        var sale = await AddNewRowAsync(host, "FV/4/2026", "<Faktura/>");
        // Forces the row to Sent with session and element references, so the status check picks it
        // up without a send.
        await using (var db = host.Db())
        {
            var row = db.KsefSales.Single(s => s.IdKsefSale == sale.IdKsefSale);
            row.ProcessingStatus = InvoiceProcessingStatus.Sent;
            row.KsefSessionRefNumber = "20260101-SO-0000000000-0000000000-00";
            row.KsefRefNumber = "20260101-EE-0000000000-0000000000-00";
            await db.SaveChangesAsync();
        }

        var check = await host.Get<IInvoiceProcessorService>().CheckPendingInvoicesAsync();

        // Without a token the check counts a failure but leaves the row Sent for the next check.
        Assert.Equal(1, check.Failed);
        Assert.Equal(InvoiceProcessingStatus.Sent, Reload(host, sale.IdKsefSale).ProcessingStatus);
    }
}
