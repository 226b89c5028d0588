using System.Threading.Tasks;
using ElraRix.Data;
using ElraRix.WorkerLib.Email.Models;

namespace ElraRix.WorkerLib.Email.Services;

/// <summary>
/// Interfejs serwisu do wysyłania emaili przez SMTP
/// </summary>
public interface IEmailSenderService
{
    /// <summary>
    /// Wysyła email przez SMTP na podstawie wpisu w kolejce
    /// </summary>
    /// <param name="email">Email z kolejki</param>
    /// <returns>Wynik wysyłania</returns>
    Task<EmailSendResult> SendEmailAsync(EmailQueue email);
    
    /// <summary>
    /// Testuje konfigurację serwera email
    /// </summary>
    /// <param name="configuration">Konfiguracja do przetestowania</param>
    /// <param name="testRecipient">Adres odbiorcy do wysłania testowej wiadomości</param>
    Task<EmailTestResult> TestConfigurationAsync(EmailConfiguration configuration, string testRecipient);
}
