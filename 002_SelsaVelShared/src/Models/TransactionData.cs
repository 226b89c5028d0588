namespace SelsaVel.Shared.Models;

/// <summary>
/// Warunki transakcji
/// </summary>
public class TransactionTermsData
{
    /// <summary>Umowy</summary>
    public List<ContractReference> Contracts { get; set; } = new();
    /// <summary>Zamówienia</summary>
    public List<OrderReference> Orders { get; set; } = new();
    /// <summary>Numery partii towaru</summary>
    public List<string> BatchNumbers { get; set; } = new();
    /// <summary>Warunki dostawy</summary>
    public string? DeliveryTerms { get; set; }
    /// <summary>Kurs umowny</summary>
    public decimal? ContractExchangeRate { get; set; }
    /// <summary>Waluta umowna</summary>
    public string? ContractCurrency { get; set; }
    /// <summary>Transport</summary>
    public List<TransportData> Transports { get; set; } = new();
    /// <summary>Podmiot pośredniczący</summary>
    public bool IntermediaryEntity { get; set; }
}

/// <summary>
/// Odwołanie do umowy
/// </summary>
public class ContractReference
{
    /// <summary>Data umowy</summary>
    public DateTime? ContractDate { get; set; }
    /// <summary>Numer umowy</summary>
    public string? ContractNumber { get; set; }
}

/// <summary>
/// Odwołanie do zamówienia
/// </summary>
public class OrderReference
{
    /// <summary>Data zamówienia</summary>
    public DateTime? OrderDate { get; set; }
    /// <summary>Numer zamówienia</summary>
    public string? OrderNumber { get; set; }
}

/// <summary>
/// Transport
/// </summary>
public class TransportData
{
    /// <summary>Rodzaj transportu</summary>
    public int? TransportType { get; set; }
    /// <summary>Znacznik innego transportu</summary>
    public string? OtherTransportType { get; set; }
    /// <summary>Opis innego transportu</summary>
    public string? OtherTransportDescription { get; set; }
    /// <summary>Przewoźnik</summary>
    public CarrierData? Carrier { get; set; }
    /// <summary>Numer zlecenia transportu</summary>
    public string? TransportOrderNumber { get; set; }
    /// <summary>Rodzaj ładunku</summary>
    public int? CargoType { get; set; }
    /// <summary>Znacznik innego ładunku</summary>
    public string? OtherCargoType { get; set; }
    /// <summary>Opis innego ładunku</summary>
    public string? OtherCargoDescription { get; set; }
    /// <summary>Jednostka opakowania</summary>
    public string? PackagingUnit { get; set; }
    /// <summary>Rozpoczęcie transportu</summary>
    public DateTime? TransportStartDateTime { get; set; }
    /// <summary>Zakończenie transportu</summary>
    public DateTime? TransportEndDateTime { get; set; }
    /// <summary>Wysyłka z</summary>
    public AddressData? ShipFrom { get; set; }
    /// <summary>Wysyłka przez</summary>
    public List<AddressData> ShipVia { get; set; } = new();
    /// <summary>Wysyłka do</summary>
    public AddressData? ShipTo { get; set; }
}

/// <summary>
/// Przewoźnik
/// </summary>
public class CarrierData
{
    /// <summary>Dane identyfikacyjne przewoźnika</summary>
    public BuyerData? CarrierInfo { get; set; }
    /// <summary>Adres przewoźnika</summary>
    public AddressData? CarrierAddress { get; set; }
}

/// <summary>
/// Zamówienie (faktura zaliczkowa)
/// </summary>
public class OrderData
{
    /// <summary>Wartość zamówienia</summary>
    public decimal OrderValue { get; set; }
    /// <summary>Wiersze zamówienia</summary>
    public List<OrderLineData> OrderLines { get; set; } = new();
}

/// <summary>
/// Wiersz zamówienia
/// </summary>
public class OrderLineData
{
    /// <summary>Numer wiersza</summary>
    public int LineNumber { get; set; }
    /// <summary>Identyfikator wiersza</summary>
    public string? UUID { get; set; }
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
    /// <summary>Wartość netto</summary>
    public decimal? NetValue { get; set; }
    /// <summary>Kwota VAT</summary>
    public decimal? VATAmount { get; set; }
    /// <summary>Stawka VAT</summary>
    public string? TaxRate { get; set; }
    /// <summary>Stawka OSS</summary>
    public decimal? TaxRateOSS { get; set; }
    /// <summary>Towar z załącznika 15</summary>
    public bool Annex15 { get; set; }
    /// <summary>GTU</summary>
    public string? GTU { get; set; }
    /// <summary>Procedura</summary>
    public string? Procedure { get; set; }
    /// <summary>Kwota akcyzy</summary>
    public decimal? ExciseAmount { get; set; }
    /// <summary>Stan przed korektą</summary>
    public bool BeforeCorrection { get; set; }
}
