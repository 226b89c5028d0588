using System.ComponentModel.DataAnnotations;

namespace ElraRix.Data
{
    /// <summary>
    /// Dane firmy wystawiającej faktury (jeden rekord na instancję aplikacji = na sprzedawcę)
    /// </summary>
    public class KsefSellerConfiguration
    {
        /// <summary>
        /// ID rekordu (INTEGER in Firebird, Auto Increment)
        /// </summary>
        public int Id { get; set; }

        // ===== IDENTYFIKACJA =====

        /// <summary>
        /// NIP sprzedawcy (wymóg ustawowy, polski format)
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Nip { get; set; } = string.Empty;

        /// <summary>
        /// GLN sprzedawcy (Global Location Number, 13 cyfr) - opcjonalny
        /// </summary>
        [MaxLength(13)]
        public string? GLN { get; set; }

        /// <summary>
        /// BDO (Rejestr Podmiotów Gospodarka Odpadami)
        /// </summary>
        [MaxLength(9)]
        public string? BDO { get; set; }

        /// <summary>
        /// KRS (Krajowy Rejestr Sądowy)
        /// </summary>
        [MaxLength(10)]
        public string? KRS { get; set; }

        /// <summary>
        /// REGON (Rejestr Podmiotów Gospodarczych)
        /// </summary>
        [MaxLength(14)]
        public string? REGON { get; set; }

        /// <summary>
        /// Pełna nazwa sprzedawcy (dla legalnego rejestru, nie dla Faktur)
        /// </summary>
        [MaxLength(256)]
        public string? PelnaNazwa { get; set; }

        /// <summary>
        /// NrEORI sprzedawcy
        /// </summary>
        [MaxLength(256)]
        public string? NrEORI { get; set; }

        // ===== NAZWA I ADRES FIRMY (SPRZEDAWCY) =====

        /// <summary>
        /// Nazwa firmy
        /// </summary>
        [Required]
        [MaxLength(512)]
        public string Nazwa { get; set; } = string.Empty;

        /// <summary>
        /// Adres sprzedawcy (Linia 1)
        /// </summary>
        [Required]
        [MaxLength(512)]
        public string AdresL1 { get; set; } = string.Empty;

        /// <summary>
        /// Adres firmy (Linia 2)
        /// </summary>
        [MaxLength(512)]
        public string? AdresL2 { get; set; }

        /// <summary>
        /// Kod kraju sprzedawcy (np. "PL", "DE") - domyślnie PL
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string KodKraju { get; set; } = "PL";

        // ===== KORESPONDENCYJNY ADRES =====

        /// <summary>
        /// Adres korespondencyjny (Linia 1)
        /// </summary>
        [MaxLength(512)]
        public string? AdresKorespL1 { get; set; }

        /// <summary>
        /// Adres korespondencyjny (Linia 2)
        /// </summary>
        [MaxLength(512)]
        public string? AdresKorespL2 { get; set; }

        /// <summary>
        /// Kod kraju korespondencyjny
        /// </summary>
        [MaxLength(2)]
        public string? KodKrajuKoresp { get; set; }

        /// <summary>
        /// GLN korespondencyjny
        /// </summary>
        [MaxLength(13)]
        public string? GLNKoresp { get; set; }

        // ===== DANE KONTAKTOWE =====

        /// <summary>
        /// Email sprzedawcy
        /// </summary>
        [MaxLength(256)]
        public string? Email { get; set; }

        /// <summary>
        /// Email drugiego wariancji (pomocniczy)
        /// </summary>
        [MaxLength(256)]
        public string? Email2 { get; set; }

        /// <summary>
        /// Email trzeciego wariancji (pomocniczy)
        /// </summary>
        [MaxLength(256)]
        public string? Email3 { get; set; }

        /// <summary>
        /// Telefon sprzedawcy
        /// </summary>
        [MaxLength(16)]
        public string? Telefon { get; set; }

        /// <summary>
        /// Telefon drugiej wariancji
        /// </summary>
        [MaxLength(16)]
        public string? Telefon2 { get; set; }

        /// <summary>
        /// Telefon trzeciej wariancji
        /// </summary>
        [MaxLength(16)]
        public string? Telefon3 { get; set; }

        // ===== KONFIGURACJA SZABLONÓW =====

        /// <summary>
        /// Stopka 1 (wyświetlana u dołu wygenerowanego PDF)
        /// </summary>
        [MaxLength(4000)]
        public string? StopkaFaktury1 { get; set; }

        /// <summary>
        /// Stopka 2 (alternative, drugi blok)
        /// </summary>
        [MaxLength(4000)]
        public string? StopkaFaktury2 { get; set; }

        /// <summary>
        /// Stopka 3 (alternative, trzeci blok)
        /// </summary>
        [MaxLength(4000)]
        public string? StopkaFaktury3 { get; set; }

        // ===== PREFIKS PODATNIKA =====

        /// <summary>
        /// Prefiks podatnika mianowicie: PL, EU, RO wpisuje się zamiennie z NIP (nie jest tym samym)
        /// </summary>
        [MaxLength(2)]
        public string? PrefiksPodatnika { get; set; }

        /// <summary>
        /// Status informacji podatnika (enum)
        /// Kolumna: INTEGER
        /// </summary>
        public TaxpayerStatus? StatusInfoPodatnika { get; set; }

        // ===== METADATA =====

        /// <summary>
        /// Data utworzenia rekordu (UTC)
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Data ostatniej aktualizacji (UTC)
        /// </summary>
        public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Czy konfiguracja sprzedawcy jest aktywna?
        /// </summary>
        public bool IsActive { get; set; } = false;

        /// <summary>
        /// Rachunki bankowe sprzedawcy
        /// </summary>
        public ICollection<KsefBankAccount> BankAccounts { get; set; } = [];
    }
}
