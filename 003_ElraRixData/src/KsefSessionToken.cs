using System;

namespace ElraRix.Data
{
    /// <summary>
    /// Tokeny access i refresh dla API KSeF aktywnej sesji
    /// </summary>
    public class KsefSessionToken
    {
        /// <summary>
        /// ID rekordu (INTEGER in Firebird, Auto Increment)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Access Token (JWT, ważny 1-2h)
        /// Kolumna: BLOB SUB_TYPE TEXT
        /// </summary>
        public string AccessToken { get; set; } = string.Empty;

        /// <summary>
        /// Verification ID dla auth sesji
        /// </summary>
        public string? SessionReferenceNumber { get; set; }

        /// <summary>
        /// Data wygaśnięcia Access Token (UTC)
        /// </summary>
        public DateTime AccessTokenExpiresAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Refresh Token (ważny 7 dni, używany do odświeżenia access tokena)
        /// Kolumna: BLOB SUB_TYPE TEXT
        /// </summary>
        public string RefreshToken { get; set; } = string.Empty;

        /// <summary>
        /// Data wygaśnięcia Refresh Token (UTC)
        /// </summary>
        public DateTime RefreshTokenExpiresAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Czy token pair jest wciąż aktywny (nie wygasł)?
        /// </summary>
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// FK: CredentialsId (referencja do poświadczeń)
        /// </summary>
        public int CredentialsId { get; set; }

        /// <summary>
        /// Data utworzenia (UTC)
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Data ostatniego odświeżenia tokena (UTC)
        /// </summary>
        public DateTime? LastRefreshedAt { get; set; }

        /// <summary>
        /// Nawigacja: do KsefAuthenticationCredentials
        /// </summary>
        public KsefAuthenticationCredentials Credentials { get; set; } = null!;
    }
}
