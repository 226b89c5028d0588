using ElraRix.Utils;

namespace ElraRix.Utils;

/// <summary>
/// Helper methods for working with invoices (Faktura)
/// </summary>
public static class FakturaHelper
{
  /// <summary>
  /// Creates a basic Faktura instance with standard configuration
  /// </summary>
  /// <param name="systemInfo">System identifier</param>
  /// <returns>Configured basic Faktura</returns>
  public static Faktura CreateBasicFaktura(string? systemInfo = null)
  {
    return new Faktura
    {
      Naglowek = CreateStandardNaglowek(systemInfo),
      Fa = new FakturaFA
      {
        KodWaluty = TKodWaluty.PLN,
        RodzajFaktury = TRodzajFaktury.VAT,
        Adnotacje = CreateStandardAdnotacje()
      }
    };
  }

  /// <summary>
  /// Parses a currency string to TKodWaluty enum, defaulting to PLN if invalid
  /// </summary>
  /// <param name="currencyCode">Currency code string (e.g., "PLN", "EUR")</param>
  /// <param name="defaultValue">Default value to return if parsing fails</param>
  /// <returns>TKodWaluty enum value</returns>
  public static TKodWaluty ParseCurrencyCode(string? currencyCode, TKodWaluty defaultValue = TKodWaluty.PLN)
  {
    // Null, empty or whitespace-only input never reaches the enum parser and falls back to the
    // caller's default.
    if (string.IsNullOrWhiteSpace(currencyCode))
      return defaultValue;

    // Trimming matters because Enum.TryParse would reject surrounding spaces; upper-casing is
    // redundant with ignoreCase but harmless.
    currencyCode = currencyCode.Trim().ToUpperInvariant();

    // Enum.TryParse also accepts numeric strings, so "1" maps to whatever member has value 1
    // rather than failing.
    if (Enum.TryParse<TKodWaluty>(currencyCode, ignoreCase: true, out var result))
      return result;

    return defaultValue;
  }

  /// <summary>
  /// Tries to parse a currency string to TKodWaluty enum
  /// </summary>
  /// <param name="currencyCode">Currency code string</param>
  /// <param name="result">The parsed currency code</param>
  /// <returns>True if parsing succeeded, false otherwise</returns>
  public static bool TryParseCurrencyCode(string? currencyCode, out TKodWaluty result)
  {
    // The out value is PLN on every failure path, so callers that ignore the return value silently
    // get PLN.
    result = TKodWaluty.PLN;

    if (string.IsNullOrWhiteSpace(currencyCode))
      return false;

    currencyCode = currencyCode.Trim().ToUpperInvariant();

    // On a failed parse TryParse overwrites result with the enum's zero value, not the PLN set
    // above.
    return Enum.TryParse<TKodWaluty>(currencyCode, ignoreCase: true, out result);
  }

  /// <summary>
  /// Gets the currency code as string
  /// </summary>
  /// <param name="currency">TKodWaluty enum value</param>
  /// <returns>Currency code as string</returns>
  public static string GetCurrencyCodeString(TKodWaluty currency)
  {
    return currency.ToString();
  }

  /// <summary>
  /// Validates if a currency code string is valid
  /// </summary>
  /// <param name="currencyCode">Currency code to validate</param>
  /// <returns>True if valid, false otherwise</returns>
  public static bool IsValidCurrencyCode(string? currencyCode)
  {
    // Shares the numeric-string behaviour of TryParseCurrencyCode, so "0" counts as a valid code.
    return TryParseCurrencyCode(currencyCode, out _);
  }

  /// <summary>
  /// Creates a standard header (TNaglowek) for an invoice
  /// </summary>
  /// <param name="systemInfo">System identifier</param>
  /// <returns>Configured header</returns>
  public static TNaglowek CreateStandardNaglowek(string? systemInfo = null)
  {
    // Form code, schema version and variant are fixed together here; changing one without the
    // others would produce a header inconsistent with the FA namespace used by the data classes.
    return new TNaglowek
    {
      KodFormularza = new TNaglowekKodFormularza
      {
        kodSystemowy = "FA (3)",
        wersjaSchemy = "1-0E",
        Value = TKodFormularza.FA
      },
      WariantFormularza = 3,
      DataWytworzeniaFa = DateTime.Now,
      SystemInfo = systemInfo ?? "IXTADOR KSeF Framework"
    };
  }

  /// <summary>
  /// Creates standard invoice annotations
  /// </summary>
  /// <returns>Default annotations</returns>
  public static FakturaFAAdnotacje CreateStandardAdnotacje()
  {
    // In these flags 1 means yes and 2 means no, so every annotation here starts as "not
    // applicable".
    return new FakturaFAAdnotacje
    {
      P_16 = 2,
      P_17 = 2,
      P_18 = 2,
      P_18A = 2,
      Zwolnienie = new FakturaFAAdnotacjeZwolnienie
      {
        Items = [(sbyte)1],
        ItemsElementName = [ItemsChoiceType2.P_19N]
      },
      NoweSrodkiTransportu = new FakturaFAAdnotacjeNoweSrodkiTransportu
      {
        Items = [(sbyte)1],
        ItemsElementName = [ItemsChoiceType4.P_22N]
      },
      P_23 = 2,
      PMarzy = new FakturaFAAdnotacjePMarzy
      {
        Items = [1],
        ItemsElementName = [ItemsChoiceType5.P_PMarzyN]
      }
    };
  }

  /// <summary>
  /// Creates a minimal invoice template with required fields filled
  /// </summary>
  /// <param name="invoiceNumber">Invoice number</param>
  /// <param name="invoiceDate">Invoice date (defaults to today)</param>
  /// <param name="systemInfo">System identifier</param>
  /// <returns>Configured invoice template</returns>
  public static Faktura CreateInvoiceTemplate(
    string invoiceNumber,
    DateTime? invoiceDate = null,
    string? systemInfo = null)
  {
    var faktura = CreateBasicFaktura(systemInfo);
    // DateTime.Today has a zero time part, so only the date is meaningful when no date is passed.
    faktura.Fa.P_1 = invoiceDate ?? DateTime.Today;
    faktura.Fa.P_2 = invoiceNumber;
    // An empty array still fails GetValidationErrors, which requires at least one line item.
    faktura.Fa.FaWiersz = []; // Empty array - to be filled by user

    return faktura;
  }

  /// <summary>
  /// Updates the system info in the header
  /// </summary>
  /// <param name="faktura">Invoice to update</param>
  /// <param name="systemInfo">New system info</param>
  public static void UpdateSystemInfo(this Faktura faktura, string systemInfo)
  {
    // A missing header is rebuilt whole, so the form code and creation date are reset along with
    // the system info.
    if (faktura.Naglowek != null)
      faktura.Naglowek.SystemInfo = systemInfo;
    else
      faktura.Naglowek = CreateStandardNaglowek(systemInfo);
  }

  /// <summary>
  /// Updates the creation date in the header to now
  /// </summary>
  /// <param name="faktura">Invoice to update</param>
  /// <param name="creationDate">Optional specific creation date</param>
  public static void UpdateCreationDate(this Faktura faktura, DateTime? creationDate = null)
  {
    if (faktura.Naglowek == null)
      faktura.Naglowek = CreateStandardNaglowek();

    faktura.Naglowek.DataWytworzeniaFa = creationDate ?? DateTime.Now;
  }

  /// <summary>
  /// Ensures the invoice has standard annotations
  /// </summary>
  /// <param name="faktura">Invoice to process</param>
  public static void EnsureAdnotacje(this Faktura faktura)
  {
    // A missing Fa is replaced with the same defaults as CreateBasicFaktura, without invoice
    // number, date or lines.
    if (faktura.Fa == null)
    {
      faktura.Fa = new FakturaFA
      {
        KodWaluty = TKodWaluty.PLN,
        RodzajFaktury = TRodzajFaktury.VAT,
        Adnotacje = CreateStandardAdnotacje()
      };
    }
    else if (faktura.Fa.Adnotacje == null)
    {
      faktura.Fa.Adnotacje = CreateStandardAdnotacje();
    }
  }

  /// <summary>
  /// Sets split payment to enabled
  /// </summary>
  /// <param name="faktura">Invoice to update</param>
  /// <param name="splitPayment">Whether split payment is enabled</param>
  public static void SetSplitPayment(this Faktura faktura, bool splitPayment)
  {
    // EnsureAdnotacje guarantees Fa and Adnotacje are non-null, which is what makes the
    // null-forgiving access below hold.
    faktura.EnsureAdnotacje();
    faktura.Fa.Adnotacje!.P_18A = splitPayment ? (sbyte)1 : (sbyte)2;
  }

  /// <summary>
  /// Sets reverse charge mechanism to enabled
  /// </summary>
  /// <param name="faktura">Invoice to update</param>
  /// <param name="reverseCharge">Whether reverse charge is enabled</param>
  public static void SetReverseCharge(this Faktura faktura, bool reverseCharge)
  {
    faktura.EnsureAdnotacje();
    faktura.Fa.Adnotacje!.P_18 = reverseCharge ? (sbyte)1 : (sbyte)2;
  }

  /// <summary>
  /// Sets self-billing to enabled
  /// </summary>
  /// <param name="faktura">Invoice to update</param>
  /// <param name="selfBilling">Whether self-billing is enabled</param>
  public static void SetSelfBilling(this Faktura faktura, bool selfBilling)
  {
    faktura.EnsureAdnotacje();
    faktura.Fa.Adnotacje!.P_17 = selfBilling ? (sbyte)1 : (sbyte)2;
  }

  /// <summary>
  /// Validates if the invoice has the minimum required fields filled
  /// </summary>
  /// <param name="faktura">Invoice to validate</param>
  /// <returns>True if has basic required fields, false otherwise</returns>
  public static bool HasRequiredBasicFields(this Faktura faktura)
  {
    // Unlike GetValidationErrors, this does not require any line items, so a template from
    // CreateInvoiceTemplate can pass here and still fail there.
    if (faktura == null) return false;
    if (faktura.Naglowek == null) return false;
    if (faktura.Fa == null) return false;
    if (string.IsNullOrWhiteSpace(faktura.Fa.P_2)) return false; // Invoice number
    if (faktura.Podmiot1 == null) return false;
    if (faktura.Podmiot2 == null) return false;

    return true;
  }

  /// <summary>
  /// Gets validation errors for the invoice
  /// </summary>
  /// <param name="faktura">Invoice to validate</param>
  /// <returns>List of validation errors</returns>
  public static List<string> GetValidationErrors(this Faktura faktura)
  {
    // All problems are collected rather than stopping at the first; only a null invoice returns
    // early.
    var errors = new List<string>();

    if (faktura == null)
    {
      errors.Add("Faktura is null");
      return errors;
    }

    if (faktura.Naglowek == null)
      errors.Add("Naglowek (header) is missing");

    if (faktura.Podmiot1 == null)
      errors.Add("Podmiot1 (seller) is missing");

    if (faktura.Podmiot2 == null)
      errors.Add("Podmiot2 (buyer) is missing");

    // Fa-level checks run only when Fa exists, so a missing Fa yields one error instead of three.
    if (faktura.Fa == null)
    {
      errors.Add("FA (invoice data) is missing");
    }
    else
    {
      if (string.IsNullOrWhiteSpace(faktura.Fa.P_2))
        errors.Add("Invoice number (P_2) is missing");

      if (faktura.Fa.FaWiersz == null || faktura.Fa.FaWiersz.Length == 0)
        errors.Add("Invoice must contain at least one line item (FaWiersz)");
    }

    return errors;
  }
}
