// Stand-in for the KSeF.Client library (KSeF.Client.Core.Models.Sessions): only the members this program uses.
namespace KSeF.Client.Core.Models.Sessions;

/// <summary>Zaszyfrowany klucz symetryczny i wektor IV przekazywane przy otwarciu sesji.</summary>
public class EncryptionInfo
{
    /// <summary>Klucz AES-256 zaszyfrowany kluczem publicznym KSeF (RSA-OAEP-SHA256), Base64.</summary>
    public string EncryptedSymmetricKey { get; set; } = string.Empty;
    /// <summary>Wektor inicjujący, Base64.</summary>
    public string InitializationVector { get; set; } = string.Empty;
}

/// <summary>Dane szyfrowania sesji: klucz i IV jawne oraz ich postać dla KSeF.</summary>
public class EncryptionData
{
    /// <summary>Klucz AES-256.</summary>
    public byte[] CipherKey { get; set; } = Array.Empty<byte>();
    /// <summary>Wektor inicjujący AES.</summary>
    public byte[] CipherIv { get; set; } = Array.Empty<byte>();
    /// <summary>Dane do żądania otwarcia sesji.</summary>
    public EncryptionInfo EncryptionInfo { get; set; } = new();
}

/// <summary>Skrót SHA-256 (Base64) i rozmiar pliku.</summary>
public class FileMetadata
{
    /// <summary>Skrót SHA-256 w Base64.</summary>
    public string HashSHA { get; set; } = string.Empty;
    /// <summary>Rozmiar w bajtach.</summary>
    public long FileSize { get; set; }
}

/// <summary>Skrót i rozmiar przesyłanego pliku.</summary>
public class FileHashInfo
{
    /// <summary>Skrót SHA-256 w Base64.</summary>
    public string Hash { get; set; } = string.Empty;
    /// <summary>Rozmiar w bajtach.</summary>
    public long FileSize { get; set; }
}

/// <summary>Żądanie wysłania faktury w sesji interaktywnej.</summary>
public class SendInvoiceRequest
{
    /// <summary>Skrót i rozmiar faktury przed szyfrowaniem.</summary>
    public FileHashInfo InvoiceHash { get; set; } = new();
    /// <summary>Skrót i rozmiar zaszyfrowanej faktury.</summary>
    public FileHashInfo EncryptedInvoiceHash { get; set; } = new();
    /// <summary>Zaszyfrowana faktura, Base64.</summary>
    public string EncryptedInvoiceContent { get; set; } = string.Empty;
}

/// <summary>Kod, opis i szczegóły statusu operacji.</summary>
public class StatusInfo
{
    /// <summary>Kod statusu.</summary>
    public int Code { get; set; }
    /// <summary>Opis statusu.</summary>
    public string Description { get; set; } = string.Empty;
    /// <summary>Szczegóły (np. błędy walidacji).</summary>
    public ICollection<string>? Details { get; set; }
}

/// <summary>Tryb wystawienia faktury.</summary>
public enum InvoicingMode
{
    /// <summary>Online.</summary>
    Online,
    /// <summary>Offline.</summary>
    Offline
}

/// <summary>Status faktury przesłanej w sesji.</summary>
public class SessionInvoice
{
    /// <summary>Numer porządkowy faktury w sesji.</summary>
    public int OrdinalNumber { get; set; }
    /// <summary>Numer faktury (P_2).</summary>
    public string? InvoiceNumber { get; set; }
    /// <summary>Numer KSeF (po przyjęciu).</summary>
    public string? KsefNumber { get; set; }
    /// <summary>Numer referencyjny faktury.</summary>
    public string ReferenceNumber { get; set; } = string.Empty;
    /// <summary>Skrót SHA-256 faktury, Base64.</summary>
    public string InvoiceHash { get; set; } = string.Empty;
    /// <summary>Data przesłania faktury do KSeF.</summary>
    public DateTimeOffset InvoicingDate { get; set; }
    /// <summary>Data nadania numeru KSeF.</summary>
    public DateTimeOffset? AcquisitionDate { get; set; }
    /// <summary>Data trwałego zapisu.</summary>
    public DateTimeOffset? PermanentStorageDate { get; set; }
    /// <summary>Adres pobrania UPO.</summary>
    public Uri? UpoDownloadUrl { get; set; }
    /// <summary>Koniec ważności adresu UPO.</summary>
    public DateTimeOffset? UpoDownloadUrlExpirationDate { get; set; }
    /// <summary>Tryb wystawienia.</summary>
    public InvoicingMode InvoicingMode { get; set; }
    /// <summary>Status przetwarzania.</summary>
    public StatusInfo? Status { get; set; }
}
