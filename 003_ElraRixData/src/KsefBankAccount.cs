using System;

namespace ElraRix.Data
{
    /// <summary>
    /// Rachunek bankowy dostawcy (wiele na sprzedawcę)
    /// </summary>
    public class KsefBankAccount
    {
        /// <summary>
        /// ID rekordu (INTEGER in Firebird, Auto Increment)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Nazwa banku (opcjonalnie)
        /// </summary>
        public string? NazwaBanku { get; set; }

        /// <summary>
        /// Rachunek własny banku (FA(3) RachunekWlasnyBanku: 1-3)
        /// </summary>
        public BankOwnAccountType? RachunekWlasnyBanku { get; set; }

        /// <summary>
        /// Opis rachunku
        /// </summary>
        public string? OpisRachunku { get; set; }

        /// <summary>
        /// Numer rachunku (do 34 znaków, bez spacji)
        /// </summary>
        public string NrRB { get; set; } = string.Empty;

        /// <summary>
        /// Kod SWIFT
        /// </summary>
        public string? SWIFT { get; set; }

        /// <summary>
        /// Czy to rachunek domyślny?
        /// </summary>
        public bool IsDefault { get; set; } = false;

        /// <summary>
        /// Data utworzenia (UTC)
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// FK: SellerConfigurationId
        /// </summary>
        public int SellerConfigurationId { get; set; }

        /// <summary>
        /// Nawigacja: do SellerConfiguration
        /// </summary>
        public KsefSellerConfiguration SellerConfiguration { get; set; } = null!;
    }
}
