/*
 * Turns a stored KSeF sale into a printable invoice view and manages which visualization
 * configuration is active. GenerateVisualizationAsync checks the active configuration, builds HTML
 * through GenerateVisualizationHtmlAsync and writes it to disk as HTML or PDF. The HTML step
 * parses the FA(3) XML, hashes it and picks the QR host from the active KSeF configuration. When
 * an offline certificate is active and valid, it also signs a certificate link with that
 * certificate's private key. Every method opens and disposes its own context from the factory, so
 * entities returned to callers are not tracked and nothing is shared between calls.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ElraRix.Data;
using ElraRix.WorkerLib;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using SelsaVel.Shared;
using SelsaVel.Shared.Parsers;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Generuje wizualizacje faktur KSeF (HTML przez PrintEngineTmpl, PDF przez HtmlToPdf) z kodami QR
/// i zarządza konfiguracjami wizualizacji (KSEF_VISUALIZATION_CONFIG).
/// </summary>
public class KsefVisualizationService : IKsefVisualizationService
{
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;
    private readonly IKsefOfflineCertificateService _offlineCertificateService;
    private readonly ILogger<KsefVisualizationService> _logger;

    public KsefVisualizationService(
        IDbContextFactory<KsefDbContext> contextFactory,
        IKsefOfflineCertificateService offlineCertificateService,
        ILogger<KsefVisualizationService> logger)
    {
        _contextFactory = contextFactory;
        _offlineCertificateService = offlineCertificateService;
        _logger = logger;
    }

    /// <summary>
    /// Gdy aktywna konfiguracja ma AutoGenerate, zapisuje wizualizację w OutputFolder pod nazwą
    /// z FileNameTemplate ({ksef_number}, {invoice_number}, {date}, {datetime}); nazwa kończąca się
    /// na .pdf daje plik PDF, każda inna HTML. Zwraca pełną ścieżkę pliku albo "" gdy nic nie zapisano.
    /// </summary>
    public async Task<string> GenerateVisualizationAsync(KsefSale invoice, CancellationToken cancellationToken = default)
    {
        var config = await GetActiveConfigurationAsync(cancellationToken);
        // With no active configuration, or with AutoGenerate off, nothing is written and the
        // caller gets an empty string, not null.
        if (config == null || !config.AutoGenerate)
        {
            return string.Empty;
        }

        // Passing config on avoids a second lookup, so the HTML and the file name come from the
        // same configuration row.
        var html = await GenerateVisualizationHtmlAsync(invoice, config, cancellationToken);

        // One local timestamp feeds both date placeholders, so they always agree within one file
        // name.
        var now = DateTime.Now;
        // Example: the template {invoice_number}.pdf with invoice number FV/12/A gives FV_12_A.pdf
        // and a PDF file. A null KsefNumber becomes an empty string, so the default
        // {ksef_number}.html then yields just .html.
        var fileName = config.FileNameTemplate
            .Replace("{ksef_number}", SafeFileNamePart(invoice.KsefNumber))
            .Replace("{invoice_number}", SafeFileNamePart(invoice.InvoiceNumber))
            .Replace("{date}", now.ToString("yyyy-MM-dd"))
            .Replace("{datetime}", now.ToString("yyyyMMdd_HHmmss"));

        // CreateDirectory does nothing when the folder exists and creates any missing parent
        // folders; a null or empty OutputFolder makes it throw.
        Directory.CreateDirectory(config.OutputFolder);
        var path = Path.Combine(config.OutputFolder, fileName);

        // The check ignores case, so a name ending in .PDF also produces a PDF.
        if (fileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            await new HtmlToPdf().ConvertHtmlToPdfFileAsync(html, path);
        }
        else
        {
            // WriteAllTextAsync replaces an existing file of the same name, and Encoding.UTF8 puts
            // a byte order mark at the start of the file.
            await File.WriteAllTextAsync(path, html, Encoding.UTF8, cancellationToken);
        }

        _logger.LogInformation("Zapisano wizualizację faktury {InvoiceNumber}: {Path}", invoice.InvoiceNumber, path);
        return path;
    }

    /// <summary>
    /// Zwraca HTML wizualizacji faktury z XML FA(3). Przy IncludeQrCode dodaje kod QR KSeF (link weryfikacyjny
    /// faktury), a gdy jest aktywny ważny certyfikat offline, kod QR "CERTYFIKAT". Działa także dla faktury
    /// bez numeru KSeF.
    /// </summary>
    public async Task<string> GenerateVisualizationHtmlAsync(KsefSale invoice, KsefVisualizationConfiguration? config = null, CancellationToken cancellationToken = default)
    {
        // Without XML there is nothing to parse or hash, so the method throws rather than return
        // an empty page.
        if (string.IsNullOrWhiteSpace(invoice.KsefXml))
        {
            throw new InvalidOperationException($"Faktura {invoice.InvoiceNumber} nie zawiera XML.");
        }

        // Precedence: the configuration passed in, else the active one from the database, else a
        // new unsaved object with the entity's own initial values.
        config ??= await GetActiveConfigurationAsync(cancellationToken) ?? new KsefVisualizationConfiguration();

        string ksefQr = string.Empty;
        string offlineQr = string.Empty;

        var data = new KSeFXmlParser().Parse(invoice.KsefXml);
        var sellerNip = data.Seller.NIP;
        // The issue date stored on the sale wins; the date parsed from the XML is used only when
        // the sale has none.
        var issueDate = invoice.InvoiceIssueDate ?? data.Details.IssueDate;
        // The hash covers the UTF-8 bytes of the XML exactly as stored, so any change to the text,
        // even whitespace, changes both QR links. SHA-256 gives 32 bytes, which is 44 Base64
        // characters with one padding sign and 43 once Base64Url trims it.
        var invoiceHash = Base64Url(SHA256.HashData(Encoding.UTF8.GetBytes(invoice.KsefXml)));

        await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        var ksefConfig = await context.KsefConfigurations.FirstOrDefaultAsync(c => c.IsActive, cancellationToken);
        // With no active KSeF configuration the test environment host is used.
        var qrHost = GetQrHost(ksefConfig?.Environment ?? KsefEnvironment.Test);

        if (config.IncludeQrCode)
        {
            // The link is made of the QR host followed by invoice, the seller NIP, the issue date
            // as day-month-year and the hash, each as its own path segment.
            ksefQr = $"https://{qrHost}/invoice/{sellerNip}/{issueDate:dd-MM-yyyy}/{invoiceHash}";
        }

        // The certificate code does not depend on IncludeQrCode; it is built whenever an active
        // certificate passes IsValid.
        var certificate = await _offlineCertificateService.GetActiveConfigurationAsync();
        if (certificate != null && certificate.IsValid())
        {
            // Every context type other than InternalId, and a missing configuration, yield Nip.
            var contextType = ksefConfig?.ContextType == KsefContextType.InternalId ? "InternalId" : "Nip";
            // An empty context value from the configuration, or no configuration at all, falls
            // back to the seller NIP parsed from the XML.
            var contextValue = ksefConfig != null && ksefConfig.GetContextValue() != string.Empty
                ? ksefConfig.GetContextValue()
                : sellerNip;
            offlineQr = BuildCertificateLink(qrHost, contextType, contextValue, sellerNip, invoiceHash, certificate);
        }

        // Missing codes and a null KSeF number are passed on as empty strings.
        return new PrintEngineTmpl().PrintHtml(invoice.KsefXml, invoice.KsefNumber ?? string.Empty, ksefQr, offlineQr, config.AppName);
    }

    /// <summary>
    /// Pierwsza aktywna konfiguracja wizualizacji lub null
    /// </summary>
    public async Task<KsefVisualizationConfiguration?> GetActiveConfigurationAsync(CancellationToken cancellationToken = default)
    {
        // FirstOrDefaultAsync has no ordering, so with several active rows the one returned is not
        // fixed; ActivateConfigurationAsync keeps only one active.
        await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        return await context.KsefVisualizationConfigurations.FirstOrDefaultAsync(c => c.IsActive, cancellationToken);
    }

    /// <summary>
    /// Zapisuje konfigurację: aktualizuje istniejącą o tym samym Id albo dodaje nową
    /// </summary>
    public async Task SaveConfigurationAsync(KsefVisualizationConfiguration configuration, CancellationToken cancellationToken = default)
    {
        await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        var existing = await context.KsefVisualizationConfigurations.FindAsync(new object[] { configuration.Id }, cancellationToken);
        // UpdatedAt is set on the caller's object before either branch, so both insert and update
        // write the current local time.
        configuration.UpdatedAt = DateTime.Now;

        if (existing == null)
        {
            // A new row left with its CLR-default CreatedAt gets the database timestamp instead.
            context.KsefVisualizationConfigurations.Add(configuration);
        }
        else
        {
            // SetValues copies every mapped scalar of the argument, IsActive and CreatedAt
            // included, onto the tracked row, so the stored values become whatever the caller
            // passes.
            context.Entry(existing).CurrentValues.SetValues(configuration);
        }

        await context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Ustawia wskazaną konfigurację jako jedyną aktywną
    /// </summary>
    public async Task ActivateConfigurationAsync(Guid configurationId, CancellationToken cancellationToken = default)
    {
        await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        var configurations = await context.KsefVisualizationConfigurations.ToListAsync(cancellationToken);
        // An unknown Id throws before any row changes, so a bad call never leaves every
        // configuration inactive.
        if (!configurations.Any(c => c.Id == configurationId))
        {
            throw new InvalidOperationException($"Konfiguracja wizualizacji o ID {configurationId} nie istnieje.");
        }

        foreach (var configuration in configurations)
        {
            var active = configuration.Id == configurationId;
            // Only rows whose flag changes are touched. Example: with A active and B, C inactive,
            // activating C clears A and sets C, while B and its UpdatedAt stay as they were.
            if (configuration.IsActive != active)
            {
                configuration.IsActive = active;
                configuration.UpdatedAt = DateTime.Now;
            }
        }

        await context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Wszystkie konfiguracje wizualizacji, najnowsze pierwsze
    /// </summary>
    public async Task<List<KsefVisualizationConfiguration>> GetAllConfigurationsAsync(CancellationToken cancellationToken = default)
    {
        await using var context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        return await context.KsefVisualizationConfigurations
            .OrderByDescending(c => c.CreatedAt)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Link weryfikacyjny certyfikatu (kod QR II): adres podpisany kluczem certyfikatu offline
    /// (RSA-PSS lub ECDSA, SHA-256), podpis dopisany jako ostatni segment w Base64Url.
    /// </summary>
    private static string BuildCertificateLink(string qrHost, string contextType, string contextValue, string sellerNip, string invoiceHash, KsefOfflineCertificateConfiguration certificate)
    {
        // A null or empty password means the key PEM is read as unencrypted; otherwise it is
        // decrypted with the password.
        using var cert = string.IsNullOrEmpty(certificate.PrivateKeyPassword)
            ? X509Certificate2.CreateFromPem(certificate.Certificate, certificate.PrivateKey)
            : X509Certificate2.CreateFromEncryptedPem(certificate.Certificate, certificate.PrivateKey, certificate.PrivateKeyPassword);

        // A serial number stored with the configuration wins over the one read from the
        // certificate, which X509Certificate2 gives as a hexadecimal string.
        var serial = certificate.SerialNumber ?? cert.SerialNumber;
        // The signed text has no scheme; the scheme and the signature are added only to the
        // returned link, so both must keep this exact text.
        var toSign = $"{qrHost}/certificate/{contextType}/{contextValue}/{sellerNip}/{serial}/{invoiceHash}";
        var data = Encoding.UTF8.GetBytes(toSign);

        byte[] signature;
        // An RSA key is tried first, and the ECDSA key is requested only when there is none; both
        // keys are disposed after signing.
        using (var rsa = cert.GetRSAPrivateKey())
        using (var ecdsa = rsa == null ? cert.GetECDsaPrivateKey() : null)
        {
            // ECDSA signatures use the fixed-width concatenation of r and s rather than DER, and a
            // certificate with neither key type throws.
            signature = rsa != null
                ? rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pss)
                : ecdsa?.SignData(data, HashAlgorithmName.SHA256, DSASignatureFormat.IeeeP1363FixedFieldConcatenation)
                  ?? throw new InvalidOperationException("Certyfikat offline nie ma klucza RSA ani ECDSA.");
        }

        return $"https://{toSign}/{Base64Url(signature)}";
    }

    /// <summary>
    /// Any environment other than Demo and Production, Test included, maps to the test QR host.
    /// </summary>
    private static string GetQrHost(KsefEnvironment environment) => environment switch
    {
        KsefEnvironment.Demo => "qr-demo.ksef.mf.gov.pl",
        KsefEnvironment.Production => "qr.ksef.mf.gov.pl",
        _ => "qr-test.ksef.mf.gov.pl"
    };

    /// <summary>
    /// URL-safe Base64 drops the padding and turns + into - and / into _, so the value fits in a
    /// path segment.
    /// </summary>
    private static string Base64Url(byte[] data) =>
        Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// Wartość wstawiana do nazwy pliku; znaki niedozwolone (np. "/" w numerze faktury) zamieniane na "_"
    /// </summary>
    private static string SafeFileNamePart(string? value)
    {
        var result = value ?? string.Empty;
        // Path.GetInvalidFileNameChars depends on the platform and on Linux does not include the
        // backslash, so the backslash is added to be replaced everywhere.
        foreach (var c in Path.GetInvalidFileNameChars().Append('\\'))
        {
            result = result.Replace(c, '_');
        }
        return result;
    }
}
