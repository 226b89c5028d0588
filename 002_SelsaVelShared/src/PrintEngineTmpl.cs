using System.Collections.Generic;
using SelsaVel.Shared.Models;
using SelsaVel.Shared.Parsers;
using SelsaVel.Shared.Templates;

namespace SelsaVel.Shared;

/// <summary>
/// Zaawansowany silnik escalania faktur KSeF - wersja template-based
/// Implementuje interfejs IPrintEngine i używa parsowania XML oraz escalania szablonów
/// </summary>
public class PrintEngineTmpl : IPrintEngine
{
    /// <summary>
    /// Ścieżka do niestandardowego szablonu HTML (opcjonalnie)
    /// </summary>
    private string _customTemplate;

    /// <summary>
    /// Parser XML faktur KSeF
    /// </summary>
    private readonly KSeFXmlParser _parser;

    /// <summary>
    /// Escalator szablonów HTML
    /// </summary>
    private readonly TemplateEngine _templateEngine;

    /// <summary>
    /// Konstruktor silnika escalania
    /// </summary>
    public PrintEngineTmpl()
    {
        _parser = new KSeFXmlParser();
        _templateEngine = new TemplateEngine();
    }

    /// <summary>
    /// Generuje HTML z szablonu i danych XML
    /// </summary>
    /// <param name="xml">Zawartość XML faktury</param>
    /// <param name="ksef_number">Numer KSeF</param>
    /// <param name="ksef_qr">Dane do QR KSeF (Base64, URL, lub plaintext do wygenerowania)</param>
    /// <param name="offline_qr">Dane do QR offline (Base64, URL, lub plaintext do wygenerowania)</param>
    /// <param name="app_name">Nazwa aplikacji/systemu</param>
    /// <returns>Wygenerowany HTML</returns>
    public string PrintHtml(
        string xml,
        string ksef_number,
        string ksef_qr,
        string offline_qr,
        string app_name = null,
        Dictionary<string, string> descriptionSection = null,
        string descriptionSectionTitle = null)
    {
        try
        {
            // Parsuj XML
            var invoiceData = _parser.Parse(xml);

            // Ustaw parametry zewnętrzne
            invoiceData.KSeFNumber = ksef_number;
            invoiceData.KSeFQR = ConvertToBase64Image(ksef_qr);
            invoiceData.OfflineQR = ConvertToBase64ImageWithLabel(offline_qr, "CERTYFIKAT");
            invoiceData.AppName = app_name;

            // Jeśli podano sekcję opisową, dodaj ją do danych faktury
            if (descriptionSection != null && descriptionSection.Count > 0)
            {
                invoiceData.DescriptionSection = descriptionSection
                    .Select(kvp => new KeyValue { Key = kvp.Key, Value = kvp.Value })
                    .ToList();

                // Jeśli podano własny tytuł sekcji, użyj go
                if (!string.IsNullOrWhiteSpace(descriptionSectionTitle))
                {
                    invoiceData.DescriptionSectionTitle = descriptionSectionTitle;
                }
            }

            // Pobierz szablon
            string template = _customTemplate ?? InvoiceHtmlTemplate.GetDefaultTemplate();

            // Escaluj dane do szablonu
            return _templateEngine.Render(template, invoiceData);
        }
        catch (Exception ex)
        {
            throw new Exception($"Błąd podczas generowania HTML: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Konwertuje dane QR do formatu Base64 PNG
    /// Obsługuje: już wygenerowane Base64, URLs, lub samo wygenerowanie QR z plaintext
    /// </summary>
    internal static string ConvertToBase64Image(string qrInput)
    {
        if (string.IsNullOrWhiteSpace(qrInput))
            return string.Empty;

        // Jeśli już jest w formacie Data URL, zwróć bez zmian
        if (qrInput.StartsWith("data:image/", StringComparison.OrdinalIgnoreCase))
            return qrInput;

        // Jeśli wygląda jak Base64 (czyści format), dodaj prefix Data URL
        if (IsBase64String(qrInput))
            return $"data:image/png;base64,{qrInput}";

        // W przeciwnym razie wygeneruj QR z plaintext (URL, ID, cokolwiek)
        try
        {
            byte[] pngBytes = KSeF.Client.Api.Services.QrCodeService.GenerateQrCode(qrInput, 10, 300);
            string base64 = Convert.ToBase64String(pngBytes);
            return $"data:image/png;base64,{base64}";
        }
        catch (Exception ex)
        {
            throw new Exception($"Błąd podczas generowania kodu QR dla '{qrInput}': {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Konwertuje dane QR do formatu Base64 PNG z etykietą
    /// Obsługuje: już wygenerowane Base64, URLs, lub samo wygenerowanie QR z plaintext
    /// Etykieta umieszczana w prawym dolnym rogu
    /// </summary>
    internal static string ConvertToBase64ImageWithLabel(string qrInput, string label)
    {
        if (string.IsNullOrWhiteSpace(qrInput))
            return string.Empty;

        // Jeśli już jest w formacie Data URL, zwróć bez zmian
        if (qrInput.StartsWith("data:image/", StringComparison.OrdinalIgnoreCase))
            return qrInput;

        // Jeśli wygląda jak Base64 (czysty format), dodaj label do istniejącego QR
        if (IsBase64String(qrInput))
        {
            string base64 = string.Empty;
            try
            {
                byte[] pngBytes = Convert.FromBase64String(qrInput);
                byte[] labeledQr = KSeF.Client.Api.Services.QrCodeService.AddLabelToQrCode(pngBytes, label, 16);
                base64 = Convert.ToBase64String(labeledQr);
                return $"data:image/png;base64,{base64}";
            }
            catch
            {
                // Jeśli nie udało się dodać label, zwróć oryginalny Base64
                return $"data:image/png;base64,{qrInput}";
            }
        }

        // W przeciwnym razie wygeneruj QR z plaintext i dodaj etykietę
        try
        {
            byte[] pngBytes = KSeF.Client.Api.Services.QrCodeService.GenerateQrCode(qrInput, 10, 300);
            byte[] labeledQr = KSeF.Client.Api.Services.QrCodeService.AddLabelToQrCode(pngBytes, label, 16);
            string base64 = Convert.ToBase64String(labeledQr);
            return $"data:image/png;base64,{base64}";
        }
        catch (Exception ex)
        {
            throw new Exception($"Błąd podczas generowania kodu QR dla '{qrInput}': {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Sprawdza czy string wygląda jak Base64 (czyści format Base64, bez prefiksów)
    /// </summary>
    private static bool IsBase64String(string base64)
    {
        if (string.IsNullOrWhiteSpace(base64))
            return false;

        // Usuń białe znaki
        base64 = base64.Trim();

        // Base64 zawierające tylko: A-Z, a-z, 0-9, +, /, =
        // i długość jest wielokrotnością 4
        if (base64.Length % 4 != 0)
            return false;

        try
        {
            Convert.FromBase64String(base64);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Pobiera domyślny szablon HTML
    /// </summary>
    /// <returns>Zawartość domyślnego szablonu</returns>
    public string GetDefaultTemplate()
    {
        return InvoiceHtmlTemplate.GetDefaultTemplate();
    }

    /// <summary>
    /// Ustawia niestandardowy szablon HTML
    /// </summary>
    /// <param name="template">Tekst szablonu HTML</param>
    public void SetCustomTemplate(string template)
    {
        _customTemplate = template;
    }

    /// <summary>
    /// Resetuje szablon do domyślnego
    /// </summary>
    public void ResetToDefaultTemplate()
    {
        _customTemplate = null;
    }

    /// <summary>
    /// Parsuje XML faktury i zwraca model danych
    /// Przydatne do diagnostyki i testów
    /// </summary>
    /// <param name="xml">Zawartość XML</param>
    /// <returns>Model danych faktury</returns>
    public InvoiceData ParseInvoice(string xml)
    {
        return _parser.Parse(xml);
    }
}
