namespace ElraRix.Data
{
    /// <summary>
    /// Model for invoice processing error log
    /// </summary>
    public class KsefInvoiceProcessingError
    {
        /// <summary>
        /// Primary key
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// File name of the invoice that caused the error
        /// </summary>
        public string FileName { get; set; } = null!;

        /// <summary>
        /// Full path to the file
        /// </summary>
        public string? FilePath { get; set; }

        /// <summary>
        /// Error message/exception message
        /// </summary>
        public string ErrorMessage { get; set; } = null!;

        /// <summary>
        /// Detailed error information (stack trace)
        /// </summary>
        public string? ErrorDetails { get; set; }

        /// <summary>
        /// Timestamp when error occurred
        /// </summary>
        public DateTime ErrorTime { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Type of source that triggered the error: MANUAL, WEB_API, DIRECTORY_MONITOR
        /// </summary>
        public string SourceType { get; set; } = null!;

        /// <summary>
        /// Severity level: WARNING, ERROR, CRITICAL
        /// </summary>
        public string? Severity { get; set; }

        /// <summary>
        /// Flag indicating if the error has been acknowledged
        /// </summary>
        public bool IsAcknowledged { get; set; } = false;

        /// <summary>
        /// Timestamp when error was acknowledged
        /// </summary>
        public DateTime? AcknowledgedAt { get; set; }

        /// <summary>
        /// Additional notes or comments
        /// </summary>
        public string? Notes { get; set; }
    }
}
