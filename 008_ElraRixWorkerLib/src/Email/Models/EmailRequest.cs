using System.Collections.Generic;
using ElraRix.Data;

namespace ElraRix.WorkerLib.Email.Models
{
    /// <summary>
    /// Request do wysłania email
    /// </summary>
    public class EmailRequest
    {
        /// <summary>
        /// Email nadawcy (jeśli pusty, użyje domyślnego)
        /// </summary>
        public string? FromEmail { get; set; }

        /// <summary>
        /// Nazwa wyświetlana nadawcy (jeśli pusta, użyje domyślnej)
        /// </summary>
        public string? FromName { get; set; }

        /// <summary>
        /// Email odbiorcy (wymagany)
        /// </summary>
        public string ToEmail { get; set; } = string.Empty;

        /// <summary>
        /// Email CC (opcjonalny)
        /// </summary>
        public string? CcEmail { get; set; }

        /// <summary>
        /// Email BCC (opcjonalny)
        /// </summary>
        public string? BccEmail { get; set; }

        /// <summary>
        /// Temat wiadomości (wymagany)
        /// </summary>
        public string Subject { get; set; } = string.Empty;

        /// <summary>
        /// Treść wiadomości tekstowej (wymagana jeśli brak HTML)
        /// </summary>
        public string? BodyText { get; set; }

        /// <summary>
        /// Treść wiadomości HTML (preferowana)
        /// </summary>
        public string? BodyHtml { get; set; }

        /// <summary>
        /// Załączniki
        /// </summary>
        public List<EmailAttachment>? Attachments { get; set; }

        /// <summary>
        /// Priorytet wysyłki (domyślnie Normal)
        /// </summary>
        public EmailPriority Priority { get; set; } = EmailPriority.Normal;

        /// <summary>
        /// Maksymalna liczba prób wysyłki (domyślnie 10)
        /// </summary>
        public int MaxRetries { get; set; } = 10;

        /// <summary>
        /// ID konkretnej konfiguracji do użycia (opcjonalne)
        /// </summary>
        public int? ConfigurationId { get; set; }

        /// <summary>
        /// Zaplanowana data wysyłki (null = wyślij natychmiast)
        /// </summary>
        public DateTime? ScheduledAt { get; set; }
    }
}
