using System.ComponentModel.DataAnnotations.Schema;

namespace ElraRix.Data
{
    /// <summary>
    /// Główna konfiguracja aplikacji używana w panelu "Ustawienia"
    /// </summary>
    public class KsefConfiguration
    {
        /// <summary>
        /// ID rekordu (INTEGER in Firebird, Auto Increment)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// NIP podatnika (jednowartościowe, domyślnie z prefiksem PL)
        /// Kolumna: VARCHAR(20)
        /// </summary>
        public string Nip { get; set; } = string.Empty;

        /// <summary>
        /// Wewnętrzne ID sesji (InternalId używany w URL'ach KSeF API)
        /// </summary>
        public string InternalId { get; set; } = string.Empty;

        /// <summary>
        /// Środowisko KSeF: TEST, DEMO, PRODUCTION
        /// Kolumna: INTEGER (enum KSeFSaleEnvironment)
        /// </summary>
        public KSeFSaleEnvironment Environment { get; set; } = KSeFSaleEnvironment.Test;

        /// <summary>
        /// Data utworzenia (UTC)
        /// Kolumna: TIMESTAMP, Default: CURRENT_TIMESTAMP
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Data ostatniej aktualizacji (UTC)
        /// Kolumna: TIMESTAMP, Default: CURRENT_TIMESTAMP
        /// </summary>
        public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Czy konfiguracja jest aktywna?
        /// Kolumna: BOOLEAN, Default: false
        /// </summary>
        public bool IsActive { get; set; } = false;

        /// <summary>
        /// Typ kontekstu: Nip lub InternalId
        /// </summary>
        public ContextType ContextType { get; set; } = ContextType.Nip;
    }
}
