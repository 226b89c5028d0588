namespace ElraRix.Data
{
    /// <summary>
    /// Represents an online KSeF session for batch invoice submission
    /// </summary>
    public class KsefInvoiceSession
    {
        /// <summary>
        /// Primary key
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Session reference number from KSeF API
        /// </summary>
        public string SessionReference { get; set; } = null!;

        /// <summary>
        /// Access token for this session (active while session is open)
        /// </summary>
        public string? AccessToken { get; set; }

        /// <summary>
        /// Session encryption key (AES-256) - base64 encoded
        /// </summary>
        public string EncryptionKey { get; set; } = null!;

        /// <summary>
        /// Encryption method used for this session (e.g., AES-256-CBC)
        /// </summary>
        public string? EncryptionMethod { get; set; }

        /// <summary>
        /// Number of invoices sent in this session
        /// </summary>
        public int InvoicesCount { get; set; } = 0;

        /// <summary>
        /// Session creation timestamp
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Session closure timestamp (null = open session)
        /// </summary>
        public DateTime? ClosedAt { get; set; }

        /// <summary>
        /// Flag indicating if session is currently active (open)
        /// </summary>
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// Optional notes for this session
        /// </summary>
        public string? Notes { get; set; }
    }
}
