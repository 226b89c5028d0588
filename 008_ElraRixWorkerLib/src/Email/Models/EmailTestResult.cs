using System.Collections.Generic;

namespace ElraRix.WorkerLib.Email.Models
{
    /// <summary>
    /// Wynik testu połączenia SMTP
    /// </summary>
    public class EmailTestResult
    {
        /// <summary>
        /// Czy test się powiódł
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Komunikat wyniku
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Czas trwania testu w milisekundach
        /// </summary>
        public long DurationMs { get; set; }

        /// <summary>
        /// Log z przebiegu testu
        /// </summary>
        public List<string> Log { get; set; } = new();

        /// <summary>
        /// Błąd jeśli test nie powiódł się
        /// </summary>
        public string? Error { get; set; }
    }
}
