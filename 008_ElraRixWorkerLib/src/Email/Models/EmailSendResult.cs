using System;

namespace ElraRix.WorkerLib.Email.Models
{
    /// <summary>
    /// Wynik wysyłki email
    /// </summary>
    public class EmailSendResult
    {
        /// <summary>
        /// Czy wysyłka się powiodła
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Komunikat błędu (jeśli nie Success)
        /// </summary>
        public string? ErrorMessage { get; set; }

        /// <summary>
        /// Szczegółowy błąd (stack trace)
        /// </summary>
        public string? ErrorDetails { get; set; }

        /// <summary>
        /// Data wysłania
        /// </summary>
        public DateTime? SentAt { get; set; }

        /// <summary>
        /// Czy można ponawiać próby
        /// </summary>
        public bool CanRetry { get; set; } = true;
    }
}
