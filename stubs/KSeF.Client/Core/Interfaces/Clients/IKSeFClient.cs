// Stand-in for the KSeF.Client library (KSeF.Client.Core.Interfaces.Clients.IKSeFClient): only the members this program uses.
using KSeF.Client.Core.Models.Sessions;
using KSeF.Client.Core.Models.Sessions.OnlineSession;

namespace KSeF.Client.Core.Interfaces.Clients;

/// <summary>Operacje sesji interaktywnej API KSeF.</summary>
public interface IKSeFClient
{
    /// <summary>Otwiera sesję interaktywną.</summary>
    Task<OpenOnlineSessionResponse> OpenOnlineSessionAsync(OpenOnlineSessionRequest requestPayload, string accessToken, CancellationToken cancellationToken = default);

    /// <summary>Wysyła zaszyfrowaną fakturę w sesji.</summary>
    Task<SendInvoiceResponse> SendOnlineSessionInvoiceAsync(SendInvoiceRequest requestPayload, string sessionReferenceNumber, string accessToken, CancellationToken cancellationToken = default);

    /// <summary>Pobiera status faktury przesłanej w sesji.</summary>
    Task<SessionInvoice> GetSessionInvoiceAsync(string sessionReference, string invoiceReferenceNumber, string accessToken, CancellationToken cancellationToken = default);

    /// <summary>Pobiera UPO spod adresu podanego w statusie faktury (bez tokenu).</summary>
    Task<string> GetUpoAsync(Uri uri, CancellationToken cancellationToken = default);
}
