using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElraRix.Data.Entities
{
    /// <summary>
    /// Zapisana licencja aplikacji (zaszyfrowana treść i dane do wyświetlenia)
    /// </summary>
    [Table("LICENSE_STORAGE")]
    public class LicenseStorage
    {
        /// <summary>ID rekordu</summary>
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        /// <summary>
        /// Identyfikator licencji (GUID jako tekst)
        /// </summary>
        [Required]
        [Column("LICENSE_ID")]
        [MaxLength(36)]
        public string LicenseId { get; set; } = string.Empty;

        /// <summary>
        /// Zaszyfrowana treść pliku licencji
        /// </summary>
        [Required]
        [Column("ENCRYPTED_LICENSE")]
        public string EncryptedLicense { get; set; } = string.Empty;

        /// <summary>Nazwa licencjobiorcy</summary>
        [Required]
        [Column("LICENSEE_NAME")]
        [MaxLength(500)]
        public string LicenseeName { get; set; } = string.Empty;

        /// <summary>Data wygaśnięcia licencji</summary>
        [Column("EXPIRATION_DATE")]
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Typ aplikacji, której dotyczy licencja (wartość liczbowa)
        /// </summary>
        [Column("APPLICATION_TYPE")]
        public int ApplicationType { get; set; }

        /// <summary>Data zapisania licencji</summary>
        [Column("STORED_AT")]
        public DateTime StoredAt { get; set; } = DateTime.Now;

        /// <summary>Data ostatniego użycia licencji</summary>
        [Column("LAST_USED_AT")]
        public DateTime? LastUsedAt { get; set; }
    }
}
