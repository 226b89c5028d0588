using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

namespace SelsaVel.Shared;

/// <summary>
/// Silnik renderowania faktur KSeF przy użyciu zasobu XSLT osadzonego w assembly
/// XSLT transformuje XML faktury na XHTML, który jest następnie wizualizowany
/// Wizualizacja z oryginalnego XSL Stylesheet Ministerstwa Finansów
/// </summary>
public class PrintEngineXslMF : IPrintEngine
{
    /// <summary>
    /// Cache dla skompilowanego arkusza XSLT - optymalizacja performance
    /// </summary>
    private static XslCompiledTransform _cachedTransform;

    /// <summary>
    /// Lock object dla thread-safe cachowania XSLT
    /// </summary>
    private static readonly object _lockObject = new object();

    /// <summary>
    /// Transformator XSLT zaawansowany
    /// </summary>
    private readonly XslCompiledTransform _transform;

    /// <summary>
    /// Konstruktor silnika renderowania - ładuje XSLT z zasobów osadzonego w dll
    /// Wykorzystuje cache dla optymalizacji powtarzanych inicializacji
    /// </summary>
    public PrintEngineXslMF()
    {
        _transform = GetOrCreateTransform();
    }

    /// <summary>
    /// Pobiera lub tworzy skompilowany arkusz transformacji XSL
    /// Skompilowana instancja cached w pamięci dla szybkosci
    /// </summary>
    private static XslCompiledTransform GetOrCreateTransform()
    {
        // Double-check locking pattern dla thread-safe lazy initialization
        if (_cachedTransform != null)
            return _cachedTransform;

        lock (_lockObject)
        {
            // Second check po uzyskaniu lock
            if (_cachedTransform != null)
                return _cachedTransform;

            // Załaduj XSLT z zasobów osadzonych w assembly
            var transform = new XslCompiledTransform();
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            const string resourceName = "SelsaVel.Shared.Schemas.invoice3.xsl";

            using (var xslStream = assembly.GetManifestResourceStream(resourceName))
            {
                if (xslStream == null)
                    throw new InvalidOperationException($"Nie można znaleźć zasobu: {resourceName}");

                var xslReaderSettings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Parse,
                    // Używaj resolver do osadzonych zasobów
                    XmlResolver = new EmbeddedResourceResolver(assembly),
                    MaxCharactersFromEntities = 0
                };

                using (var xslReader = XmlReader.Create(xslStream, xslReaderSettings))
                {
                    // Kontroluj pozwolenia XSLT dla bezpieczeństwa
                    var xsltSettings = new XsltSettings(enableDocumentFunction: true, enableScript: false);
                    transform.Load(xslReader, xsltSettings, new EmbeddedResourceResolver(assembly));
                    
                    // Cache dla przyszłych użyć
                    _cachedTransform = transform;
                    return _cachedTransform;
                }
            }
        }
    }

    /// <summary>
    /// Renderuje HTML z wykorzystaniem XSLT osadzonego w bibliotece
    /// XSLT transformacja konwertuje XML faktury bezpośrednio na wizualizację HTML
    /// </summary>
    /// <param name="xml">Zawartość XML faktury</param>
    /// <param name="ksef_number">Numer KSeF</param>
    /// <param name="ksef_qr">QR code KSeF</param>
    /// <param name="offline_qr">QR code trybu offline</param>
    /// <param name="app_name">Nazwa aplikacji</param>
    /// <returns>Wygenerowany HTML jako ciąg znaków</returns>
    public string PrintHtml(string xml, string ksef_number, string ksef_qr, string offline_qr, string app_name = null, Dictionary<string, string> descriptionSection = null, string descriptionSectionTitle = null)
    {
        if (string.IsNullOrWhiteSpace(xml))
            throw new ArgumentException("XML nie może być pusty", nameof(xml));

        // Parametry do XSLT - TYLKO KT_NrKSeF jest przekazywany do XSLT

        try
        {
            // Wczytaj XML
            var readerSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null // Bezpieczniej: nie resolvuj external entities
            };

            XmlDocument xmlDoc;
            using (var stringReader = new System.IO.StringReader(xml))
            using (var xmlReader = XmlReader.Create(stringReader, readerSettings))
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlReader);
            }

            // Przygotuj arguments dla XSLT - TYLKO parametr KT_NrKSeF
            var argumentList = new XsltArgumentList();
            if (!string.IsNullOrWhiteSpace(ksef_number))
            {
                argumentList.AddParam("KT_NrKSeF", "", ksef_number);
            }
            else
            {
                argumentList.AddParam("KT_NrKSeF", "", "BRAK");
            }

            // Transformuj XML na HTML - KT_NrKSeF MUSI być w Transform() call
            var sw = new StringWriter();
            using (var xhtmlWriter = XmlWriter.Create(sw, new XmlWriterSettings
            {
                Encoding = System.Text.Encoding.UTF8,
                Indent = true,
                OmitXmlDeclaration = false
            }))
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                
                _transform.Transform(xmlDoc, argumentList, xhtmlWriter, new EmbeddedResourceResolver(assembly));
            }

            string html = sw.ToString();

            // Dodaj QR kody i dodatkowe informacje
            if (!string.IsNullOrWhiteSpace(ksef_qr) || !string.IsNullOrWhiteSpace(offline_qr) || 
                !string.IsNullOrWhiteSpace(app_name) || (descriptionSection != null && descriptionSection.Count > 0))
            {
                html = AddAdditionalInfo(html, ksef_qr, offline_qr, app_name, descriptionSection, descriptionSectionTitle);
            }

            return html;
        }
        catch (XmlException ex)
        {
            throw new InvalidOperationException($"Błąd parsowania XML: {ex.Message}", ex);
        }
        catch (XsltException ex)
        {
            throw new InvalidOperationException($"Błąd transformacji XSLT: {ex.Message}", ex);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Błąd generowania HTML: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Dodaje QR kody i dodatkowe informacje do HTML
    /// Wstawia QR kody przed zamknięciem tagu body
    /// </summary>
    private string AddAdditionalInfo(string html, string ksef_qr, string offline_qr, string app_name, Dictionary<string, string> descriptionSection = null, string descriptionSectionTitle = null)
    {
        // Szukaj tagu </body> i wstawiaj nowe elementy
        string result = html;

        // 0. Dodaj sekcję opisową na górze (jeśli istnieje)
        if (descriptionSection != null && descriptionSection.Count > 0)
        {
            string title = descriptionSectionTitle ?? "Sekcja opisowa";
            string bodyTag = "<body";
            int bodyTagStart = result.IndexOf(bodyTag, StringComparison.OrdinalIgnoreCase);
            if (bodyTagStart >= 0)
            {
                int bodyTagEnd = result.IndexOf(">", bodyTagStart);
                if (bodyTagEnd >= 0)
                {
                    bodyTagEnd += 1; // za znakiem >
                    
                    var descHtml = new System.Text.StringBuilder();
                    descHtml.Append("<div style=\"background:#e8f5e9;border-left:3px solid #27ae60;padding:12px;margin:12px 0;border-radius:4px;font-size:12px;\">");
                    descHtml.Append($"<h2 style=\"color:#27ae60;margin:0 0 8px 0;font-size:14px;border-bottom:1px solid #ddd;padding-bottom:6px;\">{WebUtility.HtmlEncode(title)}</h2>");
                    
                    foreach (var kvp in descriptionSection)
                    {
                        descHtml.Append($"<p style=\"margin:2px 0;\"><strong style=\"color:#2c3e50;\">{WebUtility.HtmlEncode(kvp.Key)}:</strong> {WebUtility.HtmlEncode(kvp.Value)}</p>");
                    }
                    
                    descHtml.Append("</div>");
                    result = result.Insert(bodyTagEnd, descHtml.ToString());
                }
            }
        }

        // 1. Dodaj QR KSeF (jeśli istnieje)
        if (!string.IsNullOrWhiteSpace(ksef_qr))
        {
            // Szukaj naturalnego miejsca - po sekcji nagłówka z numerem KSeF
            string ksefSearch = "Nr KSeF:";
            int ksefNumberPos = result.IndexOf(ksefSearch, StringComparison.OrdinalIgnoreCase);
            if (ksefNumberPos >= 0)
            {
                // Znajdź koniec bloku z numerem KSeF
                int blockEnd = result.IndexOf("</b>", ksefNumberPos);
                if (blockEnd >= 0)
                {
                    blockEnd += 4; // za znakiem </b>
                    string qrKSeFHtml = $"<br/><img src=\"{WebUtility.HtmlEncode(PrintEngineTmpl.ConvertToBase64Image(ksef_qr))}\" alt=\"KSeF QR\" style=\"max-width:200px;\"/>";
                    result = result.Insert(blockEnd, qrKSeFHtml);
                }
            }
        }

        // 2. Dodaj QR Offline i Nazwę aplikacji przed zamknięciem body
        string bodyCloseTag = "</body>";
        
        if (!string.IsNullOrWhiteSpace(offline_qr))
        {
            int bodyClosePos = result.LastIndexOf(bodyCloseTag, StringComparison.OrdinalIgnoreCase);
            if (bodyClosePos >= 0)
            {
                string qrOfflineHtml = $"<div style=\"text-align:center;margin-top:20px;\"><img src=\"{WebUtility.HtmlEncode(PrintEngineTmpl.ConvertToBase64ImageWithLabel(offline_qr, "CERTYFIKAT"))}\" alt=\"Offline QR\" style=\"max-width:200px;\"/></div>";
                result = result.Insert(bodyClosePos, qrOfflineHtml);
            }
        }

        // 3. Dodaj nazwę aplikacji (na samym końcu przed body)
        if (!string.IsNullOrWhiteSpace(app_name))
        {
            int bodyClosePos = result.LastIndexOf(bodyCloseTag, StringComparison.OrdinalIgnoreCase);
            if (bodyClosePos >= 0)
            {
                string appNameHtml = $"<div style=\"text-align:center;margin-top:10px;font-size:0.8em;color:#666;\">Wygenerowano przez: {WebUtility.HtmlEncode(app_name)}</div>";
                result = result.Insert(bodyClosePos, appNameHtml);
            }
        }

        return result;
    }

    /// <summary>
    /// Customowy resolver dla osadzonych zasobów
    /// Resolwuje odniesienia do plików DTD i schematów w embedded resources assembly
    /// </summary>
    private class EmbeddedResourceResolver : XmlUrlResolver
    {
        private readonly Assembly _assembly;

        public EmbeddedResourceResolver(Assembly assembly)
        {
            _assembly = assembly;
        }

        /// <summary>
        /// Resolwuje absolutny URL do embedded resource
        /// Obsługuje pliki XSLT, schematy (XSD), i DTD
        /// </summary>
        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            var uriString = absoluteUri.ToString();

            // Kiedy szuka WspolneSzablonyWizualizacji - zwróć embedded resource
            if (uriString.Contains("WspolneSzablonyWizualizacji"))
            {
                var resourceName = "SelsaVel.Shared.Schemas.WspolneSzablonyWizualizacji_v12-0E.xsl";
                var stream = _assembly.GetManifestResourceStream(resourceName);
                if (stream != null)
                    return stream;
            }

            // Kiedy szuka KodyKrajow - zwróć embedded resource
            if (uriString.Contains("KodyKrajow"))
            {
                var resourceName = "SelsaVel.Shared.Schemas.KodyKrajow_v10-0E.xsd";
                var stream = _assembly.GetManifestResourceStream(resourceName);
                if (stream != null)
                    return stream;
            }

            // Dla .xsd i .dtd - zwróć pusty schemat (SECURITY: bez external resolution)
            if (uriString.EndsWith(".xsd") || uriString.EndsWith(".dtd"))
            {
                return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?><xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"root\"/></xs:schema>"));
            }

            // Fallback: zwróć pusty stream - BLOKUJ wszelkie external requests
            return new MemoryStream();
        }
    }
}
