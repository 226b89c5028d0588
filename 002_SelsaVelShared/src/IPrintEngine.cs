namespace SelsaVel.Shared;

/// <summary>
/// Silnik wizualizacji faktury KSeF do HTML
/// </summary>
public interface IPrintEngine
{
    /// <summary>
    /// Renderuje HTML faktury
    /// </summary>
    /// <param name="xml">Zawartość XML faktury</param>
    /// <param name="ksef_number">Numer KSeF</param>
    /// <param name="ksef_qr">QR code KSeF</param>
    /// <param name="offline_qr">QR code trybu offline</param>
    /// <param name="app_name">Nazwa aplikacji</param>
    /// <param name="descriptionSection">Sekcja opisowa (klucz - wartość)</param>
    /// <param name="descriptionSectionTitle">Tytuł sekcji opisowej</param>
    /// <returns>Wygenerowany HTML</returns>
    string PrintHtml(string xml, string ksef_number, string ksef_qr, string offline_qr, string app_name = null, Dictionary<string, string> descriptionSection = null, string descriptionSectionTitle = null);
}
