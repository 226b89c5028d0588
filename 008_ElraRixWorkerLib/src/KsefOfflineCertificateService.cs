/*
 * Stores, lists and switches offline certificate configurations so that at most one of them is
 * marked active. Every method opens its own context from the factory. SaveAsync and SetActiveAsync
 * first clear the flag on every other active row through DeactivateOthersAsync, then write that
 * change together with their own in one SaveChangesAsync. ImportCertificateAsync parses PEM input
 * with X509Certificate2 and copies subject, issuer, thumbprint, serial number and validity into a
 * new inactive configuration, which it passes to SaveAsync. The validity checks load a row and
 * defer to the entity's own IsValid.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib
{
    /// <summary>
    /// Serwis zarządzający konfiguracjami certyfikatów KSeF Offline (KSEF_OFFLINE_CERTIFICATE_CONFIG)
    /// </summary>
    public class KsefOfflineCertificateService : IKsefOfflineCertificateService
    {
        private readonly IDbContextFactory<KsefDbContext> _contextFactory;

        public KsefOfflineCertificateService(IDbContextFactory<KsefDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// Pobiera aktywną konfigurację lub null
        /// </summary>
        public async Task<KsefOfflineCertificateConfiguration?> GetActiveConfigurationAsync()
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            // FirstOrDefault has no ordering, so this relies on at most one row being active; with
            // none it returns null.
            return await context.Set<KsefOfflineCertificateConfiguration>()
                .FirstOrDefaultAsync(c => c.IsActive);
        }

        /// <summary>
        /// Pobiera wszystkie konfiguracje (aktywna pierwsza)
        /// </summary>
        public async Task<List<KsefOfflineCertificateConfiguration>> GetAllConfigurationsAsync()
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            // Descending on the bool puts the active row first; the rest follow with the most
            // recent UpdatedAt first.
            return await context.Set<KsefOfflineCertificateConfiguration>()
                .OrderByDescending(c => c.IsActive)
                .ThenByDescending(c => c.UpdatedAt)
                .ToListAsync();
        }

        /// <summary>
        /// Pobiera konfigurację po ID lub null
        /// </summary>
        public async Task<KsefOfflineCertificateConfiguration?> GetByIdAsync(int id)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            // FindAsync looks up the primary key and yields null when no row has this id.
            return await context.Set<KsefOfflineCertificateConfiguration>().FindAsync(id);
        }

        /// <summary>
        /// Zapisuje nową konfigurację lub aktualizuje istniejącą
        /// </summary>
        public async Task<KsefOfflineCertificateConfiguration> SaveAsync(KsefOfflineCertificateConfiguration configuration)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            var set = context.Set<KsefOfflineCertificateConfiguration>();
            // One local timestamp serves as both CreatedAt and UpdatedAt of a new row, and as
            // UpdatedAt of an update.
            var now = DateTime.Now;

            if (configuration.IsActive)
            {
                // Runs before the insert or update and only changes tracked rows; nothing is
                // written until the SaveChangesAsync below. For a new configuration the id passed
                // is 0, so every other active row is switched off. If the lookup further down
                // throws, the context is disposed unsaved and the deactivation is dropped as well.
                await DeactivateOthersAsync(context, configuration.Id);
            }

            // Id 0 is treated as not yet stored; the caller's own object is added, saved and
            // returned.
            if (configuration.Id == 0)
            {
                configuration.CreatedAt = now;
                configuration.UpdatedAt = now;
                set.Add(configuration);
                await context.SaveChangesAsync();
                return configuration;
            }

            var existing = await set.FindAsync(configuration.Id)
                ?? throw new InvalidOperationException($"Konfiguracja certyfikatu o ID {configuration.Id} nie istnieje.");

            var createdAt = existing.CreatedAt;
            // SetValues copies every scalar property from the caller's object onto the tracked
            // row, CreatedAt included, which is why the stored value is kept aside and put back
            // next.
            context.Entry(existing).CurrentValues.SetValues(configuration);
            existing.CreatedAt = createdAt;
            existing.UpdatedAt = now;

            await context.SaveChangesAsync();
            // The tracked row is returned, not the object passed in, so the caller sees the
            // restored CreatedAt and the new UpdatedAt.
            return existing;
        }

        /// <summary>
        /// Importuje certyfikat (PEM) z zaszyfrowanym kluczem prywatnym (PEM): odczytuje dane certyfikatu
        /// i sprawdza, że klucz otwiera się podanym hasłem i pasuje do certyfikatu
        /// </summary>
        public async Task<KsefOfflineCertificateConfiguration> ImportCertificateAsync(string certificate, string privateKey, string password, string profileName)
        {
            // Certificate, key and profile name must be non-blank; the password alone may be
            // empty.
            if (string.IsNullOrWhiteSpace(certificate))
            {
                throw new ArgumentException("Certyfikat jest wymagany.", nameof(certificate));
            }
            if (string.IsNullOrWhiteSpace(privateKey))
            {
                throw new ArgumentException("Klucz prywatny jest wymagany.", nameof(privateKey));
            }
            if (string.IsNullOrWhiteSpace(profileName))
            {
                throw new ArgumentException("Nazwa profilu jest wymagana.", nameof(profileName));
            }

            // A null or empty password selects the overload for an unencrypted PEM key; any other
            // value has to decrypt the key.
            X509Certificate2 cert;
            try
            {
                // Łączenie certyfikatu z kluczem odszyfrowuje klucz hasłem i sprawdza, że pasuje do klucza publicznego certyfikatu
                cert = string.IsNullOrEmpty(password)
                    ? X509Certificate2.CreateFromPem(certificate, privateKey)
                    : X509Certificate2.CreateFromEncryptedPem(certificate, privateKey, password);
            }
            catch (CryptographicException ex)
            {
                // Only CryptographicException is wrapped, so a wrong password, a bad format and a
                // mismatched pair all reach the caller as InvalidOperationException with the
                // original as inner exception.
                throw new InvalidOperationException($"Nie można otworzyć klucza prywatnego: nieprawidłowe hasło, format klucza lub klucz nie pasuje do certyfikatu ({ex.Message}).", ex);
            }

            // The certificate object is needed only to read its fields and is disposed when the
            // block ends; the PEM text itself is what gets stored.
            using (cert)
            {
                // The key and password are stored exactly as given, next to fields read from the
                // parsed certificate.
                var configuration = new KsefOfflineCertificateConfiguration
                {
                    ProfileName = profileName,
                    Certificate = certificate,
                    PrivateKey = privateKey,
                    PrivateKeyPassword = password,
                    CertificateSubject = cert.Subject,
                    CertificateThumbprint = cert.Thumbprint,
                    Issuer = cert.Issuer,
                    SerialNumber = cert.SerialNumber,
                    ValidFrom = cert.NotBefore,
                    ValidTo = cert.NotAfter,
                    IsActive = false
                };

                // Saved as inactive, so SaveAsync deactivates nothing; SetActiveAsync has to be
                // called before the import is used.
                return await SaveAsync(configuration);
            }
        }

        /// <summary>
        /// Ustawia konfigurację jako jedyną aktywną
        /// </summary>
        public async Task SetActiveAsync(int id)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            // A missing id throws before anything else is changed.
            var configuration = await context.Set<KsefOfflineCertificateConfiguration>().FindAsync(id)
                ?? throw new InvalidOperationException($"Konfiguracja certyfikatu o ID {id} nie istnieje.");

            // Deactivation of the others and activation of this row go out in the same save below,
            // leaving this row the only active one.
            await DeactivateOthersAsync(context, id);
            configuration.IsActive = true;
            configuration.UpdatedAt = DateTime.Now;
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Usuwa konfigurację
        /// </summary>
        public async Task DeleteAsync(int id)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            var configuration = await context.Set<KsefOfflineCertificateConfiguration>().FindAsync(id)
                ?? throw new InvalidOperationException($"Konfiguracja certyfikatu o ID {id} nie istnieje.");

            // Removing the active row leaves no active configuration, and
            // GetActiveConfigurationAsync then returns null.
            context.Set<KsefOfflineCertificateConfiguration>().Remove(configuration);
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Czy certyfikat o podanym ID istnieje i jest ważny w tej chwili
        /// </summary>
        public async Task<bool> IsValidAsync(int id)
        {
            var configuration = await GetByIdAsync(id);
            // A missing row counts as not valid instead of throwing.
            return configuration != null && configuration.IsValid();
        }

        /// <summary>
        /// Czy istnieje aktywny certyfikat ważny w tej chwili
        /// </summary>
        public async Task<bool> IsActiveCertificateValidAsync()
        {
            var configuration = await GetActiveConfigurationAsync();
            return configuration != null && configuration.IsValid();
        }

        private static async Task DeactivateOthersAsync(KsefDbContext context, int keepId)
        {
            // Loaded into the caller's context so that the changed flags are written by the
            // caller's SaveChangesAsync; this method never saves on its own.
            var active = await context.Set<KsefOfflineCertificateConfiguration>()
                .Where(c => c.IsActive && c.Id != keepId)
                .ToListAsync();
            foreach (var configuration in active)
            {
                configuration.IsActive = false;
            }
        }
    }
}
