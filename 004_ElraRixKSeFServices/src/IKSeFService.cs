using KSeF.Client.Clients;
using KSeF.Client.Core.Models.Sessions;
using System;
using System.Collections.Generic;

namespace ElraRix.KSeF.Services
{
    /// <summary>
    /// Informacje o sesji interaktywnej KSeF
    /// </summary>
    public class InvoiceSessionInfo
    {
        /// <summary>
        /// Starts as an empty string rather than null, so a freshly created info object carries no
        /// session reference until one is assigned.
        /// </summary>
        public string SessionReference { get; set; } = string.Empty;
        public DateTime SessionStartTime { get; set; }
        /// <summary>
        /// Starts as a new EncryptionData instance, so the property is never null on a fresh object
        /// unless a caller sets it to null.
        /// </summary>
        public EncryptionData EncryptionData { get; set; } = new EncryptionData();
    }

    /// <summary>
    /// Wynik wysyłki faktury do KSeF
    /// </summary>
    public class InvoiceSendResult
    {
        /// <summary>
        /// When false, ErrorMessage is meant to carry the reason and the KSeF fields may remain
        /// null.
        /// </summary>
        public bool Success { get; set; }
        public string? ErrorMessage { get; set; }
        public string? KsefReferenceNumber { get; set; }
        /// <summary>
        /// Skrót faktury wysłanej przez bramkę KSeF (Base64 SHA-256)
        /// </summary>
        public string? KsefInvoiceHash { get; set; }
        /// <summary>
        /// Czas przetworzenia faktury przez KSeF
        /// </summary>
        public DateTime? ProcessingTimestamp { get; set; }
    }

    /// <summary>
    /// Status przetwarzania faktury
    /// </summary>
    public class InvoiceStatusInfo
    {
        public bool Success { get; set; }
        public string? ErrorMessage { get; set; }
        
        // Podstawowe informacje
        public string? InvoiceNumber { get; set; }
        public string? KsefNumber { get; set; }
        public string? ReferenceNumber { get; set; }
        public string? InvoiceHash { get; set; }
        
        // Status przetwarzania
        public string? ProcessingCode { get; set; }
        public string? ProcessingDescription { get; set; }
        /// <summary>
        /// Nullable list: null and an empty list are distinct states that callers must handle
        /// separately.
        /// </summary>
        public List<string>? ProcessingDetails { get; set; }
        
        // Daty
        public DateTime? AcquisitionTimestamp { get; set; }
        public DateTime? InvoicingDate { get; set; }
        public DateTime? PermanentStorageDate { get; set; }
        
        // Tryby wystawienia
        public string? InvoicingMode { get; set; }
        
        // UPO
        public string? UpoDownloadUrl { get; set; }
        /// <summary>
        /// Expiration of UpoDownloadUrl; both stay null until a receipt link is available.
        /// </summary>
        public DateTime? UpoDownloadUrlExpirationDate { get; set; }
        
        // Ordinal number
        public int? OrdinalNumber { get; set; }
    }
}
