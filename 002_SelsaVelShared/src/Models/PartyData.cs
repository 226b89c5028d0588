namespace SelsaVel.Shared.Models;

/// <summary>
/// Adres podmiotu
/// </summary>
public class AddressData
{
    /// <summary>Kod kraju</summary>
    public string CountryCode { get; set; } = "PL";
    /// <summary>Pierwsza linia adresu</summary>
    public string AddressL1 { get; set; } = "";
    /// <summary>Druga linia adresu</summary>
    public string? AddressL2 { get; set; }
    /// <summary>Numer GLN</summary>
    public string? GLN { get; set; }
}

/// <summary>
/// Dane kontaktowe
/// </summary>
public class ContactData
{
    /// <summary>Adres e-mail</summary>
    public string? Email { get; set; }
    /// <summary>Telefon</summary>
    public string? Phone { get; set; }
}

/// <summary>
/// Sprzedawca (Podmiot1)
/// </summary>
public class SellerData
{
    /// <summary>Prefiks podatnika VAT UE</summary>
    public string? CountryPrefix { get; set; }
    /// <summary>Numer EORI</summary>
    public string? EORINumber { get; set; }
    /// <summary>NIP</summary>
    public string NIP { get; set; } = "";
    /// <summary>Nazwa</summary>
    public string Name { get; set; } = "";
    /// <summary>Adres</summary>
    public AddressData Address { get; set; } = new();
    /// <summary>Adres korespondencyjny</summary>
    public AddressData? CorrespondenceAddress { get; set; }
    /// <summary>Dane kontaktowe</summary>
    public List<ContactData> ContactDetails { get; set; } = new();
    /// <summary>Status podatnika</summary>
    public int? TaxpayerStatus { get; set; }
}

/// <summary>
/// Nabywca (Podmiot2)
/// </summary>
public class BuyerData
{
    /// <summary>Numer EORI</summary>
    public string? EORINumber { get; set; }
    /// <summary>NIP</summary>
    public string? NIP { get; set; }
    /// <summary>Kod kraju UE</summary>
    public string? EUCountryCode { get; set; }
    /// <summary>Numer VAT UE</summary>
    public string? EUVATNumber { get; set; }
    /// <summary>Kod kraju identyfikatora</summary>
    public string? CountryCode { get; set; }
    /// <summary>Identyfikator podatkowy</summary>
    public string? TaxID { get; set; }
    /// <summary>Brak identyfikatora</summary>
    public bool NoTaxID { get; set; }
    /// <summary>Nazwa</summary>
    public string? Name { get; set; }
    /// <summary>Adres</summary>
    public AddressData? Address { get; set; }
    /// <summary>Adres korespondencyjny</summary>
    public AddressData? CorrespondenceAddress { get; set; }
    /// <summary>Dane kontaktowe</summary>
    public List<ContactData> ContactDetails { get; set; } = new();
    /// <summary>Numer klienta</summary>
    public string? CustomerNumber { get; set; }
    /// <summary>Identyfikator nabywcy</summary>
    public string? BuyerID { get; set; }
    /// <summary>Znacznik jednostki samorządu terytorialnego</summary>
    public int JST { get; set; }
    /// <summary>Znacznik członka grupy VAT</summary>
    public int GV { get; set; }
}

/// <summary>
/// Podmiot trzeci (Podmiot3)
/// </summary>
public class ThirdPartyData
{
    /// <summary>Identyfikator nabywcy</summary>
    public string? BuyerID { get; set; }
    /// <summary>Numer EORI</summary>
    public string? EORINumber { get; set; }
    /// <summary>NIP</summary>
    public string? NIP { get; set; }
    /// <summary>Identyfikator wewnętrzny</summary>
    public string? InternalID { get; set; }
    /// <summary>Kod kraju UE</summary>
    public string? EUCountryCode { get; set; }
    /// <summary>Numer VAT UE</summary>
    public string? EUVATNumber { get; set; }
    /// <summary>Kod kraju identyfikatora</summary>
    public string? CountryCode { get; set; }
    /// <summary>Identyfikator podatkowy</summary>
    public string? TaxID { get; set; }
    /// <summary>Brak identyfikatora</summary>
    public bool NoTaxID { get; set; }
    /// <summary>Nazwa</summary>
    public string? Name { get; set; }
    /// <summary>Adres</summary>
    public AddressData? Address { get; set; }
    /// <summary>Adres korespondencyjny</summary>
    public AddressData? CorrespondenceAddress { get; set; }
    /// <summary>Dane kontaktowe</summary>
    public List<ContactData> ContactDetails { get; set; } = new();
    /// <summary>Rola podmiotu</summary>
    public int? Role { get; set; }
    /// <summary>Znacznik innej roli</summary>
    public string? OtherRole { get; set; }
    /// <summary>Opis roli</summary>
    public string? RoleDescription { get; set; }
    /// <summary>Udział</summary>
    public decimal? Share { get; set; }
    /// <summary>Numer klienta</summary>
    public string? CustomerNumber { get; set; }
}

/// <summary>
/// Podmiot upoważniony
/// </summary>
public class AuthorizedEntityData
{
    /// <summary>Numer EORI</summary>
    public string? EORINumber { get; set; }
    /// <summary>NIP</summary>
    public string NIP { get; set; } = "";
    /// <summary>Nazwa</summary>
    public string Name { get; set; } = "";
    /// <summary>Adres</summary>
    public AddressData? Address { get; set; }
    /// <summary>Adres korespondencyjny</summary>
    public AddressData? CorrespondenceAddress { get; set; }
    /// <summary>Dane kontaktowe</summary>
    public List<ContactData> ContactDetails { get; set; } = new();
    /// <summary>Rola podmiotu upoważnionego</summary>
    public int Role { get; set; }
}
