using System.Xml;
using System.Xml.Xsl;

namespace SelsaVel.Shared;

/// <summary>
/// Silnik do renderowania faktur KSeF z wykorzystaniem XSLT
/// </summary>
public class PrintEngine : IPrintEngine
{
    /// <summary>
    /// Oficjalny URL arkusza XSLT Ministerstwa Finansów (dokumentacyjnie)
    /// </summary>
    private const string OfficialXsltUrl = "http://crd.gov.pl/wzor/2025/06/25/13775/styl.xsl";

    /// <summary>
    /// Renderuje HTML z wykorzystaniem ścieżki do pliku XSLT
    /// </summary>
    /// <param name="xml">Zawartość XML faktury</param>
    /// <param name="ksef_number">Numer KSeF</param>
    /// <param name="ksef_qr">QR code KSeF</param>
    /// <param name="offline_qr">QR code trybu offline</param>
    /// <param name="app_name">Nazwa aplikacji</param>
    /// <returns>Wygenerowany HTML jako ciąg znaków</returns>
    public string PrintHtml(string xml, string ksef_number, string ksef_qr, string offline_qr, string app_name = null, Dictionary<string, string> descriptionSection = null, string descriptionSectionTitle = null)
    {
        using (var output = new StringWriter())
        {
            try
            {
                // Pobierz ścieżkę do pliku XSLT
                string xsltPath = Path.Combine(AppContext.BaseDirectory, "res", "faktura.xslt");

                // Utwórz XslCompiledTransform
                var transform = new XslCompiledTransform();

                // Konfiguruj XSLT settings z dozwolonym dokumentem
                XsltSettings xsltSettings = new XsltSettings(true, true);

                // Resolver dla odwołań z arkusza XSLT
                XmlUrlResolver resolver = new XmlUrlResolver();

                // Wczytaj XSLT z pliku
                var xmlSettings = new XmlReaderSettings
                {
                    XmlResolver = resolver,
                    DtdProcessing = DtdProcessing.Parse
                };

                using (var xslReader = XmlReader.Create(xsltPath, xmlSettings))
                {
                    transform.Load(xslReader, xsltSettings, resolver);
                }

                // Ustaw parametry XSLT
                var args = new XsltArgumentList();
                args.AddParam("NumerKsef", "", ksef_number);

                var readerSettings = new XmlReaderSettings();
                readerSettings.XmlResolver = resolver;
                // Zabroń przetwarzania DTD
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;

                // Przekształć XML string na XmlReader
                using (var stringReader = new System.IO.StringReader(xml))
                using (var xmlReader = XmlReader.Create(stringReader))
                using (var xmlWriter = XmlWriter.Create(output, transform.OutputSettings))
                {
                    // Wykonaj transformację
                    transform.Transform(xmlReader, args, xmlWriter, resolver);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Wystąpił błąd podczas wizualizacji faktury:");
                Console.WriteLine(ex.Message);
                throw new InvalidOperationException($"Błąd generowania HTML: {ex.Message}", ex);
            }

            return output.ToString();
        }
    }
}
