using KSeF.Client.Core.Models.Sessions;
using ElraRix.Data;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Interfejs serwisu do wysyłania faktur do systemu KSeF
/// </summary>
public interface IKsefInvoiceSenderService
{
    /// <summary>
    /// Tworzy sesję interaktywną w systemie KSeF
    /// </summary>
    /// <returns>Informacje o utworzonej sesji</returns>
    Task<InvoiceSessionInfo> CreateOnlineSessionAsync();
    
    /// <summary>
    /// Wysyła fakturę do systemu KSeF
    /// </summary>
    /// <param name="invoiceXml">XML faktury w formacie FA(3)</param>
    /// <param name="sessionReference">Numer referencyjny sesji</param>
    /// <param name="encryptionData">Dane szyfrowania</param>
    /// <returns>Wynik wysłania faktury</returns>
    Task<InvoiceSendResult> SendInvoiceAsync(string invoiceXml, string sessionReference, EncryptionData encryptionData);
    
    /// <summary>
    /// Sprawdza status przetwarzania faktury
    /// </summary>
    /// <param name="sessionReference">Numer referencyjny sesji</param>
    /// <param name="invoiceReference">Numer referencyjny faktury</param>
    /// <returns>Informacje o statusie faktury</returns>
    Task<InvoiceStatusInfo> CheckInvoiceStatusAsync(string sessionReference, string invoiceReference);
    
    /// <summary>
    /// Pobiera UPO (Urzędowe Poświadczenie Odbioru) dla faktury
    /// </summary>
    /// <param name="upoUrl">URL do pobrania UPO</param>
    /// <returns>Zawartość UPO w formacie XML</returns>
    /// <exception cref="InvalidOperationException">Gdy bądź token uwierzytelnienia nie jest dostępny, bądź żądanie HTTP nie powiodło się</exception>
    /// <exception cref="TaskCanceledException">Przy timeout (domyślnie 60 sekund)</exception>
    Task<string> DownloadUpoAsync(string upoUrl);
    
    /// <summary>
    /// Zapisuje informacje o sesji do bazy danych
    /// </summary>
    /// <param name="sessionInfo">Informacje o sesji do zapisania</param>
    Task SaveSessionToDatabase(InvoiceSessionInfo sessionInfo);
    
    /// <summary>
    /// Aktualizuje status faktury w bazie danych po wysłaniu
    /// </summary>
    /// <param name="invoiceId">ID faktury w bazie danych</param>
    /// <param name="sendResult">Wynik wysłania faktury</param>
    /// <param name="sessionReference">Numer referencyjny sesji</param>
    Task UpdateInvoiceStatusAfterSendAsync(Guid invoiceId, InvoiceSendResult sendResult, string sessionReference);
    
    /// <summary>
    /// Aktualizuje status faktury w bazie danych po sprawdzeniu
    /// </summary>
    /// <param name="invoiceId">ID faktury w bazie danych</param>
    /// <param name="statusInfo">Informacje o statusie</param>
    Task UpdateInvoiceStatusAfterCheckAsync(Guid invoiceId, InvoiceStatusInfo statusInfo);
    
    /// <summary>
    /// Aktualizuje fakturę w bazie danych o pobrane UPO
    /// </summary>
    /// <param name="invoiceId">ID faktury w bazie danych</param>
    /// <param name="upoXml">Zawartość UPO w formacie XML</param>
    Task UpdateInvoiceWithUpoAsync(Guid invoiceId, string upoXml);
}
