using KSeF.Client.Core.Models.Authorization;

namespace ElraRix.KSeF.Services
{
    /// <summary>
    /// Wynik autoryzacji w KSeF
    /// </summary>
    public class AuthenticationResult
    {
        /// <summary>
        /// When false, ErrorMessage carries the reason and the token fields may be null.
        /// </summary>
        public bool Success { get; set; }
        public string? ErrorMessage { get; set; }
        public string? AccessToken { get; set; }
        public string? RefreshToken { get; set; }
        /// <summary>
        /// The two expiry times can differ; a lapsed access token can still be renewed until the
        /// refresh expiry.
        /// </summary>
        public DateTime? AccessTokenExpiresAt { get; set; }
        public DateTime? RefreshTokenExpiresAt { get; set; }
        /// <summary>Numer referencyjny sesji online w KSeF</summary>
        public string? SessionReferenceNumber { get; set; }
    }

    /// <summary>
    /// Reprezentuje kontekst autoryzacji — NIP lub PESEL zarejestrowanego podmiotu.
    /// </summary>
    public class KsefAuthenticationContext
    {
        /// <summary>Typ identyfikatora: Nip lub Pesel</summary>
        public AuthenticationTokenContextIdentifierType ContextType { get; set; }

        /// <summary>Numer identyfikacyjny (NIP lub PESEL) zarejestrowanego podmiotu</summary>
        public string ContextValue { get; set; } = string.Empty;
    }
}
