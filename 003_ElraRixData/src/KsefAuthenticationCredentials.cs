using System;
using System.Collections.Generic;

namespace ElraRix.Data
{
    /// <summary>
    /// Poświadczenia KSeF dla uwierzytelnienia API (Token lub Certyfikat)
    /// </summary>
    public class KsefAuthenticationCredentials
    {
        /// <summary>
        /// ID rekordu (INTEGER in Firebird, Auto Increment)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Nazwa profilu (np. NIP firmy)
        /// </summary>
        public string ProfileName { get; set; } = string.Empty;

        /// <summary>
        /// Typ uwierzytelnienia (SIGNATURE lub TOKEN)
        /// </summary>
        public KsefLogonType AuthenticationType { get; set; } = KsefLogonType.Signature;

        // ===== KSEF TOKEN AUTH =====

        /// <summary>
        /// Token KSeF (nieentrypto w DB - do mocy w Firebird)
        /// Kolumna: VARCHAR(2000)
        /// </summary>
        public string? KsefToken { get; set; }

        // ===== CERTIFICATE AUTH =====

        /// <summary>
        /// Klucz prywatny (base64 encoded lub PEM/DER string)
        /// Nieentrypto w DB - do mocy w Firebird
        /// Kolumna: BLOB SUB_TYPE TEXT
        /// </summary>
        public string? PrivateKey { get; set; }

        /// <summary>
        /// Certyfikat (base64 encoded)
        /// Kolumna: BLOB SUB_TYPE TEXT
        /// </summary>
        public string? Certificate { get; set; }

        /// <summary>
        /// Hasło do klucza prywatnego (jeśli jest szyfrowany)
        /// Kolumna: VARCHAR(500)
        /// </summary>
        public string? PrivateKeyPassword { get; set; }

        // ===== METADATA =====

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
        /// Czy poświadczenia są aktualnie w użyciu?
        /// Kolumna: BOOLEAN, Default: false
        /// </summary>
        public bool IsActive { get; set; } = false;

        /// <summary>
        /// Czy użytkownik chce zapamiętać poświadczenia (szyfrowane lokalnie w aplikacji)?
        /// Kolumna: BOOLEAN
        /// </summary>
        public bool RememberCredentials { get; set; } = false;

        /// <summary>
        /// Nawigacja do tokenów sesji powiązanych z tymi poświadczeniami
        /// </summary>
        public ICollection<KsefSessionToken> SessionTokens { get; set; } = [];
    }
}
