/*
 * Renders HTML to PDF bytes by loading it into a headless Chromium page through PuppeteerSharp and
 * printing that page. Every public entry point funnels into one private async method. That method
 * first makes sure a browser is available, downloading it at most once per process behind a static
 * flag and semaphore. It then launches a fresh browser for the call and closes it afterwards.
 * Paper format, orientation, margins and background printing come either from a per-instance
 * config that the setters mutate or from a config passed with the call. The synchronous wrappers
 * block on that async pipeline.
 */
using PuppeteerSharp;
using PuppeteerSharp.Media;

namespace SelsaVel.Shared;

/// <summary>
/// Klasa do konwersji dokumentów HTML do formatu PDF z wykorzystaniem PuppeteerSharp
/// </summary>
public class HtmlToPdf
{
        /// <summary>
        /// Flaga informująca czy Chromium został już pobrany
        /// </summary>
        private static bool _isChromiumDownloaded = false;

        /// <summary>
        /// Lock object dla thread-safe pobierania Chromium
        /// </summary>
        private static readonly SemaphoreSlim _downloadLock = new(1, 1);
    /// <summary>
    /// Konfiguracja generowania PDF
    /// </summary>
    private readonly PdfGenerateConfig _config;

    /// <summary>
    /// Konstruktor konwertera HTML na PDF
    /// </summary>
    public HtmlToPdf()
    {
        // Each instance owns its own config object, with the same values as the PdfGenerateConfig
        // property defaults. SetPageSettings and SetMargins change only this instance's settings.
        _config = new PdfGenerateConfig
        {
            Format = PaperFormat.A4,
            Landscape = false,
            MarginTop = "20px",
            MarginBottom = "20px",
            MarginLeft = "20px",
            MarginRight = "20px",
            PrintBackground = true
        };
    }

    /// <summary>
    /// Upewnia się, że przeglądarka Chromium jest pobrana (używa locka do thread-safety)
    /// </summary>
    private async Task EnsureChromiumDownloadedAsync()
    {
        // Szybkie sprawdzenie bez locka; PUPPETEER_EXECUTABLE_PATH wskazuje zainstalowaną przeglądarkę - bez pobierania
        if (_isChromiumDownloaded || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PUPPETEER_EXECUTABLE_PATH")))
            return;

        // The flag and semaphore are static, so every HtmlToPdf instance shares one download.
        // Concurrent first calls queue here, and only the first one downloads.
        await _downloadLock.WaitAsync();
        // The flag is checked again inside the lock because another caller may have finished the
        // download while this one was waiting.
        try
        {
            // Double-check wewnątrz locka
            if (_isChromiumDownloaded)
                return;

            // Pobierz Chromium przy pierwszym użyciu
            var browserFetcher = new BrowserFetcher();
            // If the download throws, the flag is never set. The exception then reaches
            // ConvertHtmlToPdfAsync, and the next conversion tries the download again.
            await browserFetcher.DownloadAsync();
            // The flag is set only after a successful download, so later calls return at the
            // lock-free check above.
            _isChromiumDownloaded = true;
        }
        finally
        {
            // The semaphore is released in finally so that a failed download cannot leave every
            // later caller blocked on WaitAsync.
            _downloadLock.Release();
        }
    }

    /// <summary>
    /// Konwertuje HTML do PDF z podstawową konfiguracją
    /// </summary>
    /// <param name="htmlContent">Zawartość HTML do konwersji</param>
    /// <returns>Strumień bajtów z wygenerowanym PDF</returns>
    public byte[] ConvertHtmlToPdf(string htmlContent)
    {
        // This blocks the calling thread until the async conversion completes. GetResult rethrows
        // the wrapped Exception from ConvertHtmlToPdfAsync directly rather than inside an
        // AggregateException.
        return ConvertHtmlToPdfAsync(htmlContent, _config).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Konwertuje HTML do PDF z niestandardową konfiguracją
    /// </summary>
    /// <param name="htmlContent">Zawartość HTML do konwersji</param>
    /// <param name="config">Niestandardowa konfiguracja PDF</param>
    /// <returns>Strumień bajtów z wygenerowanym PDF</returns>
    public byte[] ConvertHtmlToPdf(string htmlContent, PdfGenerateConfig config)
    {
        // A config passed here is used for this call only. It does not replace the instance's
        // _config, so later one-argument calls keep the instance settings.
        return ConvertHtmlToPdfAsync(htmlContent, config).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Konwertuje HTML do PDF (wewnętrzna metoda async)
    /// </summary>
    private async Task<byte[]> ConvertHtmlToPdfAsync(string htmlContent, PdfGenerateConfig config)
    {
        // Every failure inside this block is rethrown by the catch below as a plain Exception with
        // a prefixed message. That includes the ArgumentException for empty HTML, Chromium
        // download errors and browser or PDF errors.
        try
        {
            // Null, empty or whitespace-only HTML is rejected before any browser download or
            // launch happens.
            if (string.IsNullOrWhiteSpace(htmlContent))
                throw new ArgumentException("Zawartość HTML nie może być pusta", nameof(htmlContent));

            // Pobierz Chromium jeśli nie został pobrany
            await EnsureChromiumDownloadedAsync();

            // The browser runs headless, and these two command-line switches are passed to every
            // Chromium process that is launched.
            var launchOptions = new LaunchOptions
            {
                Headless = true,
                Args = new[] { "--no-sandbox", "--disable-setuid-sandbox" }
            };

            // A new browser process is started for each conversion. With await using, the page and
            // then the browser are disposed when the method exits, including on exceptions.
            await using var browser = await Puppeteer.LaunchAsync(launchOptions);
            // One page per conversion; the HTML is loaded into it directly instead of being
            // navigated to.
            await using var page = await browser.NewPageAsync();

            // Ustawienie zawartości HTML
            await page.SetContentAsync(htmlContent, new SetContentOptions
            {
                WaitUntil =
                [
                    WaitUntilNavigation.Load
                ]
            });

            // Konfiguracja generowania PDF
            var pdfOptions = new PdfOptions
            {
                Format = config.Format,
                Landscape = config.Landscape,
                MarginOptions = new MarginOptions
                {
                    Top = config.MarginTop,
                    Bottom = config.MarginBottom,
                    Left = config.MarginLeft,
                    Right = config.MarginRight
                },
                PrintBackground = config.PrintBackground
            };

            // Generowanie PDF
            return await page.PdfDataAsync(pdfOptions);
        }
        catch (Exception ex)
        {
            // The original exception is kept as InnerException, so callers can still inspect the
            // underlying error type.
            throw new Exception($"Błąd podczas konwersji HTML do PDF: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Konwertuje HTML do PDF i zapisuje do pliku
    /// </summary>
    /// <param name="htmlContent">Zawartość HTML do konwersji</param>
    /// <param name="outputPath">Ścieżka pliku wyjściowego PDF</param>
    public void ConvertHtmlToPdfFile(string htmlContent, string outputPath)
    {
        // This goes through the blocking wrapper with the instance config, so it behaves like
        // ConvertHtmlToPdf followed by a write.
        var pdfBytes = ConvertHtmlToPdf(htmlContent);
        // The file is written only after the whole PDF has been produced, so a failed conversion
        // never creates or overwrites the output file.
        File.WriteAllBytes(outputPath, pdfBytes);
    }

    /// <summary>
    /// Konwertuje HTML do PDF i zapisuje do pliku (wersja asynchroniczna)
    /// </summary>
    /// <param name="htmlContent">Zawartość HTML do konwersji</param>
    /// <param name="outputPath">Ścieżka pliku wyjściowego PDF</param>
    public async Task ConvertHtmlToPdfFileAsync(string htmlContent, string outputPath)
    {
        // The async path uses the same instance config as the synchronous file variant but awaits
        // instead of blocking.
        var pdfBytes = await ConvertHtmlToPdfAsync(htmlContent, _config);
        // WriteAllBytesAsync creates the file or overwrites an existing one at outputPath.
        await File.WriteAllBytesAsync(outputPath, pdfBytes);
    }

    /// <summary>
    /// Konwertuje plik HTML na PDF
    /// </summary>
    /// <param name="htmlFilePath">Ścieżka pliku HTML</param>
    /// <param name="outputPath">Ścieżka pliku wyjściowego PDF</param>
    public void ConvertHtmlFileToPdf(string htmlFilePath, string outputPath)
    {
        // The HTML file is always read as UTF-8 text, then converted with the instance config like
        // any in-memory HTML string.
        var htmlContent = File.ReadAllText(htmlFilePath, System.Text.Encoding.UTF8);
        ConvertHtmlToPdfFile(htmlContent, outputPath);
    }

    /// <summary>
    /// Ustawia parametry strony dla generowanego PDF
    /// </summary>
    /// <param name="format">Format papieru</param>
    /// <param name="landscape">Orientacja pozioma</param>
    public void SetPageSettings(PaperFormat format, bool landscape)
    {
        // This mutates the shared instance config, so it affects every later call that does not
        // pass its own PdfGenerateConfig.
        _config.Format = format;
        // Orientation is stored alongside the format and copied into PdfOptions.Landscape during
        // conversion.
        _config.Landscape = landscape;
    }

    /// <summary>
    /// Ustawia marginesy dla generowanego PDF
    /// </summary>
    /// <param name="top">Górny margines</param>
    /// <param name="bottom">Dolny margines</param>
    /// <param name="left">Lewy margines</param>
    /// <param name="right">Prawy margines</param>
    public void SetMargins(string top, string bottom, string left, string right)
    {
        // Margins are kept as strings and handed unchanged to MarginOptions, so they must be in a
        // unit form that Chromium's PDF printing accepts, such as "20px".
        _config.MarginTop = top;
        // The bottom margin follows the same rule: it is stored as given and passed through
        // unchanged.
        _config.MarginBottom = bottom;
        // The left margin is also stored unvalidated and applied on the next conversion that uses
        // the instance config.
        _config.MarginLeft = left;
        // All four margins are replaced together, and none of them is checked for null or format
        // here.
        _config.MarginRight = right;
    }
}

/// <summary>
/// Klasa konfiguracji generowania PDF
/// </summary>
public class PdfGenerateConfig
{
    /// <summary>
    /// Format papieru
    /// </summary>
    public PaperFormat Format { get; set; } = PaperFormat.A4;

    /// <summary>
    /// Orientacja pozioma
    /// </summary>
    public bool Landscape { get; set; } = false;

    /// <summary>
    /// Górny margines
    /// </summary>
    public string MarginTop { get; set; } = "20px";

    /// <summary>
    /// Dolny margines
    /// </summary>
    public string MarginBottom { get; set; } = "20px";

    /// <summary>
    /// Lewy margines
    /// </summary>
    public string MarginLeft { get; set; } = "20px";

    /// <summary>
    /// Prawy margines
    /// </summary>
    public string MarginRight { get; set; } = "20px";

    /// <summary>
    /// Czy wydrukować tła
    /// </summary>
    public bool PrintBackground { get; set; } = true;
}
