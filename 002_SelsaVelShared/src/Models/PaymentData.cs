namespace SelsaVel.Shared.Models;

/// <summary>
/// Rozliczenie (obciążenia i odliczenia)
/// </summary>
public class SettlementData
{
    /// <summary>Obciążenia</summary>
    public List<ChargeItem> Charges { get; set; } = new();
    /// <summary>Suma obciążeń</summary>
    public decimal? TotalCharges { get; set; }
    /// <summary>Odliczenia</summary>
    public List<DeductionItem> Deductions { get; set; } = new();
    /// <summary>Suma odliczeń</summary>
    public decimal? TotalDeductions { get; set; }
    /// <summary>Do zapłaty</summary>
    public decimal? AmountToPay { get; set; }
    /// <summary>Do rozliczenia</summary>
    public decimal? AmountToSettle { get; set; }
}

/// <summary>
/// Obciążenie
/// </summary>
public class ChargeItem
{
    /// <summary>Kwota</summary>
    public decimal Amount { get; set; }
    /// <summary>Powód</summary>
    public string Reason { get; set; } = "";
}

/// <summary>
/// Odliczenie
/// </summary>
public class DeductionItem
{
    /// <summary>Kwota</summary>
    public decimal Amount { get; set; }
    /// <summary>Powód</summary>
    public string Reason { get; set; } = "";
}

/// <summary>
/// Płatność
/// </summary>
public class PaymentData
{
    /// <summary>Zapłacono</summary>
    public bool? Paid { get; set; }
    /// <summary>Data zapłaty</summary>
    public DateTime? PaymentDate { get; set; }
    /// <summary>Znacznik zapłaty częściowej</summary>
    public int? PartialPaymentIndicator { get; set; }
    /// <summary>Zapłaty częściowe</summary>
    public List<PartialPayment> PartialPayments { get; set; } = new();
    /// <summary>Terminy płatności</summary>
    public List<PaymentDeadline> PaymentDeadlines { get; set; } = new();
    /// <summary>Forma płatności</summary>
    public int? PaymentForm { get; set; }
    /// <summary>Znacznik innej formy płatności</summary>
    public string? OtherPaymentForm { get; set; }
    /// <summary>Opis płatności</summary>
    public string? PaymentDescription { get; set; }
    /// <summary>Rachunki bankowe</summary>
    public List<BankAccountData> BankAccounts { get; set; } = new();
    /// <summary>Rachunki faktora</summary>
    public List<BankAccountData> FactorAccounts { get; set; } = new();
    /// <summary>Skonto</summary>
    public DiscountData? Discount { get; set; }
    /// <summary>Link do płatności</summary>
    public string? PaymentLink { get; set; }
    /// <summary>Identyfikator płatności KSeF</summary>
    public string? IPKSeF { get; set; }
}

/// <summary>
/// Zapłata częściowa
/// </summary>
public class PartialPayment
{
    /// <summary>Kwota</summary>
    public decimal Amount { get; set; }
    /// <summary>Data zapłaty</summary>
    public DateTime PaymentDate { get; set; }
    /// <summary>Forma płatności</summary>
    public int? PaymentForm { get; set; }
    /// <summary>Znacznik innej formy płatności</summary>
    public string? OtherPaymentForm { get; set; }
    /// <summary>Opis płatności</summary>
    public string? PaymentDescription { get; set; }
}

/// <summary>
/// Termin płatności
/// </summary>
public class PaymentDeadline
{
    /// <summary>Termin</summary>
    public DateTime? Deadline { get; set; }
    /// <summary>Opis terminu</summary>
    public DeadlineDescription? DeadlineDescription { get; set; }
}

/// <summary>
/// Opis terminu płatności
/// </summary>
public class DeadlineDescription
{
    /// <summary>Ilość</summary>
    public int Quantity { get; set; }
    /// <summary>Jednostka</summary>
    public string Unit { get; set; } = "";
    /// <summary>Zdarzenie początkowe</summary>
    public string StartingEvent { get; set; } = "";
}

/// <summary>
/// Skonto
/// </summary>
public class DiscountData
{
    /// <summary>Warunki skonta</summary>
    public string Terms { get; set; } = "";
    /// <summary>Wysokość skonta</summary>
    public string Amount { get; set; } = "";
}

/// <summary>
/// Rachunek bankowy
/// </summary>
public class BankAccountData
{
    /// <summary>Numer rachunku</summary>
    public string AccountNumber { get; set; } = "";
    /// <summary>SWIFT</summary>
    public string? SWIFT { get; set; }
    /// <summary>Typ rachunku własnego banku</summary>
    public int? OwnAccountType { get; set; }
    /// <summary>Nazwa banku</summary>
    public string? BankName { get; set; }
    /// <summary>Opis rachunku</summary>
    public string? AccountDescription { get; set; }
}
