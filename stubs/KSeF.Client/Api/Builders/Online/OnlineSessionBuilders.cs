// Stand-in for the KSeF.Client library (KSeF.Client.Api.Builders.Online): request builders of the online session.
using KSeF.Client.Core.Models.Sessions;
using KSeF.Client.Core.Models.Sessions.OnlineSession;

namespace KSeF.Client.Api.Builders.Online;

/// <summary>Buduje żądanie otwarcia sesji interaktywnej.</summary>
public class OpenOnlineSessionRequestBuilder
{
    private readonly OpenOnlineSessionRequest _request = new();

    private OpenOnlineSessionRequestBuilder() { }

    /// <summary>Nowy builder.</summary>
    public static OpenOnlineSessionRequestBuilder Create() => new();

    /// <summary>Kod formularza.</summary>
    public OpenOnlineSessionRequestBuilder WithFormCode(string systemCode, string schemaVersion, string value)
    {
        _request.FormCode = new FormCode { SystemCode = systemCode, SchemaVersion = schemaVersion, Value = value };
        return this;
    }

    /// <summary>Zaszyfrowany klucz symetryczny i IV (Base64).</summary>
    public OpenOnlineSessionRequestBuilder WithEncryption(string encryptedSymmetricKey, string initializationVector)
    {
        _request.Encryption = new EncryptionInfo { EncryptedSymmetricKey = encryptedSymmetricKey, InitializationVector = initializationVector };
        return this;
    }

    /// <summary>Gotowe żądanie.</summary>
    public OpenOnlineSessionRequest Build() => _request;
}

/// <summary>Buduje żądanie wysłania faktury w sesji interaktywnej.</summary>
public class SendInvoiceOnlineSessionRequestBuilder
{
    private readonly SendInvoiceRequest _request = new();

    private SendInvoiceOnlineSessionRequestBuilder() { }

    /// <summary>Nowy builder.</summary>
    public static SendInvoiceOnlineSessionRequestBuilder Create() => new();

    /// <summary>Skrót i rozmiar faktury.</summary>
    public SendInvoiceOnlineSessionRequestBuilder WithInvoiceHash(string hash, long fileSize)
    {
        _request.InvoiceHash = new FileHashInfo { Hash = hash, FileSize = fileSize };
        return this;
    }

    /// <summary>Skrót i rozmiar zaszyfrowanej faktury.</summary>
    public SendInvoiceOnlineSessionRequestBuilder WithEncryptedDocumentHash(string hash, long fileSize)
    {
        _request.EncryptedInvoiceHash = new FileHashInfo { Hash = hash, FileSize = fileSize };
        return this;
    }

    /// <summary>Zaszyfrowana treść (Base64).</summary>
    public SendInvoiceOnlineSessionRequestBuilder WithEncryptedDocumentContent(string content)
    {
        _request.EncryptedInvoiceContent = content;
        return this;
    }

    /// <summary>Gotowe żądanie.</summary>
    public SendInvoiceRequest Build() => _request;
}
