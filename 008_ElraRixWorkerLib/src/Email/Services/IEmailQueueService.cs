using System.Collections.Generic;
using System.Threading.Tasks;
using ElraRix.Data;
using ElraRix.WorkerLib.Email.Models;

namespace ElraRix.WorkerLib.Email.Services;

/// <summary>
/// Interfejs serwisu do zarządzania kolejką emaili
/// </summary>
public interface IEmailQueueService
{
    /// <summary>
    /// Dodaje nowy email do kolejki
    /// </summary>
    /// <param name="request">Żądanie wysłania emaila</param>
    /// <returns>ID utworzonego emaila w kolejce</returns>
    Task<int> EnqueueEmailAsync(EmailRequest request);
    
    /// <summary>
    /// Pobiera emaile oczekujące na wysłanie (Status = 0, nie przekroczony max retry)
    /// </summary>
    /// <param name="maxCount">Maksymalna liczba do pobrania</param>
    Task<List<EmailQueue>> GetPendingEmailsAsync(int maxCount = 50);
    
    /// <summary>
    /// Zaznacza email jako wysyłany (Status = 1)
    /// </summary>
    Task MarkAsSendingAsync(int emailId);
    
    /// <summary>
    /// Zaznacza email jako wysłany pomyślnie (Status = 3) i przenosi do archiwum
    /// </summary>
    Task MarkAsSentAsync(int emailId);
    
    /// <summary>
    /// Zaznacza email jako nieudany
    /// </summary>
    /// <param name="emailId">ID emaila</param>
    /// <param name="errorMessage">Komunikat błędu</param>
    /// <param name="canRetry">Czy można ponowić próbę</param>
    Task MarkAsFailedAsync(int emailId, string errorMessage, bool canRetry);
    
    /// <summary>
    /// Pobiera email po ID
    /// </summary>
    Task<EmailQueue?> GetEmailByIdAsync(int emailId);
    
    /// <summary>
    /// Pobiera emaile po statusie
    /// </summary>
    Task<List<EmailQueue>> GetEmailsByStatusAsync(EmailQueueStatus status, int maxCount = 100);
    
    /// <summary>
    /// Archiwizuje stary email (przenosi do archiwum bez zmiany statusu)
    /// </summary>
    Task ArchiveEmailAsync(EmailQueue email);
    
    /// <summary>
    /// Pobiera najnowsze wpisy z archiwum (od ostatnio zarchiwizowanych)
    /// </summary>
    /// <param name="maxCount">Maksymalna liczba do pobrania</param>
    Task<List<EmailArchive>> GetArchivedEmailsAsync(int maxCount = 100);
    
    /// <summary>
    /// Czyści stare wpisy z archiwum
    /// </summary>
    /// <param name="daysToKeep">Ile dni zachować (domyślnie 31)</param>
    Task CleanupOldArchiveAsync(int daysToKeep = 31);
}
