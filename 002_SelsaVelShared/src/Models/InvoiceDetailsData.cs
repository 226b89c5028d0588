namespace SelsaVel.Shared.Models;

/// <summary>
/// Szczegóły faktury (element Fa)
/// </summary>
public class InvoiceDetailsData
{
    /// <summary>Kod waluty</summary>
    public string Currency { get; set; } = "PLN";
    /// <summary>Data wystawienia</summary>
    public DateTime IssueDate { get; set; }
    /// <summary>Miejsce wystawienia</summary>
    public string? IssuePlace { get; set; }
    /// <summary>Numer faktury</summary>
    public string InvoiceNumber { get; set; } = "";
    /// <summary>Numery dokumentów WZ</summary>
    public List<string> DeliveryNotes { get; set; } = new();
    /// <summary>Data dostawy lub wykonania usługi</summary>
    public DateTime? DeliveryDate { get; set; }
    /// <summary>Okres, którego dotyczy faktura</summary>
    public DatePeriod? InvoicePeriod { get; set; }
    /// <summary>Suma dla stawki 23%</summary>
    public TaxSummary? Tax23 { get; set; }
    /// <summary>Suma dla stawki 22%</summary>
    public TaxSummary? Tax22 { get; set; }
    /// <summary>Suma dla stawki 8%</summary>
    public TaxSummary? Tax8 { get; set; }
    /// <summary>Suma dla stawki 7%</summary>
    public TaxSummary? Tax7 { get; set; }
    /// <summary>Suma dla stawki 5%</summary>
    public TaxSummary? Tax5 { get; set; }
    /// <summary>Suma dla stawki 4%</summary>
    public TaxSummary? Tax4 { get; set; }
    /// <summary>Suma dla stawki 3%</summary>
    public TaxSummary? Tax3 { get; set; }
    /// <summary>Suma dla ryczałtu taksówek</summary>
    public TaxSummary? TaxiFlat { get; set; }
    /// <summary>Suma dla procedury szczególnej</summary>
    public TaxSummary? SpecialProcedure { get; set; }
    /// <summary>Netto 0% (kraj)</summary>
    public decimal? NetAmount0KR { get; set; }
    /// <summary>Netto 0% (WDT)</summary>
    public decimal? NetAmount0WDT { get; set; }
    /// <summary>Netto 0% (eksport)</summary>
    public decimal? NetAmount0EX { get; set; }
    /// <summary>Netto zwolnione</summary>
    public decimal? NetAmountExempt { get; set; }
    /// <summary>Netto poza terytorium kraju</summary>
    public decimal? NetAmountOutsidePoland { get; set; }
    /// <summary>Netto usług z art. 100 ust. 1 pkt 4</summary>
    public decimal? NetAmountArt100 { get; set; }
    /// <summary>Netto odwrotne obciążenie</summary>
    public decimal? NetAmountReverseCharge { get; set; }
    /// <summary>Netto procedura marży</summary>
    public decimal? NetAmountMargin { get; set; }
    /// <summary>Kwota należności ogółem</summary>
    public decimal TotalAmount { get; set; }
    /// <summary>Kurs waluty</summary>
    public decimal? ExchangeRate { get; set; }
    /// <summary>Adnotacje</summary>
    public AnnotationsData Annotations { get; set; } = new();
    /// <summary>Rodzaj faktury</summary>
    public string InvoiceType { get; set; } = "VAT";
    /// <summary>Dane korekty</summary>
    public CorrectionData? Correction { get; set; }
    /// <summary>Zaliczki częściowe</summary>
    public List<PartialAdvancePayment> PartialAdvancePayments { get; set; } = new();
    /// <summary>Faktura z art. 109 ust. 3d</summary>
    public bool FP { get; set; }
    /// <summary>Podmiot powiązany</summary>
    public bool TP { get; set; }
    /// <summary>Dodatkowe opisy</summary>
    public List<KeyValue> AdditionalDescriptions { get; set; } = new();
    /// <summary>Faktury zaliczkowe</summary>
    public List<AdvanceInvoiceReference> AdvanceInvoices { get; set; } = new();
    /// <summary>Zwrot akcyzy</summary>
    public bool ExciseRefund { get; set; }
    /// <summary>Wiersze faktury</summary>
    public List<InvoiceLineData> Lines { get; set; } = new();
    /// <summary>Rozliczenie</summary>
    public SettlementData? Settlement { get; set; }
    /// <summary>Płatność</summary>
    public PaymentData? Payment { get; set; }
    /// <summary>Warunki transakcji</summary>
    public TransactionTermsData? TransactionTerms { get; set; }
    /// <summary>Zamówienie</summary>
    public OrderData? Order { get; set; }
}

/// <summary>
/// Suma netto i podatku dla stawki
/// </summary>
public class TaxSummary
{
    /// <summary>Kwota netto</summary>
    public decimal NetAmount { get; set; }
    /// <summary>Kwota podatku</summary>
    public decimal TaxAmount { get; set; }
    /// <summary>Kwota podatku w PLN</summary>
    public decimal? TaxAmountInPLN { get; set; }
}

/// <summary>
/// Adnotacje faktury
/// </summary>
public class AnnotationsData
{
    /// <summary>Metoda kasowa (P_16)</summary>
    public int CashAccounting { get; set; }
    /// <summary>Samofakturowanie (P_17)</summary>
    public int SelfBilling { get; set; }
    /// <summary>Odwrotne obciążenie (P_18)</summary>
    public int ReverseCharge { get; set; }
    /// <summary>Mechanizm podzielonej płatności (P_18A)</summary>
    public int SplitPayment { get; set; }
    /// <summary>Zwolnienie</summary>
    public ExemptionData Exemption { get; set; } = new();
    /// <summary>Nowe środki transportu</summary>
    public NewTransportMeansData NewTransportMeans { get; set; } = new();
    /// <summary>Procedura uproszczona (P_23)</summary>
    public int SimplifiedProcedure { get; set; }
    /// <summary>Procedura marży</summary>
    public MarginProcedureData MarginProcedure { get; set; } = new();
}

/// <summary>
/// Zwolnienie z podatku
/// </summary>
public class ExemptionData
{
    /// <summary>Czy dostawa jest zwolniona</summary>
    public bool HasExemption { get; set; }
    /// <summary>Podstawa z ustawy</summary>
    public string? LegalBasisUstawy { get; set; }
    /// <summary>Podstawa z dyrektywy</summary>
    public string? LegalBasisDyrektywy { get; set; }
    /// <summary>Inna podstawa</summary>
    public string? OtherLegalBasis { get; set; }
}

/// <summary>
/// Nowe środki transportu
/// </summary>
public class NewTransportMeansData
{
    /// <summary>Czy dotyczy nowych środków transportu</summary>
    public bool HasNewTransportMeans { get; set; }
    /// <summary>Znacznik art. 42 ust. 5</summary>
    public int? Art42_5 { get; set; }
    /// <summary>Środki transportu</summary>
    public List<TransportMeansDetails> TransportMeans { get; set; } = new();
}

/// <summary>
/// Nowy środek transportu
/// </summary>
public class TransportMeansDetails
{
    /// <summary>Data dopuszczenia do użytku</summary>
    public DateTime FirstUseDate { get; set; }
    /// <summary>Numer wiersza</summary>
    public int LineNumber { get; set; }
    /// <summary>Marka</summary>
    public string? Brand { get; set; }
    /// <summary>Model</summary>
    public string? Model { get; set; }
    /// <summary>Kolor</summary>
    public string? Color { get; set; }
    /// <summary>Numer rejestracyjny</summary>
    public string? RegistrationNumber { get; set; }
    /// <summary>Rok produkcji</summary>
    public string? ProductionYear { get; set; }
    /// <summary>Przebieg</summary>
    public string? Mileage { get; set; }
    /// <summary>VIN</summary>
    public string? VIN { get; set; }
    /// <summary>Numer nadwozia</summary>
    public string? BodyNumber { get; set; }
    /// <summary>Numer podwozia</summary>
    public string? ChassisNumber { get; set; }
    /// <summary>Numer ramy</summary>
    public string? FrameNumber { get; set; }
    /// <summary>Typ</summary>
    public string? Type { get; set; }
    /// <summary>Liczba godzin</summary>
    public string? OperatingHours { get; set; }
    /// <summary>Numer kadłuba</summary>
    public string? HullNumber { get; set; }
    /// <summary>Numer seryjny</summary>
    public string? SerialNumber { get; set; }
}

/// <summary>
/// Procedura marży
/// </summary>
public class MarginProcedureData
{
    /// <summary>Czy zastosowano procedurę marży</summary>
    public bool HasMarginProcedure { get; set; }
    /// <summary>Biura podróży</summary>
    public bool? TravelAgency { get; set; }
    /// <summary>Towary używane</summary>
    public bool? UsedGoods { get; set; }
    /// <summary>Dzieła sztuki</summary>
    public bool? ArtWorks { get; set; }
    /// <summary>Przedmioty kolekcjonerskie i antyki</summary>
    public bool? Collectibles { get; set; }
}

/// <summary>
/// Dane faktury korygującej
/// </summary>
public class CorrectionData
{
    /// <summary>Przyczyna korekty</summary>
    public string? CorrectionReason { get; set; }
    /// <summary>Typ korekty</summary>
    public int? CorrectionType { get; set; }
    /// <summary>Faktury korygowane</summary>
    public List<CorrectedInvoiceReference> CorrectedInvoices { get; set; } = new();
    /// <summary>Okres faktury korygowanej</summary>
    public string? CorrectedPeriod { get; set; }
    /// <summary>Poprawny numer faktury korygowanej</summary>
    public string? CorrectedInvoiceNumber { get; set; }
    /// <summary>Sprzedawca przed korektą</summary>
    public SellerData? OriginalSeller { get; set; }
    /// <summary>Nabywcy przed korektą</summary>
    public List<BuyerData> OriginalBuyers { get; set; } = new();
    /// <summary>Kwota przed korektą</summary>
    public decimal? TotalAmountBeforeCorrection { get; set; }
    /// <summary>Kurs waluty przed korektą</summary>
    public decimal? ExchangeRateBeforeCorrection { get; set; }
}

/// <summary>
/// Odwołanie do faktury korygowanej
/// </summary>
public class CorrectedInvoiceReference
{
    /// <summary>Data wystawienia</summary>
    public DateTime IssueDate { get; set; }
    /// <summary>Numer faktury</summary>
    public string InvoiceNumber { get; set; } = "";
    /// <summary>Czy faktura ma numer KSeF</summary>
    public bool HasKSeF { get; set; }
    /// <summary>Numer KSeF</summary>
    public string? KSeFNumber { get; set; }
}

/// <summary>
/// Zaliczka częściowa
/// </summary>
public class PartialAdvancePayment
{
    /// <summary>Data otrzymania</summary>
    public DateTime PaymentDate { get; set; }
    /// <summary>Kwota</summary>
    public decimal Amount { get; set; }
    /// <summary>Kurs waluty</summary>
    public decimal? ExchangeRate { get; set; }
}

/// <summary>
/// Odwołanie do faktury zaliczkowej
/// </summary>
public class AdvanceInvoiceReference
{
    /// <summary>Czy faktura zaliczkowa ma numer KSeF</summary>
    public bool IsKSeF { get; set; }
    /// <summary>Numer faktury zaliczkowej</summary>
    public string? InvoiceNumber { get; set; }
    /// <summary>Numer KSeF faktury zaliczkowej</summary>
    public string? KSeFNumber { get; set; }
}

/// <summary>
/// Wiersz faktury (FaWiersz)
/// </summary>
public class InvoiceLineData
{
    /// <summary>Numer wiersza</summary>
    public int LineNumber { get; set; }
    /// <summary>Identyfikator wiersza</summary>
    public string? UUID { get; set; }
    /// <summary>Data dostawy</summary>
    public DateTime? DeliveryDate { get; set; }
    /// <summary>Nazwa</summary>
    public string? Name { get; set; }
    /// <summary>Indeks</summary>
    public string? Index { get; set; }
    /// <summary>GTIN</summary>
    public string? GTIN { get; set; }
    /// <summary>PKWiU</summary>
    public string? PKWiU { get; set; }
    /// <summary>CN</summary>
    public string? CN { get; set; }
    /// <summary>PKOB</summary>
    public string? PKOB { get; set; }
    /// <summary>Jednostka miary</summary>
    public string? Unit { get; set; }
    /// <summary>Ilość</summary>
    public decimal? Quantity { get; set; }
    /// <summary>Cena jednostkowa netto</summary>
    public decimal? NetUnitPrice { get; set; }
    /// <summary>Cena jednostkowa brutto</summary>
    public decimal? GrossUnitPrice { get; set; }
    /// <summary>Rabat</summary>
    public decimal? Discount { get; set; }
    /// <summary>Wartość netto</summary>
    public decimal? NetValue { get; set; }
    /// <summary>Wartość brutto</summary>
    public decimal? GrossValue { get; set; }
    /// <summary>Kwota VAT</summary>
    public decimal? VATAmount { get; set; }
    /// <summary>Stawka VAT</summary>
    public string? TaxRate { get; set; }
    /// <summary>Stawka OSS</summary>
    public decimal? TaxRateOSS { get; set; }
    /// <summary>Towar z załącznika 15</summary>
    public bool Annex15 { get; set; }
    /// <summary>Kwota akcyzy</summary>
    public decimal? ExciseAmount { get; set; }
    /// <summary>GTU</summary>
    public string? GTU { get; set; }
    /// <summary>Procedura</summary>
    public string? Procedure { get; set; }
    /// <summary>Kurs waluty</summary>
    public decimal? ExchangeRate { get; set; }
    /// <summary>Stan przed korektą</summary>
    public bool? BeforeCorrection { get; set; }
}
