// Stand-in for the KSeF.Client library (KSeF.Client.Core.Models.Sessions.OnlineSession): only the members this program uses.
namespace KSeF.Client.Core.Models.Sessions.OnlineSession;

/// <summary>Kod formularza (systemCode, schemaVersion, value).</summary>
public class FormCode
{
    /// <summary>Kod systemowy, np. "FA (3)".</summary>
    public string SystemCode { get; set; } = string.Empty;
    /// <summary>Wersja schematu, np. "1-0E".</summary>
    public string SchemaVersion { get; set; } = string.Empty;
    /// <summary>Wartość, np. "FA".</summary>
    public string Value { get; set; } = string.Empty;
}

/// <summary>Żądanie otwarcia sesji interaktywnej.</summary>
public class OpenOnlineSessionRequest
{
    /// <summary>Kod formularza faktur wysyłanych w sesji.</summary>
    public FormCode FormCode { get; set; } = new();
    /// <summary>Zaszyfrowany klucz symetryczny i IV.</summary>
    public EncryptionInfo Encryption { get; set; } = new();
}

/// <summary>Odpowiedź na otwarcie sesji interaktywnej.</summary>
public class OpenOnlineSessionResponse
{
    /// <summary>Numer referencyjny sesji.</summary>
    public string ReferenceNumber { get; set; } = string.Empty;
}

/// <summary>Odpowiedź na wysłanie faktury.</summary>
public class SendInvoiceResponse
{
    /// <summary>Numer referencyjny faktury.</summary>
    public string ReferenceNumber { get; set; } = string.Empty;
}
