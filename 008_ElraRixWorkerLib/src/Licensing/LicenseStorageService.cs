using ElraRix.Data;
using ElraRix.Data.Entities;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Przechowuje jedną licencję w tabeli LICENSE_STORAGE (tekst .lic w ENCRYPTED_LICENSE).
/// Kolumny z metadanymi służą tylko do podglądu; licencja jest zawsze weryfikowana z tekstu.
/// </summary>
public class LicenseStorageService : ILicenseStorageService
{
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;

    public LicenseStorageService(IDbContextFactory<KsefDbContext> contextFactory)
    {
        _contextFactory = contextFactory;
    }

    /// <summary>
    /// Zwraca zapisaną licencję lub null
    /// </summary>
    public async Task<LicenseStorage?> GetStoredLicenseAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.Set<LicenseStorage>()
            .AsNoTracking()
            .OrderByDescending(l => l.StoredAt)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Zapisuje licencję, zastępując poprzednio zapisaną
    /// </summary>
    public async Task SaveLicenseAsync(string encryptedLicense, LicenseInfo licenseInfo)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var set = context.Set<LicenseStorage>();

        set.RemoveRange(await set.ToListAsync());
        set.Add(new LicenseStorage
        {
            EncryptedLicense = encryptedLicense,
            LicenseId = licenseInfo.LicenseId,
            LicenseeName = licenseInfo.LicenseeName,
            ExpirationDate = licenseInfo.ExpirationDate,
            ApplicationType = (int)licenseInfo.ApplicationType,
            StoredAt = DateTime.Now
        });

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Usuwa zapisaną licencję
    /// </summary>
    public async Task DeleteStoredLicenseAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var set = context.Set<LicenseStorage>();
        set.RemoveRange(await set.ToListAsync());
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Ustawia czas ostatniego użycia zapisanej licencji
    /// </summary>
    public async Task UpdateLastUsedAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var stored = await context.Set<LicenseStorage>().ToListAsync();
        foreach (var license in stored)
        {
            license.LastUsedAt = DateTime.Now;
        }
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Czy jest zapisana licencja
    /// </summary>
    public async Task<bool> HasStoredLicenseAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.Set<LicenseStorage>().AnyAsync();
    }
}
