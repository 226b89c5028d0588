using KSeF.Client.Core.Models.Sessions;
using ElraRix.Data;

namespace ElraRix.KSeF.Services;

/// <summary>
/// Interfejs serwisu do wysy≈Çania faktur do systemu KSeF
/// </summary>
public interface IKsefInvoiceSenderService
{
    /// <summary>
    /// Tworzy sesjƒô interaktywnƒÖ w systemie KSeF
    /// </summary>
    /// <returns>Informacje o utworzonej sesji</returns>
    Task<InvoiceSessionInfo> CreateOnlineSessionAsync();
    
    /// <summary>
    /// Wysy≈Ça fakturƒô do systemu KSeF
    /// </summary>
    /// <param name="invoiceXml">XML faktury w formacie FA(3)</param>
    /// <param name="sessionReference">Numer referencyjny sesji</param>
    /// <param name="encryptionData">Dane szyfrowania</param>
    /// <returns>Wynik wys≈Çania faktury</returns>
    Task<InvoiceSendResult> SendInvoiceAsync(string invoiceXml, string sessionReference, EncryptionData encryptionData);
    
    /// <summary>
    /// Sprawdza status przetwarzania faktury
    /// </summary>
    /// <param name="sessionReference">Numer referencyjny sesji</param>
    /// <param name="invoiceReference">Numer referencyjny faktury</param>
    /// <returns>Informacje o statusie faktury</returns>
    Task<InvoiceStatusInfo> CheckInvoiceStatusAsync(string sessionReference, string invoiceReference);
    
    /// <summary>
    /// Pobiera UPO (Urzƒôdowe Po≈õwiadczenie Odbioru) dla faktury
    /// </summary>
    /// <param name="upoUrl">URL do pobrania UPO</param>
    /// <returns>Zawarto≈õƒá UPO w formacie XML</returns>
    /// <exception cref="InvalidOperationException">Gdy bƒÖd≈∫ token uwierzytelnienia nie jest dostƒôpny, bƒÖd≈∫ ≈ºƒÖdanie HTTP nie powiod≈Ço siƒô</exception>
    /// <exception cref="TaskCanceledException">Przy timeout (domy≈õlnie 60 sekund)</exception>
    Task<string> DownloadUpoAsync(string upoUrl);
    
    /// <summary>
    /// Zapisuje informacje o sesji do bazy danych
    /// </summary>
    /// <param name="sessionInfo">Informacje o sesji do zapisania</param>
    Task SaveSessionToDatabase(InvoiceSessionInfo sessionInfo);
    
    /// <summary>
    /// Aktualizuje status faktury w bazie danych po wys≈Çaniu
    /// </summary>
    /// <param name="invoiceId">ID faktury w bazie danych</param>
    /// <param name="sendResult">Wynik wys≈Çania faktury</param>
    /// <param name="sessionReference">Numer referencyjny sesji</param>
    Task UpdateInvoiceStatusAfterSendAsync(Guid invoiceId, InvoiceSendResult sendResult, string sessionReference);
    
    /// <summary>
    /// Aktualizuje status faktury w bazie danych po sprawdzeniu
    /// </summary>
    /// <param name="invoiceId">ID faktury w bazie danych</param>
    /// <param name="statusInfo">Informacje o statusie</param>
    Task UpdateInvoiceStatusAfterCheckAsync(Guid invoiceId, InvoiceStatusInfo statusInfo);
    
    /// <summary>
    /// Aktualizuje fakturƒô w bazie danych o pobrane UPO
    /// </summary>
    /// <param name="invoiceId">ID faktury w bazie danych</param>
    /// <param name="upoXml">Zawarto≈õƒá UPO w formacie XML</param>
    Task UpdateInvoiceWithUpoAsync(Guid invoiceId, string upoXml);
}
