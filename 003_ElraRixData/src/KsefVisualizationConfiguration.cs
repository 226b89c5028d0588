using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElraRix.Data
{
    /// <summary>
    /// Konfiguracja wizualizacji faktur KSeF (pliki HTML z kodami QR)
    /// </summary>
    [Table("KSEF_VISUALIZATION_CONFIG")]
    public class KsefVisualizationConfiguration
    {
        /// <summary>ID rekordu</summary>
        [Key]
        [Column("ID")]
        public Guid Id { get; set; }

        /// <summary>
        /// Czy wizualizacja ma być generowana automatycznie
        /// </summary>
        [Column("AUTO_GENERATE")]
        public bool AutoGenerate { get; set; }

        /// <summary>
        /// Folder zapisu plików wizualizacji
        /// </summary>
        [Required]
        [Column("OUTPUT_FOLDER")]
        [MaxLength(2000)]
        public string OutputFolder { get; set; } = string.Empty;

        /// <summary>
        /// Szablon nazwy pliku, np. {ksef_number}.html
        /// </summary>
        [Required]
        [Column("FILE_NAME_TEMPLATE")]
        [MaxLength(500)]
        public string FileNameTemplate { get; set; } = "{ksef_number}.html";

        /// <summary>Czy dodawać kod QR KSeF do wizualizacji</summary>
        [Column("INCLUDE_QR_CODE")]
        public bool IncludeQrCode { get; set; } = true;

        /// <summary>
        /// Nazwa aplikacji podawana na wizualizacji
        /// </summary>
        [Column("APP_NAME")]
        [MaxLength(200)]
        public string? AppName { get; set; }

        /// <summary>Uwagi</summary>
        [Column("NOTES")]
        [MaxLength(2000)]
        public string? Notes { get; set; }

        /// <summary>Czy to aktywna konfiguracja wizualizacji</summary>
        [Column("IS_ACTIVE")]
        public bool IsActive { get; set; }

        /// <summary>Data utworzenia rekordu</summary>
        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; } = DateTime.Now;

        /// <summary>Data ostatniej modyfikacji rekordu</summary>
        [Column("UPDATED_AT")]
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
    }
}
