// Stand-in for the KSeF server: the state the in-process server keeps in its folder (challenges, authentications, sessions, invoices, UPO).
namespace KSeF.Client.Server;

/// <summary>Stan serwera zapisywany w state.json.</summary>
internal sealed class ServerState
{
    /// <summary>Wydane wyzwania według ich wartości.</summary>
    public Dictionary<string, ChallengeRecord> Challenges { get; set; } = new();
    /// <summary>Operacje uwierzytelniania według numeru referencyjnego.</summary>
    public Dictionary<string, AuthOperationRecord> AuthOperations { get; set; } = new();
    /// <summary>Sesje interaktywne według numeru referencyjnego.</summary>
    public Dictionary<string, SessionRecord> Sessions { get; set; } = new();
}

/// <summary>Wydane wyzwanie uwierzytelniania.</summary>
internal sealed class ChallengeRecord
{
    /// <summary>Wartość wyzwania.</summary>
    public string Challenge { get; set; } = string.Empty;
    /// <summary>Czas wydania wyzwania.</summary>
    public DateTimeOffset Timestamp { get; set; }
    /// <summary>Czy wyzwanie zostało już wykorzystane.</summary>
    public bool Used { get; set; }
}

/// <summary>Operacja uwierzytelniania i jej wynik.</summary>
internal sealed class AuthOperationRecord
{
    /// <summary>Numer referencyjny operacji uwierzytelniania.</summary>
    public string ReferenceNumber { get; set; } = string.Empty;
    /// <summary>Czas rozpoczęcia operacji.</summary>
    public DateTimeOffset StartDate { get; set; }
    /// <summary>Metoda uwierzytelniania (Token lub XAdES).</summary>
    public string Method { get; set; } = string.Empty;
    /// <summary>Typ identyfikatora kontekstu (wartość liczbowa).</summary>
    public int ContextType { get; set; }
    /// <summary>Wartość identyfikatora kontekstu.</summary>
    public string ContextValue { get; set; } = string.Empty;
    /// <summary>Kod statusu operacji (100 w toku, 200 sukces, inne błąd).</summary>
    public int Code { get; set; }
    /// <summary>Opis statusu operacji.</summary>
    public string Description { get; set; } = string.Empty;
    /// <summary>Szczegóły błędu.</summary>
    public List<string>? Details { get; set; }
    /// <summary>Czy za operację wydano już tokeny access i refresh.</summary>
    public bool Redeemed { get; set; }
}

/// <summary>Sesja interaktywna z kluczem symetrycznym i fakturami.</summary>
internal sealed class SessionRecord
{
    /// <summary>Numer referencyjny sesji.</summary>
    public string ReferenceNumber { get; set; } = string.Empty;
    /// <summary>Typ identyfikatora kontekstu (wartość liczbowa).</summary>
    public int ContextType { get; set; }
    /// <summary>Wartość identyfikatora kontekstu.</summary>
    public string ContextValue { get; set; } = string.Empty;
    /// <summary>Numer referencyjny uwierzytelniania, z którego otwarto sesję.</summary>
    public string AuthReference { get; set; } = string.Empty;
    /// <summary>Klucz symetryczny AES-256 sesji (Base64).</summary>
    public string SymmetricKey { get; set; } = string.Empty;
    /// <summary>Wektor inicjalizujący (IV) sesji (Base64).</summary>
    public string InitializationVector { get; set; } = string.Empty;
    /// <summary>Czas otwarcia sesji.</summary>
    public DateTimeOffset CreatedAt { get; set; }
    /// <summary>Termin ważności sesji.</summary>
    public DateTimeOffset ValidUntil { get; set; }
    /// <summary>Faktury przesłane w sesji.</summary>
    public List<InvoiceRecord> Invoices { get; set; } = new();
}

/// <summary>Faktura przesłana w sesji: wynik weryfikacji, numer KSeF i UPO.</summary>
internal sealed class InvoiceRecord
{
    /// <summary>Numer referencyjny faktury.</summary>
    public string ReferenceNumber { get; set; } = string.Empty;
    /// <summary>Numer kolejny faktury w sesji.</summary>
    public int OrdinalNumber { get; set; }
    /// <summary>Numer faktury z dokumentu.</summary>
    public string? InvoiceNumber { get; set; }
    /// <summary>NIP sprzedawcy z dokumentu.</summary>
    public string? SellerNip { get; set; }
    /// <summary>Data wystawienia faktury z dokumentu.</summary>
    public string? IssueDate { get; set; }
    /// <summary>Skrót SHA-256 faktury (Base64).</summary>
    public string InvoiceHash { get; set; } = string.Empty;
    /// <summary>Rozmiar faktury w bajtach.</summary>
    public long InvoiceSize { get; set; }
    /// <summary>Czas przyjęcia faktury przez serwer.</summary>
    public DateTimeOffset InvoicingDate { get; set; }
    /// <summary>Liczba zapytań o status faktury.</summary>
    public int StatusQueries { get; set; }
    /// <summary>Kod wyniku weryfikacji.</summary>
    public int ResultCode { get; set; }
    /// <summary>Opis wyniku weryfikacji.</summary>
    public string ResultDescription { get; set; } = string.Empty;
    /// <summary>Szczegóły wyniku weryfikacji.</summary>
    public List<string>? ResultDetails { get; set; }
    /// <summary>Nadany numer KSeF.</summary>
    public string? KsefNumber { get; set; }
    /// <summary>Data nadania numeru KSeF.</summary>
    public DateTimeOffset? AcquisitionDate { get; set; }
    /// <summary>Data trwałego zapisu faktury.</summary>
    public DateTimeOffset? PermanentStorageDate { get; set; }
    /// <summary>UPO faktury (XML).</summary>
    public string? Upo { get; set; }
}
