/*
 * Stores KSeF authentication profiles and their session tokens through Entity Framework Core,
 * using the local clock for all timestamps. Each public method creates its own context from the
 * factory and disposes it before returning, so returned entities are no longer tracked and calls
 * share no state except the database. Every path that activates a profile first clears IsActive on
 * all currently active profiles, which makes the profile it activates the only active one. Session
 * tokens link to a profile through CredentialsId and are retired by clearing IsActive; profiles,
 * by contrast, are removed for real.
 */
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.KSeF.Services
{
    public class KsefAuthenticationService : IKsefAuthenticationService
    {
        /// <summary>
        /// Used only to create a new short-lived context for each operation.
        /// </summary>
        private readonly IDbContextFactory<KsefDbContext> _contextFactory;

        public KsefAuthenticationService(IDbContextFactory<KsefDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// The filtered Include loads only the profile's active tokens. There is no ordering, so if
        /// several rows were active the database decides which one comes back; the result is null
        /// when none is active.
        /// </summary>
        public async Task<KsefAuthenticationCredentials?> GetActiveProfileAsync()
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            return await context.KsefAuthenticationCredentials
                .Include(c => c.SessionTokens.Where(t => t.IsActive))
                .Where(c => c.IsActive)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Sorting IsActive descending puts true before false, so an active profile updated
        /// yesterday comes before an inactive one updated today, and the inactive profiles follow
        /// newest first.
        /// </summary>
        public async Task<List<KsefAuthenticationCredentials>> GetAllProfilesAsync()
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            return await context.KsefAuthenticationCredentials
                .Include(c => c.SessionTokens.Where(t => t.IsActive))
                .OrderByDescending(c => c.IsActive)
                .ThenByDescending(c => c.UpdatedAt)
                .ToListAsync();
        }

        /// <summary>
        /// An Id of 0 means a new profile, and any other Id updates the stored row. The update path
        /// returns the stored entity, not the object passed in.
        /// </summary>
        public async Task<KsefAuthenticationCredentials> SaveProfileAsync(KsefAuthenticationCredentials profile)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            // Reusing one timestamp makes CreatedAt and UpdatedAt of a new profile exactly equal.
            var now = DateTime.Now;
            
            if (profile.Id == 0)
            {
                // Nowy profil
                profile.CreatedAt = now;
                profile.UpdatedAt = now;
                profile.IsActive = true;
                
                // Dezaktywuj wszystkie inne profile
                await DeactivateAllProfilesAsync(context);
                
                // The deactivation above already saved on this context, so it is committed before
                // this insert is saved.
                context.KsefAuthenticationCredentials.Add(profile);
            }
            else
            {
                // Aktualizuj istniejący profil
                var existing = await context.KsefAuthenticationCredentials.FindAsync(profile.Id);
                if (existing == null)
                {
                    // An update never creates a missing row.
                    throw new InvalidOperationException($"Profil o ID {profile.Id} nie istnieje.");
                }
                
                // Aktualizuj pola
                existing.ProfileName = profile.ProfileName;
                existing.AuthenticationType = profile.AuthenticationType;
                existing.KsefToken = profile.KsefToken;
                existing.Certificate = profile.Certificate;
                existing.PrivateKey = profile.PrivateKey;
                existing.PrivateKeyPassword = profile.PrivateKeyPassword;
                existing.RememberCredentials = profile.RememberCredentials;
                existing.UpdatedAt = now;
                existing.AllowAutoReauthorization = profile.AllowAutoReauthorization;
                
                // Jeśli profil ma być aktywny, dezaktywuj inne
                if (profile.IsActive && !existing.IsActive)
                {
                    // Only a change from inactive to active is applied here. Passing IsActive =
                    // false for an active profile leaves it active, so a profile is only switched
                    // off when another one is activated.
                    await DeactivateAllProfilesAsync(context);
                    existing.IsActive = true;
                }
                
                // Gives the caller the stored values, including CreatedAt and IsActive, which the
                // update does not copy.
                profile = existing;
            }
            
            await context.SaveChangesAsync();
            return profile;
        }

        /// <summary>
        /// The target is deactivated along with the others and then set back to true on the same
        /// tracked instance, so the final save leaves it as the only active profile.
        /// </summary>
        public async Task SetActiveProfileAsync(int profileId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var profile = await context.KsefAuthenticationCredentials.FindAsync(profileId);
            if (profile == null)
            {
                throw new InvalidOperationException($"Profil o ID {profileId} nie istnieje.");
            }
            
            // Dezaktywuj wszystkie profile
            await DeactivateAllProfilesAsync(context);
            
            // Aktywuj wybrany profil
            profile.IsActive = true;
            profile.UpdatedAt = DateTime.Now;
            
            await context.SaveChangesAsync();
        }

        public async Task DeleteProfileAsync(int profileId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var profile = await context.KsefAuthenticationCredentials.FindAsync(profileId);
            if (profile == null)
            {
                throw new InvalidOperationException($"Profil o ID {profileId} nie istnieje.");
            }
            
            if (profile.IsActive)
            {
                // A caller must activate another profile before it can remove this one.
                throw new InvalidOperationException("Nie można usunąć aktywnego profilu.");
            }
            
            context.KsefAuthenticationCredentials.Remove(profile);
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// The access token may already be expired; only the refresh token's expiry is checked.
        /// With two matching tokens created at 10:00 and 11:00, the 11:00 token is returned.
        /// </summary>
        public async Task<KsefSessionToken?> GetActiveSessionTokenAsync(int credentialsId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var now = DateTime.Now;
            
            return await context.KsefSessionTokens
                .Where(t => t.CredentialsId == credentialsId && 
                           t.IsActive && 
                           t.RefreshTokenExpiresAt > now)
                .OrderByDescending(t => t.CreatedAt)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// A new token always starts active whatever the input says, and adding it leaves older
        /// tokens of the same profile active. An update copies IsActive, so it can also deactivate
        /// a token.
        /// </summary>
        public async Task<KsefSessionToken> SaveSessionTokenAsync(KsefSessionToken sessionToken)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            if (sessionToken.Id == 0)
            {
                sessionToken.CreatedAt = DateTime.Now;
                sessionToken.IsActive = true;
                context.KsefSessionTokens.Add(sessionToken);
            }
            else
            {
                var existing = await context.KsefSessionTokens.FindAsync(sessionToken.Id);
                if (existing == null)
                {
                    throw new InvalidOperationException($"Token o ID {sessionToken.Id} nie istnieje.");
                }
                
                existing.AccessToken = sessionToken.AccessToken;
                existing.AccessTokenExpiresAt = sessionToken.AccessTokenExpiresAt;
                existing.RefreshToken = sessionToken.RefreshToken;
                existing.RefreshTokenExpiresAt = sessionToken.RefreshTokenExpiresAt;
                // Stamps when the token pair was last replaced, separately from CreatedAt.
                existing.LastRefreshedAt = DateTime.Now;
                existing.IsActive = sessionToken.IsActive;
                
                sessionToken = existing;
            }
            
            await context.SaveChangesAsync();
            return sessionToken;
        }

        public async Task DeactivateAllSessionTokensAsync(int credentialsId)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var tokens = await context.KsefSessionTokens
                .Where(t => t.CredentialsId == credentialsId && t.IsActive)
                .ToListAsync();

            foreach (var token in tokens)
            {
                token.IsActive = false;
            }

            // Saves only when at least one token was changed.
            if (tokens.Any())
            {
                await context.SaveChangesAsync();
            }
        }

        public async Task CleanupExpiredTokensAsync()
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var now = DateTime.Now;
            // The comparison is strict, so a token whose refresh expiry equals now is not
            // deactivated here, even though GetActiveSessionTokenAsync no longer returns it.
            // Expired tokens are marked inactive, not deleted.
            var expiredTokens = await context.KsefSessionTokens
                .Where(t => t.RefreshTokenExpiresAt < now)
                .ToListAsync();

            foreach (var token in expiredTokens)
            {
                token.IsActive = false;
            }

            if (expiredTokens.Any())
            {
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Works on the caller's context and saves immediately, so the profiles it changes stay
        /// tracked and any later change the caller makes to them is written by the caller's own
        /// save.
        /// </summary>
        private async Task DeactivateAllProfilesAsync(KsefDbContext context)
        {
            var activeProfiles = await context.KsefAuthenticationCredentials
                .Where(p => p.IsActive)
                .ToListAsync();

            foreach (var profile in activeProfiles)
            {
                profile.IsActive = false;
            }

            if (activeProfiles.Any())
            {
                await context.SaveChangesAsync();
            }
        }
    }
}
