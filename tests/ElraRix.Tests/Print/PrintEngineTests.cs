/*
 * Tests the invoice print path: parsing a KSeF invoice XML into seller, buyer, lines and VAT sums,
 * rendering HTML with the template engine and the XSL engines, embedding QR codes as PNG data
 * URLs, and turning HTML into PDF with an installed Chromium. Each test builds its own parser or
 * engine over PrintSample.Xml.
 */
using System.Text.RegularExpressions;
using SelsaVel.Shared;
using SelsaVel.Shared.Parsers;

namespace ElraRix.Tests.Print;

public class PrintEngineTests
{
    /// <summary>
    /// Links given as QR inputs; the engines turn each into a PNG QR code instead of using it as an
    /// image source.
    /// </summary>
    private const string KsefLink = "https://qr-test.ksef.mf.gov.pl/invoice/5260250274/01-02-2026/abc";
    private const string CertificateLink = "https://qr-test.ksef.mf.gov.pl/certificate/Nip/5260250274/5260250274/01AB/abc/sig";

    [Fact]
    public void KSeFXmlParser_ReadsSellerBuyerLines_AndEachVatSumOnce()
    {
        var data = new KSeFXmlParser().Parse(PrintSample.Xml);

        Assert.Equal("5260250274", data.Seller.NIP);
        Assert.Equal("Sprzedawca Sp. z o.o.", data.Seller.Name);
        Assert.Equal("Nabywca Łódź S.A.", data.Buyer.Name);
        var line = Assert.Single(data.Details.Lines);
        Assert.Equal("Usługa doradcza", line.Name);
        // The sample's single line is 100.00 net at 23%, so Tax23 holds 100.00 net and 23.00 VAT.
        Assert.Equal(100.00m, data.Details.Tax23!.NetAmount);
        Assert.Equal(23.00m, data.Details.Tax23.TaxAmount);
        // P_13_1 belongs to one rate only: no second copy under 22%, nor P_13_2/P_13_4 twice.
        Assert.Null(data.Details.Tax22);
        Assert.Null(data.Details.Tax7);
        Assert.Null(data.Details.TaxiFlat);
    }

    [Fact]
    public void PrintEngineTmpl_RendersTotalsOnce_WithBothQrCodesAsPngDataUrls()
    {
        var html = new PrintEngineTmpl().PrintHtml(PrintSample.Xml, PrintSample.KsefNumber, KsefLink, CertificateLink, "ElraRix");

        // The totals row as rendered: net 100.00 plus VAT 23.00 gives gross 123.00.
        Assert.Contains("<th>Razem</th><th class=\"num\">100.00</th><th class=\"num\">23.00</th><th class=\"num\">123.00</th>", html);
        Assert.Contains(PrintSample.KsefNumber, html);
        Assert.Contains("ElraRix", html);
        // Captures the base64 payload of each inline PNG; two are expected, one per link.
        var images = Regex.Matches(html, "src=\"data:image/png;base64,([^\"]+)\"");
        Assert.Equal(2, images.Count);
        foreach (Match image in images)
            Assert.Equal([0x89, (byte)'P', (byte)'N', (byte)'G'], Convert.FromBase64String(image.Groups[1].Value)[..4]);
    }

    [Fact]
    public void PrintEngineTmpl_InvertedSection_ShowsItsTextForAnInvoiceWithoutLines()
    {
        var engine = new PrintEngineTmpl();
        // The Items section repeats once per line; the inverted ^Items section renders only when
        // there are no lines.
        engine.SetCustomTemplate("{{#Items}}{{Position}}{{/Items}}{{^Items}}Brak pozycji{{/Items}}");
        // Removes every FaWiersz element, matching non-greedily across newlines, so the invoice
        // has no lines.
        var withoutLines = Regex.Replace(PrintSample.Xml, "<FaWiersz>.*?</FaWiersz>", "", RegexOptions.Singleline);

        // With one line, the section prints its Position "1" and the inverted section prints
        // nothing.
        Assert.Equal("1", engine.PrintHtml(PrintSample.Xml, PrintSample.KsefNumber, KsefLink, null));
        Assert.Equal("Brak pozycji", engine.PrintHtml(withoutLines, PrintSample.KsefNumber, KsefLink, null));
    }

    [Fact]
    public void PrintEngineXslMF_ShowsKsefNumber_WithQrAfterIt()
    {
        // A value that is already a data URL is used as the img source unchanged.
        var html = new PrintEngineXslMF().PrintHtml(PrintSample.Xml, PrintSample.KsefNumber, "data:image/png;base64,AAAA", null);

        Assert.Contains($"Nr KSeF: <b>{PrintSample.KsefNumber}</b><br/><img src=\"data:image/png;base64,AAAA\"", html);
        Assert.Contains("Usługa doradcza", html);

        // Links, as the template engine takes them, become PNG QR codes, not raw image sources.
        var fromLinks = new PrintEngineXslMF().PrintHtml(PrintSample.Xml, PrintSample.KsefNumber, KsefLink, CertificateLink);
        Assert.Equal(2, Regex.Matches(fromLinks, "<img src=\"data:image/png;base64,").Count);
    }

    [Fact]
    public void PrintEngine_LoadsResFakturaXslt_AndShowsKsefNumber()
    {
        var html = new PrintEngine().PrintHtml(PrintSample.Xml, PrintSample.KsefNumber, null, null);

        Assert.Contains($"Nr KSeF: <b>{PrintSample.KsefNumber}</b>", html);
        Assert.Contains("FV/1/2026", html);
    }

    [Fact]
    public void PrintEngine_MalformedXml_Throws_InsteadOfReturningEmptyHtml()
    {
        // An unclosed root element must surface as InvalidOperationException rather than an empty
        // string.
        Assert.Throws<InvalidOperationException>(() => new PrintEngine().PrintHtml("<Faktura>", PrintSample.KsefNumber, null, null));
    }

    [Fact]
    public void HtmlToPdf_WithInstalledChromium_MakesPdf()
    {
        PrintSample.UseInstalledChromium();
        var html = new PrintEngineTmpl().PrintHtml(PrintSample.Xml, PrintSample.KsefNumber, KsefLink, null);

        var pdf = new HtmlToPdf().ConvertHtmlToPdf(html);

        // A PDF file begins with the ASCII header "%PDF".
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
    }
}
