/*
 * Runs the email services end to end against a real local SMTP server and a fresh database for
 * each test. SmtpServerFixture starts one server process, shared by all tests in the class. It
 * waits until the server's port accepts connections and also offers a second free port with
 * nothing listening, used for failure cases. EmailTests builds the worker services over that
 * server and migrates the database in its constructor. The tests then cover configuration saving,
 * queueing, the background sender, retries, priority order and archive cleanup, checking results
 * through the queue service and the message files the server writes.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ElraRix.Data;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Email.BackgroundServices;
using ElraRix.WorkerLib.Email.Models;
using ElraRix.WorkerLib.Email.Services;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace ElraRix.Tests.Email;

/// <summary>
/// Debian's aiosmtpd on 127.0.0.1 with a free port; received messages land as .eml files.
/// </summary>
public sealed class SmtpServerFixture : IDisposable
{
    private readonly Process _process;
    /// <summary>
    /// The handler class given on the command line writes each received message into this directory
    /// as a .eml file.
    /// </summary>
    public string MailDir { get; } = Directory.CreateTempSubdirectory("elrarix-mail-").FullName;
    /// <summary>
    /// Both ports come from FreePort when the fixture is built. ClosedPort is never listened on, so
    /// connections to it are refused.
    /// </summary>
    public int Port { get; } = FreePort();
    public int ClosedPort { get; } = FreePort();

    public SmtpServerFixture()
    {
        var start = new ProcessStartInfo("/usr/bin/python3") { UseShellExecute = false };
        // -n skips the setuid step, -l sets the listen address, and -c names the handler class,
        // with MailDir passed as that class's argument.
        foreach (var arg in new[] { "-m", "aiosmtpd", "-n", "-l", $"127.0.0.1:{Port}", "-c", "smtp_store.Store", MailDir })
            start.ArgumentList.Add(arg);
        // PYTHONPATH points at this source file's folder so that Python can import the smtp_store
        // module kept beside it.
        start.Environment["PYTHONPATH"] = HandlerDir();
        _process = Process.Start(start)!;

        // The loop tries a TCP connect every 100 ms. Success means the server is listening, and
        // the constructor returns. After 15 s the exception filter stops matching, so the
        // SocketException escapes and fixture setup fails.
        var deadline = DateTime.UtcNow.AddSeconds(15);
        while (true)
        {
            try { using var probe = new TcpClient("127.0.0.1", Port); return; }
            catch (SocketException) when (DateTime.UtcNow < deadline) { Thread.Sleep(100); }
        }
    }

    /// <summary>
    /// Returns the full text of every stored message, in the order the directory listing gives.
    /// </summary>
    public string[] Received() => Directory.GetFiles(MailDir, "*.eml").Select(File.ReadAllText).ToArray();

    public void Dispose()
    {
        // The test waits for the process to exit so it no longer writes into MailDir before that
        // directory is deleted.
        _process.Kill();
        _process.WaitForExit();
        Directory.Delete(MailDir, true);
    }

    private static int FreePort()
    {
        // Binding to port 0 lets the OS pick an unused port. The listener is stopped straight
        // away, so the port is free at that moment but not reserved.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// CallerFilePath is filled in at compile time with this source file's path, so the result is
    /// the test source folder, not the build output folder.
    /// </summary>
    private static string HandlerDir([System.Runtime.CompilerServices.CallerFilePath] string path = "") => Path.GetDirectoryName(path)!;
}

/// <summary>
/// Each test gets a new instance with its own database directory but shares the fixture's server,
/// so queue and archive start empty while received .eml files build up across tests.
/// </summary>
public sealed class EmailTests : IClassFixture<SmtpServerFixture>, IDisposable
{
    private readonly SmtpServerFixture _smtp;
    private readonly string _dir = Directory.CreateTempSubdirectory("elrarix-email-").FullName;
    private readonly ServiceProvider _services;

    public EmailTests(SmtpServerFixture smtp)
    {
        _smtp = smtp;
        var connString = $"User=SYSDBA;Password=masterkey;Database={Path.Combine(_dir, "ksef_test.fdb")};DataSource=localhost;Port=3050;Dialect=3;Charset=UTF8;ServerType=1";
        var services = new ServiceCollection().AddLogging();
        // The worker and email services are registered as the application registers them. Building
        // the provider does not start hosted services, so the sender worker runs only where a test
        // starts it.
        services.AddKsefWorkerServices(connString);
        services.AddEmailServices(enableBackgroundProcessing: true, enableAutoScanning: true);
        _services = services.BuildServiceProvider();
        // Migrating in the constructor means every test starts with the full schema on an empty
        // database.
        using var db = Factory.CreateDbContext();
        db.Database.Migrate();
    }

    public void Dispose()
    {
        _services.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private IDbContextFactory<KsefDbContext> Factory => _services.GetRequiredService<IDbContextFactory<KsefDbContext>>();
    /// <summary>
    /// Each call creates a new scope, so scoped services such as contexts are not shared between
    /// calls.
    /// </summary>
    private T Get<T>() where T : notnull => _services.CreateScope().ServiceProvider.GetRequiredService<T>();

    // Entered as the /email-configuration page saves a profile.
    private Task<EmailConfiguration> SaveConfigAsync(string name, int port, bool active = true) =>
        Get<IEmailConfigurationService>().SaveConfigurationAsync(new EmailConfiguration
        {
            Name = name, SmtpHost = "127.0.0.1", SmtpPort = port, EncryptionType = SmtpEncryptionType.None,
            AuthType = SmtpAuthType.None, DefaultFromEmail = "faktury@elrarix.test", DefaultFromName = "ElraRix",
            TimeoutSeconds = 5, IsActive = active
        });

    /// <summary>
    /// Retries default to 10, so only the retry test, which passes 2, reaches the final-failure
    /// path.
    /// </summary>
    private static EmailRequest Request(string subject, EmailPriority priority = EmailPriority.Normal, int maxRetries = 10) =>
        new() { ToEmail = "nabywca@example.com", Subject = subject, BodyText = "Treść", Priority = priority, MaxRetries = maxRetries };

    [Fact]
    public async Task TestButton_SucceedsAgainstServer_AndReportsClosedPort()
    {
        var good = await SaveConfigAsync("lokalny", _smtp.Port);
        var closed = await SaveConfigAsync("zamknięty", _smtp.ClosedPort, active: false);
        var sender = Get<IEmailSenderService>();

        var ok = await sender.TestConfigurationAsync(good, "test@example.com");
        var failed = await sender.TestConfigurationAsync(closed, "test@example.com");

        Assert.True(ok.Success, ok.Message);
        // A successful test send must actually reach the server, where the subject contains the
        // profile name.
        Assert.Contains(_smtp.Received(), m => m.Contains("Test konfiguracji email - lokalny"));
        Assert.False(failed.Success);
        Assert.False(string.IsNullOrEmpty(failed.Error));
    }

    [Fact]
    public async Task ActiveProfile_IsSingle_AndWithoutOneNothingIsQueued()
    {
        var first = await SaveConfigAsync("pierwszy", _smtp.Port);
        var second = await SaveConfigAsync("drugi", _smtp.Port);
        var configs = Get<IEmailConfigurationService>();

        // The second active profile saved becomes the active one, so saving an active profile
        // displaces the earlier one.
        Assert.Equal(second.Id, (await configs.GetActiveConfigurationAsync())!.Id);
        await configs.SetActiveConfigurationAsync(first.Id);
        // After SetActiveConfigurationAsync exactly one profile is marked active, which shows the
        // previous one was cleared.
        Assert.Equal(new[] { "pierwszy" }, (await configs.GetAllConfigurationsAsync()).Where(c => c.IsActive).Select(c => c.Name));

        first.IsActive = false;
        await configs.SaveConfigurationAsync(first);
        Assert.Null(await configs.GetActiveConfigurationAsync());
        // With no active profile, enqueueing throws instead of queueing an email that could not be
        // sent.
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => Get<IEmailQueueService>().EnqueueEmailAsync(Request("x")));
        Assert.Equal("Brak dostępnej konfiguracji email", ex.Message);
    }

    [Fact]
    public async Task InvoiceEmail_IsSentByWorker_WithAttachment_AndArchived()
    {
        await SaveConfigAsync("lokalny", _smtp.Port);
        var html = "<html><body>Faktura FV/7/2025</body></html>";
        // Queued as KsefSales.SendInvoiceEmail does: HTML visualisation as attachment.
        var request = Request("Faktura FV/7/2025 - tryb offline");
        request.BodyHtml = "<p>Faktura w załączniku</p>";
        request.Attachments = [new EmailAttachment { FileName = "FV_7_2025.html", ContentType = "text/html", ContentBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(html)) }];
        var queue = Get<IEmailQueueService>();
        var id = await queue.EnqueueEmailAsync(request);

        // The worker is resolved from the root provider and started by hand, because the provider
        // alone never runs hosted services.
        var worker = _services.GetRequiredService<EmailSenderBackgroundService>();
        await worker.StartAsync(CancellationToken.None);
        List<EmailArchive> archive = [];
        // The test polls every 100 ms, up to 300 times (about 30 s), until the worker has archived
        // the email.
        for (var i = 0; i < 300 && archive.Count == 0; i++)
        {
            await Task.Delay(100);
            archive = await queue.GetArchivedEmailsAsync();
        }
        await worker.StopAsync(CancellationToken.None);

        var archived = Assert.Single(archive);
        Assert.Equal(EmailQueueStatus.Sent, archived.FinalStatus);
        // Once sent and archived, the email no longer exists in the queue.
        Assert.Null(await queue.GetEmailByIdAsync(id));
        var mail = Assert.Single(_smtp.Received(), m => m.Contains("FV_7_2025.html"));
        // Line breaks are removed before matching because MIME base64 bodies are wrapped. The
        // first 40 characters of the encoded attachment are enough to identify it.
        Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes(html))[..40], mail.Replace("\r\n", ""));
        // Both bodies as alternative parts: text/plain with the text, text/html with the HTML.
        string Part(string type, string body) => $"Content-Type: {type}; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\n{Convert.ToBase64String(Encoding.UTF8.GetBytes(body))}\r\n";
        Assert.Contains(Part("text/plain", "Treść"), mail);
        Assert.Contains(Part("text/html", request.BodyHtml), mail);
    }

    [Fact]
    public async Task FailedSend_IsRetriedLater_ThenArchivedAsFinallyFailed()
    {
        await SaveConfigAsync("zamknięty", _smtp.ClosedPort);
        var queue = Get<IEmailQueueService>();
        var id = await queue.EnqueueEmailAsync(Request("Nie dojdzie", maxRetries: 2));

        // One pass of the worker's send cycle.
        async Task CycleAsync()
        {
            foreach (var email in await queue.GetPendingEmailsAsync())
            {
                await queue.MarkAsSendingAsync(email.Id);
                var result = await Get<IEmailSenderService>().SendEmailAsync(email);
                Assert.False(result.Success);
                await queue.MarkAsFailedAsync(email.Id, result.ErrorMessage!, result.CanRetry);
            }
        }

        await CycleAsync();
        var waiting = (await queue.GetEmailByIdAsync(id))!;
        Assert.Equal(EmailQueueStatus.Failed, waiting.Status);
        // After the first failure, with retries left, the email is Failed with a future
        // NextRetryAt, which keeps it out of the pending list.
        Assert.True(waiting.NextRetryAt > DateTime.Now);
        Assert.Empty(await queue.GetPendingEmailsAsync());

        await using (var db = await Factory.CreateDbContextAsync())
            await db.EmailQueue.Where(e => e.Id == id).ExecuteUpdateAsync(s => s.SetProperty(e => e.NextRetryAt, DateTime.Now.AddMinutes(-1)));
        await CycleAsync();

        Assert.Null(await queue.GetEmailByIdAsync(id));
        var archived = Assert.Single(await queue.GetArchivedEmailsAsync());
        Assert.Equal(EmailQueueStatus.FinallyFailed, archived.FinalStatus);
        // With maxRetries 2, the second failed attempt brings RetryCount to 2. The email is then
        // archived as FinallyFailed instead of being scheduled again.
        Assert.Equal(2, archived.RetryCount);
    }

    [Fact]
    public async Task UrgentEmail_GoesBeforeLow()
    {
        await SaveConfigAsync("lokalny", _smtp.Port);
        var queue = Get<IEmailQueueService>();
        await queue.EnqueueEmailAsync(Request("niski", EmailPriority.Low));
        await queue.EnqueueEmailAsync(Request("pilny", EmailPriority.Urgent));

        // The urgent email was queued second but comes first, so pending emails are ordered by
        // priority before insertion order.
        Assert.Equal(new[] { "pilny", "niski" }, (await queue.GetPendingEmailsAsync()).Select(e => e.Subject));
    }

    [Fact]
    public async Task ArchiveCleanup_RemovesRowsOlderThanLimit()
    {
        await using (var db = await Factory.CreateDbContextAsync())
        {
            // Archive rows are written directly with ArchivedAt set 40 and 5 days in the past, so
            // no sending is needed.
            db.EmailArchive.AddRange(
                new EmailArchive { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "stary", FinalStatus = EmailQueueStatus.Sent, ArchivedAt = DateTime.Now.AddDays(-40) },
                new EmailArchive { FromEmail = "a@b.pl", ToEmail = "c@d.pl", Subject = "nowy", FinalStatus = EmailQueueStatus.Sent, ArchivedAt = DateTime.Now.AddDays(-5) });
            await db.SaveChangesAsync();
        }
        var queue = Get<IEmailQueueService>();

        // With a 31-day limit, the 40-day-old row is removed and the 5-day-old row is kept.
        await queue.CleanupOldArchiveAsync(31);

        Assert.Equal(new[] { "nowy" }, (await queue.GetArchivedEmailsAsync()).Select(e => e.Subject));
    }
}
