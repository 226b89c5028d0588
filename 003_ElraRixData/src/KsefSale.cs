using System.ComponentModel.DataAnnotations;

namespace ElraRix.Data
{
    /// <summary>
    /// Represents a sale record with KSeF integration tracking
    /// </summary>
    public class KsefSale
    {
        /// <summary>
        /// Primary key - GUID identifier
        /// </summary>
        public Guid IdKsefSale { get; set; }

        /// <summary>
        /// Error message for failed submissions
        /// </summary>
        [MaxLength(2000)]
        public string? ErrorMessage { get; set; }

        /// <summary>
        /// Invoice number
        /// </summary>
        [MaxLength(100)]
        public string? InvoiceNumber { get; set; }

        /// <summary>
        /// Record creation timestamp
        /// </summary>
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// KSeF number assigned by the tax authority
        /// </summary>
        [MaxLength(50)]
        public string? KsefNumber { get; set; }

        /// <summary>
        /// KSeF number date/time of acceptance
        /// </summary>
        public DateTime? KsefAcquisitionDate { get; set; }

        /// <summary>
        /// KSeF invoice hash for verification
        /// </summary>
        [MaxLength(100)]
        public string? KsefInvoiceHash { get; set; }

        /// <summary>
        /// Timestamp when the invoice was invoiced
        /// </summary>
        public DateTime? KsefInvoicingDate { get; set; }

        /// <summary>
        /// Invoice mode
        /// </summary>
        [MaxLength(20)]
        public string? KsefInvoicingMode { get; set; }

        /// <summary>
        /// Reference number for tracking purposes
        /// </summary>
        [MaxLength(128)]
        public string? KsefRefNumber { get; set; }

        /// <summary>
        /// Session reference number used during submission
        /// </summary>
        [MaxLength(128)]
        public string? KsefSessionRefNumber { get; set; }

        /// <summary>
        /// Date/time when KSeF received and stored the invoice permanently
        /// </summary>
        public DateTime? KsefPermanentStorageDate { get; set; }

        /// <summary>
        /// KSeF status - represents actual status returned from KSeF API (convention depends on method)
        /// </summary>
        public short? KsefStatus { get; set; }

        /// <summary>
        /// UPO status info
        /// </summary>
        public string? KsefUpo { get; set; }

        /// <summary>
        /// UPO URL
        /// </summary>
        [MaxLength(2048)]
        public string? KsefUpoUrl { get; set; }

        /// <summary>
        /// KSEF XML / alternative text
        /// </summary>
        public string? KsefXml { get; set; }

        /// <summary>
        /// Processing status for workflow management
        /// </summary>
        public InvoiceProcessingStatus ProcessingStatus { get; set; } = InvoiceProcessingStatus.New;

        /// <summary>
        /// Status przetwarzania do wyświetlenia
        /// </summary>
        public string ProcessingStatusText => ProcessingStatus switch
        {
            InvoiceProcessingStatus.New => "Nowe",
            InvoiceProcessingStatus.Sending => "Wysyłanie",
            InvoiceProcessingStatus.Sent => "Wysłane",
            InvoiceProcessingStatus.Accepted => "Zaakceptowane",
            InvoiceProcessingStatus.Rejected => "Odrzucone",
            InvoiceProcessingStatus.Error => "Błąd",
            InvoiceProcessingStatus.VerificationPending => "Oczekuje na weryfikację",
            InvoiceProcessingStatus.Verified => "Zweryfikowane",
            InvoiceProcessingStatus.VerificationError => "Błąd weryfikacji",
            _ => ProcessingStatus.ToString()
        };

        /// <summary>
        /// Timestamp when the sale was sent to KSeF
        /// </summary>
        public DateTime? SentTime { get; set; }

        /// <summary>
        /// Timestamp when KSeF accepted the invoice
        /// </summary>
        public DateTime? AcceptedTime { get; set; }

        /// <summary>
        /// Buyer name
        /// </summary>
        [MaxLength(500)]
        public string? BuyerName { get; set; }

        /// <summary>
        /// Buyer VAT identifier (NIP)
        /// </summary>
        [MaxLength(50)]
        public string? BuyerVatId { get; set; }

        /// <summary>
        /// Invoice issue date (P_1)
        /// </summary>
        public DateTime? InvoiceIssueDate { get; set; }
    }

    /// <summary>
    /// Processing status constants
    /// </summary>
    public static class KsefSaleProcessingStatus
    {
        /// <summary>
        /// Draft must stay 0. Both the entity initializer and the PROCESSING_STATUS column default
        /// to 0, so a new row starts as Draft whether or not the value is set.
        /// </summary>
        public const int Draft = 0;
        /// <summary>
        /// These numbers are stored as plain integers in the indexed PROCESSING_STATUS column.
        /// Renumbering one would change the meaning of rows already saved, so give any new state an
        /// unused number.
        /// </summary>
        public const int Sent = 1;
        public const int Processing = 2;
        public const int Success = 3;
        /// <summary>
        /// A failed submission is expected to keep its reason in ErrorMessage, which is capped at
        /// 2000 characters.
        /// </summary>
        public const int Failed = 4;
    }
}
