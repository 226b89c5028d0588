using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElraRix.Data
{
    /// <summary>
    /// Certyfikat KSeF do trybu offline (certyfikat, klucz prywatny i okres ważności)
    /// </summary>
    [Table("KSEF_OFFLINE_CERTIFICATE_CONFIG")]
    public class KsefOfflineCertificateConfiguration
    {
        /// <summary>ID rekordu</summary>
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        /// <summary>Nazwa profilu certyfikatu</summary>
        [Required]
        [Column("PROFILE_NAME")]
        [MaxLength(100)]
        public string ProfileName { get; set; } = string.Empty;

        /// <summary>
        /// Certyfikat (PEM)
        /// </summary>
        [Column("CERTIFICATE")]
        public string? Certificate { get; set; }

        /// <summary>
        /// Klucz prywatny (PEM)
        /// </summary>
        [Column("PRIVATE_KEY")]
        public string? PrivateKey { get; set; }

        /// <summary>Hasło do zaszyfrowanego klucza prywatnego (puste, gdy klucz nie jest zaszyfrowany)</summary>
        [Column("PRIVATE_KEY_PASSWORD")]
        [MaxLength(500)]
        public string? PrivateKeyPassword { get; set; }

        /// <summary>Odcisk (thumbprint) certyfikatu</summary>
        [Column("CERTIFICATE_THUMBPRINT")]
        [MaxLength(100)]
        public string? CertificateThumbprint { get; set; }

        /// <summary>Podmiot (subject) certyfikatu</summary>
        [Column("CERTIFICATE_SUBJECT")]
        [MaxLength(500)]
        public string? CertificateSubject { get; set; }

        /// <summary>Wystawca certyfikatu</summary>
        [Column("ISSUER")]
        [MaxLength(500)]
        public string? Issuer { get; set; }

        /// <summary>Numer seryjny certyfikatu</summary>
        [Column("SERIAL_NUMBER")]
        [MaxLength(100)]
        public string? SerialNumber { get; set; }

        /// <summary>Początek okresu ważności certyfikatu</summary>
        [Column("VALID_FROM")]
        public DateTime? ValidFrom { get; set; }

        /// <summary>Koniec okresu ważności certyfikatu</summary>
        [Column("VALID_TO")]
        public DateTime? ValidTo { get; set; }

        /// <summary>Opis konfiguracji</summary>
        [Column("DESCRIPTION")]
        [MaxLength(500)]
        public string? Description { get; set; }

        /// <summary>Czy to aktywny certyfikat offline</summary>
        [Column("IS_ACTIVE")]
        public bool IsActive { get; set; }

        /// <summary>Data utworzenia rekordu</summary>
        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; } = DateTime.Now;

        /// <summary>Data ostatniej modyfikacji rekordu</summary>
        [Column("UPDATED_AT")]
        public DateTime UpdatedAt { get; set; } = DateTime.Now;

        /// <summary>
        /// Certyfikat i klucz są zapisane, a bieżąca chwila mieści się w okresie ValidFrom..ValidTo.
        /// </summary>
        public bool IsValid()
        {
            var now = DateTime.Now;
            return !string.IsNullOrEmpty(Certificate)
                && !string.IsNullOrEmpty(PrivateKey)
                && ValidFrom <= now
                && now <= ValidTo;
        }
    }
}
