namespace SelsaVel.Shared.Models;

/// <summary>
/// Dane faktury FA(3) odczytane przez KSeFXmlParser, uzupełnione o dane techniczne wizualizacji
/// </summary>
public class InvoiceData
{
    /// <summary>Nagłówek dokumentu</summary>
    public HeaderData Header { get; set; } = new();
    /// <summary>Sprzedawca (Podmiot1)</summary>
    public SellerData Seller { get; set; } = new();
    /// <summary>Nabywca (Podmiot2)</summary>
    public BuyerData Buyer { get; set; } = new();
    /// <summary>Podmioty trzecie (Podmiot3)</summary>
    public List<ThirdPartyData> ThirdParties { get; set; } = new();
    /// <summary>Podmiot upoważniony</summary>
    public AuthorizedEntityData? AuthorizedEntity { get; set; }
    /// <summary>Szczegóły faktury (Fa)</summary>
    public InvoiceDetailsData Details { get; set; } = new();
    /// <summary>Stopka</summary>
    public FooterData? Footer { get; set; }
    /// <summary>Załącznik</summary>
    public AttachmentData? Attachment { get; set; }
    /// <summary>Numer KSeF</summary>
    public string? KSeFNumber { get; set; }
    /// <summary>Kod QR KSeF jako Data URL PNG</summary>
    public string? KSeFQR { get; set; }
    /// <summary>Kod QR certyfikatu offline jako Data URL PNG</summary>
    public string? OfflineQR { get; set; }
    /// <summary>Nazwa aplikacji</summary>
    public string? AppName { get; set; }
    /// <summary>Sekcja opisowa (klucz - wartość)</summary>
    public List<KeyValue> DescriptionSection { get; set; } = new();
    /// <summary>Tytuł sekcji opisowej</summary>
    public string DescriptionSectionTitle { get; set; } = "Sekcja opisowa";
}

/// <summary>
/// Nagłówek faktury (Naglowek)
/// </summary>
public class HeaderData
{
    /// <summary>Kod formularza</summary>
    public string FormCode { get; set; } = "";
    /// <summary>Kod systemowy</summary>
    public string SystemCode { get; set; } = "";
    /// <summary>Wersja schematu</summary>
    public string SchemaVersion { get; set; } = "";
    /// <summary>Wariant formularza</summary>
    public int FormVariant { get; set; }
    /// <summary>Data wytworzenia faktury</summary>
    public DateTime InvoiceCreationDate { get; set; }
    /// <summary>Nazwa systemu wystawcy</summary>
    public string? SystemInfo { get; set; }
}

/// <summary>
/// Para klucz - wartość (DodatkowyOpis, sekcja opisowa)
/// </summary>
public class KeyValue
{
    /// <summary>Numer wiersza, którego dotyczy opis</summary>
    public int? LineNumber { get; set; }
    /// <summary>Klucz</summary>
    public string Key { get; set; } = "";
    /// <summary>Wartość</summary>
    public string Value { get; set; } = "";
}

/// <summary>
/// Okres od - do
/// </summary>
public class DatePeriod
{
    /// <summary>Początek okresu</summary>
    public DateTime From { get; set; }
    /// <summary>Koniec okresu</summary>
    public DateTime To { get; set; }
}
