/*
 * Sends queued emails over SMTP and reports each outcome as a result object instead of throwing.
 * SendEmailAsync first checks that the queued item carries a configuration. It then builds the
 * message through CreateMailMessageAsync, which uses ParseAndAddAddresses for recipients and
 * decodes attachments from JSON, and builds a client through CreateSmtpClient before sending.
 * Failures are sorted into recipient errors, other SMTP errors and everything else, each with a
 * CanRetry flag for the caller. TestConfigurationAsync reuses CreateSmtpClient to send a fixed
 * plain-text message and records timestamped progress lines in its result.
 */
using System.Net;
using System.Net.Mail;
using ElraRix.WorkerLib.Email.Models;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace ElraRix.WorkerLib.Email.Services;

/// <summary>
/// Implementacja serwisu wysyłania email używająca System.Net.Mail.SmtpClient
/// </summary>
public class EmailSenderService : IEmailSenderService
{
    /// <summary>
    /// The logger is the only field, so each call builds and disposes its own message and client
    /// and shares nothing else with other calls.
    /// </summary>
    private readonly ILogger<EmailSenderService> _logger;

    public EmailSenderService(ILogger<EmailSenderService> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Wysyła pojedynczy email używając podanej konfiguracji
    /// </summary>
    public async Task<EmailSendResult> SendEmailAsync(Data.EmailQueue email)
    {
        // Its elapsed time is written to the log only on the success path.
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();
        
        try
        {
            // A missing configuration fails before any SMTP work and is marked non-retryable,
            // because the same queue item would fail identically on every attempt.
            if (email.Configuration == null)
            {
                return new EmailSendResult
                {
                    Success = false,
                    ErrorMessage = "Brak konfiguracji email",
                    CanRetry = false
                };
            }

            _logger.LogDebug("Wysyłanie email (ID: {EmailId}): {Subject}", 
                email.Id, email.Subject);

            // Both objects are disposed when the try block is left, also when sending throws;
            // disposing the message disposes its attachments, their memory streams and any
            // alternate view.
            using var mailMessage = await CreateMailMessageAsync(email);
            using var smtpClient = CreateSmtpClient(email.Configuration);

            // Exceptions from building the message, such as a FormatException from an invalid From
            // address, are caught by the last, generic handler and are marked retryable.
            await smtpClient.SendMailAsync(mailMessage);
            
            stopwatch.Stop();
            _logger.LogInformation("Email wysłany pomyślnie w {Duration}ms (ID: {EmailId}): {Subject}", 
                stopwatch.ElapsedMilliseconds, email.Id, email.Subject);

            return new EmailSendResult
            {
                Success = true,
                SentAt = DateTime.Now,
                CanRetry = false // Sukces - nie trzeba retry
            };
        }
        catch (SmtpFailedRecipientsException ex)
        {
            // This handler must stay ahead of the SmtpException one, since
            // SmtpFailedRecipientsException derives from it and C# rejects a base-type catch
            // placed before a derived one; a rejected recipient is treated as permanent.
            stopwatch.Stop();
            _logger.LogError(ex, "Błąd odbiorców email (ID: {EmailId}): {Subject}", 
                email.Id, email.Subject);

            return new EmailSendResult
            {
                Success = false,
                ErrorMessage = $"Błąd odbiorców: {ex.Message}",
                ErrorDetails = ex.ToString(),
                CanRetry = false // Problem z adresami - nie retry
            };
        }
        catch (SmtpException ex)
        {
            stopwatch.Stop();
            _logger.LogWarning(ex, "Błąd SMTP podczas wysyłki email (ID: {EmailId}): {Subject}", 
                email.Id, email.Subject);

            // Większość błędów SMTP jest przejściowa - można retry
            var canRetry = ex.StatusCode != SmtpStatusCode.MailboxUnavailable &&
                          ex.StatusCode != SmtpStatusCode.UserNotLocalWillForward &&
                          ex.StatusCode != SmtpStatusCode.ExceededStorageAllocation;

            // Only three status codes count as permanent: ServiceNotAvailable gives CanRetry true,
            // MailboxUnavailable gives false, and the status name is put before the message text
            // in ErrorMessage.
            return new EmailSendResult
            {
                Success = false,
                ErrorMessage = $"Błąd SMTP ({ex.StatusCode}): {ex.Message}",
                ErrorDetails = ex.ToString(),
                CanRetry = canRetry
            };
        }
        catch (Exception ex)
        {
            stopwatch.Stop();
            _logger.LogError(ex, "Nieoczekiwany błąd podczas wysyłki email (ID: {EmailId}): {Subject}", 
                email.Id, email.Subject);

            // Anything not raised as an SmtpException ends here and is always marked retryable.
            return new EmailSendResult
            {
                Success = false,
                ErrorMessage = ex.Message,
                ErrorDetails = ex.ToString(),
                CanRetry = true // Nieoczekiwane błędy mogą być przejściowe
            };
        }
    }

    /// <summary>
    /// Testuje konfigurację wysyłając wiadomość testową
    /// </summary>
    public async Task<EmailTestResult> TestConfigurationAsync(Data.EmailConfiguration configuration, string testRecipient)
    {
        // The result is filled in step by step, so on failure Log still holds every line written
        // before the exception.
        var result = new EmailTestResult();
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();

        try
        {
            result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Test konfiguracji email: {configuration.Name}");
            result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Serwer: {configuration.SmtpHost}:{configuration.SmtpPort}");
            result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Szyfrowanie: {configuration.EncryptionType}");
            result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Autoryzacja: {configuration.AuthType}");
            result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Odbiorca testowy: {testRecipient}");

            // Tworzenie wiadomości testowej
            var mailMessage = new MailMessage
            {
                From = new MailAddress(configuration.DefaultFromEmail, configuration.DefaultFromName ?? string.Empty),
                Subject = $"Test konfiguracji email - {configuration.Name}",
                Body = $"To jest testowa wiadomość z systemu ElraRix." +
                       $"\r\n\r\nKonfiguracja: {configuration.Name}" +
                       $"\r\nData testu: {DateTime.Now:yyyy-MM-dd HH:mm:ss}" +
                       $"\r\nSerwer SMTP: {configuration.SmtpHost}:{configuration.SmtpPort}" +
                       $"\r\nSzyfrowanie: {configuration.EncryptionType}" +
                       "\r\n\r\nJeśli otrzymałeś tę wiadomość, konfiguracja email działa poprawnie.",
                IsBodyHtml = false
            };
            
            // The message is created outside this block, so an invalid From address throws before
            // there is anything to dispose; after that point the using disposes it on every exit.
            using (mailMessage)
            {
                // Add(string) parses the text as an address list, so an invalid recipient throws a
                // FormatException that is reported through the result.
                mailMessage.To.Add(testRecipient);
                
                result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Tworzenie klienta SMTP...");

                using var smtpClient = CreateSmtpClient(configuration);
                
                result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Wysyłanie wiadomości testowej...");
                
                await smtpClient.SendMailAsync(mailMessage);
                
                stopwatch.Stop();
                // The duration is measured from the start of the method, so it covers building the
                // message as well as sending.
                result.DurationMs = stopwatch.ElapsedMilliseconds;
                result.Log.Add($"[{DateTime.Now:HH:mm:ss}] Wiadomość wysłana pomyślnie w {result.DurationMs}ms");
                
                result.Success = true;
                result.Message = $"Test zakończony sukcesem. Wiadomość wysłana do {testRecipient} w {result.DurationMs}ms.";
                
                _logger.LogInformation("Test email zakończony sukcesem dla konfiguracji: {ConfigName}", 
                    configuration.Name);
            }
        }
        catch (Exception ex)
        {
            // Only the top-level exception message goes into Error and Log; the full exception is
            // written only to the logger.
            stopwatch.Stop();
            result.DurationMs = stopwatch.ElapsedMilliseconds;
            result.Success = false;
            result.Error = ex.Message;
            result.Message = $"Test zakończony niepowodzeniem: {ex.Message}";
            result.Log.Add($"[{DateTime.Now:HH:mm:ss}] BŁĄD: {ex.Message}");
            
            _logger.LogError(ex, "Test email zakończony błędem dla konfiguracji: {ConfigName}", 
                configuration.Name);
        }
        return result;
    }

    /// <summary>
    /// Tworzy MailMessage na podstawie danych z kolejki
    /// </summary>
    private async Task<MailMessage> CreateMailMessageAsync(Data.EmailQueue email)
    {
        // MailPriority has only three levels, so Urgent is sent as High. Any unmapped value is
        // sent as Normal.
        var mailMessage = new MailMessage
        {
            From = new MailAddress(email.FromEmail, email.FromName ?? string.Empty),
            Subject = email.Subject,
            Priority = email.Priority switch
            {
                Data.EmailPriority.Low => MailPriority.Low,
                Data.EmailPriority.High => MailPriority.High,
                Data.EmailPriority.Urgent => MailPriority.High,
                _ => MailPriority.Normal
            }
        };

        // Dodawanie adresatów
        ParseAndAddAddresses(email.ToEmail, mailMessage.To);
        // To is always passed on because ParseAndAddAddresses ignores blank input. Invalid
        // addresses are dropped with a warning, so a message can end up with no recipients, in
        // which case the send fails in the generic handler.
        if (!string.IsNullOrEmpty(email.CcEmail))
            ParseAndAddAddresses(email.CcEmail, mailMessage.CC);
        if (!string.IsNullOrEmpty(email.BccEmail))
            ParseAndAddAddresses(email.BccEmail, mailMessage.Bcc);

        // Ustawianie treści
        if (!string.IsNullOrEmpty(email.BodyHtml))
        {
            // When both bodies are present, the text becomes the main body (the text/plain part,
            // first) and the HTML a text/html alternate view (last), both UTF-8. When neither is
            // present, the body stays empty.
            mailMessage.Body = email.BodyHtml;
            // With HTML only, the HTML becomes the body and no body encoding is set explicitly.
            mailMessage.IsBodyHtml = true;
            
            // Treść tekstowa jako główna, HTML jako widok alternatywny, jeśli istnieją obie
            if (!string.IsNullOrEmpty(email.BodyText))
            {
                mailMessage.Body = email.BodyText;
                mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                mailMessage.IsBodyHtml = false;
                // The view is added to the message's collection and is disposed along with the
                // message.
                var htmlView = AlternateView.CreateAlternateViewFromString(
                    email.BodyHtml, System.Text.Encoding.UTF8, "text/html");
                mailMessage.AlternateViews.Add(htmlView);
            }
        }
        else if (!string.IsNullOrEmpty(email.BodyText))
        {
            // With text only, there is no alternate view and the default body encoding is kept.
            mailMessage.Body = email.BodyText;
            mailMessage.IsBodyHtml = false;
        }

        // Dodawanie załączników (jeśli są)
        if (!string.IsNullOrEmpty(email.AttachmentsJson))
        {
            try
            {
                // Default serializer options are used, so the JSON property names must match
                // EmailAttachment's property names case-sensitively.
                var attachments = JsonSerializer.Deserialize<List<EmailAttachment>>(email.AttachmentsJson);
                if (attachments != null)
                {
                    foreach (var attachment in attachments)
                    {
                        // Invalid Base64 throws a FormatException, which the catch below handles.
                        var stream = new MemoryStream(Convert.FromBase64String(attachment.ContentBase64));
                        var mailAttachment = new Attachment(stream, attachment.FileName, attachment.ContentType);
                        mailMessage.Attachments.Add(mailAttachment);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops attachment processing at that point. Attachments added before it
                // stay on the message, and the email is still sent without the rest.
                _logger.LogWarning(ex, "Błąd podczas dodawania załączników do email (ID: {EmailId})", email.Id);
            }
        }

        return mailMessage;
    }

    /// <summary>
    /// Tworzy i konfiguruje SmtpClient na podstawie konfiguracji email
    /// </summary>
    private SmtpClient CreateSmtpClient(Data.EmailConfiguration config)
    {
        // TimeoutSeconds is converted to milliseconds, so 30 becomes 30000.
        var smtpClient = new SmtpClient(config.SmtpHost, config.SmtpPort)
        {
            Timeout = config.TimeoutSeconds * 1000, // Konwersja na milisekundy
            DeliveryMethod = SmtpDeliveryMethod.Network
        };

        // Konfiguracja szyfrowania
        switch (config.EncryptionType)
        {
            // Ssl and StartTls both just set EnableSsl, so the client handles the two settings
            // identically.
            case Data.SmtpEncryptionType.Ssl:
                smtpClient.EnableSsl = true;
                break;
            case Data.SmtpEncryptionType.StartTls:
                smtpClient.EnableSsl = true; // SmtpClient automatycznie używa STARTTLS
                break;
            case Data.SmtpEncryptionType.None:
                smtpClient.EnableSsl = false;
                break;
            // With Auto, only ports 465 and 587 enable encryption; any other port, for example 25
            // or 2525, sends unencrypted. An enum value not listed here leaves EnableSsl at its
            // default of false.
            case Data.SmtpEncryptionType.Auto:
                // Dla Auto próbujemy STARTTLS na porcie 587, SSL na 465, None na 25
                smtpClient.EnableSsl = config.SmtpPort == 465 || config.SmtpPort == 587;
                break;
        }

        // Autoryzacja
        switch (config.AuthType)
        {
            // Credentials are set only when both the username and the password are non-empty;
            // otherwise the client connects without authenticating.
            case Data.SmtpAuthType.Basic:
                if (!string.IsNullOrEmpty(config.Username) && !string.IsNullOrEmpty(config.Password))
                {
                    smtpClient.Credentials = new NetworkCredential(config.Username, config.Password);
                }
                break;

            // The access token goes into the password slot of a NetworkCredential, and the same
            // rule applies: both the username and the token must be non-empty.
            case Data.SmtpAuthType.OAuth2:
                if (!string.IsNullOrEmpty(config.Username) && !string.IsNullOrEmpty(config.OAuth2AccessToken))
                {
                    // OAuth2 wymaga specjalnej obsługi w .NET
                    smtpClient.Credentials = new NetworkCredential(config.Username, config.OAuth2AccessToken);
                }
                break;

            // No credentials are assigned, so the client sends without authenticating.
            case Data.SmtpAuthType.None:
                // Brak autoryzacji
                break;
        }

        return smtpClient;
    }

    /// <summary>
    /// Parsuje string z adresami email i dodaje je do kolekcji
    /// </summary>
    private void ParseAndAddAddresses(string addressString, MailAddressCollection collection)
    {
        // Null, empty or whitespace-only input adds nothing and logs nothing.
        if (string.IsNullOrWhiteSpace(addressString))
            return;

        // Rozdziel po przecinkach lub średnikach
        var addresses = addressString.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
        
        foreach (var address in addresses)
        {
            var trimmedAddress = address.Trim();
            if (!string.IsNullOrEmpty(trimmedAddress))
            {
                try
                {
                    // Only FormatException is caught here; any other exception from MailAddress or
                    // Add propagates to the caller.
                    collection.Add(new MailAddress(trimmedAddress));
                }
                catch (FormatException ex)
                {
                    _logger.LogWarning(ex, "Nieprawidłowy adres email: {Address}", trimmedAddress);
                }
            }
        }
    }
}
