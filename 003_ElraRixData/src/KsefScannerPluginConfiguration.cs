using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElraRix.Data
{
    /// <summary>
    /// Konfiguracja pluginu skanera faktur: zestaw, klasa, ustawienia JSON, włączenie i priorytet
    /// </summary>
    [Table("KSEF_SCANNER_PLUGIN_CONFIG")]
    public class KsefScannerPluginConfiguration
    {
        /// <summary>ID rekordu</summary>
        [Key]
        [Column("ID")]
        public int Id { get; set; }

        /// <summary>
        /// Unikalna nazwa pluginu
        /// </summary>
        [Required]
        [Column("PLUGIN_NAME")]
        [MaxLength(100)]
        public string PluginName { get; set; } = string.Empty;

        /// <summary>
        /// Ścieżka do pliku DLL pluginu
        /// </summary>
        [Required]
        [Column("ASSEMBLY_PATH")]
        [MaxLength(500)]
        public string AssemblyPath { get; set; } = string.Empty;

        /// <summary>
        /// Pełna nazwa klasy pluginu
        /// </summary>
        [Required]
        [Column("CLASS_NAME")]
        [MaxLength(500)]
        public string ClassName { get; set; } = string.Empty;

        /// <summary>
        /// Ustawienia pluginu (JSON)
        /// </summary>
        [Column("CONFIGURATION_JSON")]
        public string? ConfigurationJson { get; set; }

        /// <summary>Czy plugin jest włączony</summary>
        [Column("IS_ENABLED")]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Kolejność uruchamiania pluginów
        /// </summary>
        [Column("PRIORITY")]
        public int Priority { get; set; } = 100;

        /// <summary>Opis pluginu</summary>
        [Column("DESCRIPTION")]
        [MaxLength(500)]
        public string? Description { get; set; }

        /// <summary>Wersja pluginu</summary>
        [Column("VERSION")]
        [MaxLength(50)]
        public string? Version { get; set; }

        /// <summary>
        /// Plugin wbudowany w aplikację (rejestrowany przy starcie)
        /// </summary>
        [Column("IS_BUILT_IN")]
        public bool IsBuiltIn { get; set; }

        /// <summary>Data utworzenia rekordu</summary>
        [Column("CREATED_AT")]
        public DateTime CreatedAt { get; set; } = DateTime.Now;

        /// <summary>Data ostatniej modyfikacji rekordu</summary>
        [Column("UPDATED_AT")]
        public DateTime UpdatedAt { get; set; } = DateTime.Now;
    }
}
