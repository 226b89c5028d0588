/*
 * Stores and edits seller configurations and their bank accounts through Entity Framework Core.
 * Every public method opens a fresh context from the factory and disposes it, so no tracked state
 * survives between calls. Reads load each seller's BankAccounts collection, but saving a seller
 * never writes accounts; those go through the account methods. Two single-choice rules are kept in
 * code. Saving or activating a seller makes DeactivateOthersAsync clear IsActive on every other
 * seller, and making an account default makes ClearDefaultAsync clear IsDefault on the seller's
 * other accounts, both written by the caller's single SaveChangesAsync. Unknown IDs on update,
 * activation and delete raise InvalidOperationException.
 */
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.WorkerLib;

/// <summary>
/// Serwis konfiguracji sprzedawcy (Podmiot1) i jego rachunków bankowych.
/// Aktywny może być co najwyżej jeden sprzedawca, domyślny co najwyżej jeden rachunek sprzedawcy.
/// </summary>
public class SellerConfigurationService : ISellerConfigurationService
{
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;

    public SellerConfigurationService(IDbContextFactory<KsefDbContext> contextFactory)
    {
        _contextFactory = contextFactory;
    }

    /// <summary>
    /// Pobiera wszystkie konfiguracje (aktywna pierwsza)
    /// </summary>
    public async Task<List<KsefSellerConfiguration>> GetAllConfigurationsAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // Sorting by IsActive descending puts the active seller (true) before the inactive ones,
        // and each group is then ordered by Nazwa.
        return await context.Set<KsefSellerConfiguration>()
            .Include(c => c.BankAccounts)
            .OrderByDescending(c => c.IsActive)
            .ThenBy(c => c.Nazwa)
            .ToListAsync();
    }

    /// <summary>
    /// Pobiera aktywną konfigurację lub null
    /// </summary>
    public async Task<KsefSellerConfiguration?> GetActiveConfigurationAsync()
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // Gives null when no seller is active, for example after the active one was deleted, since
        // deletion never activates another seller.
        return await context.Set<KsefSellerConfiguration>()
            .Include(c => c.BankAccounts)
            .FirstOrDefaultAsync(c => c.IsActive);
    }

    /// <summary>
    /// Pobiera konfigurację po ID lub null
    /// </summary>
    public async Task<KsefSellerConfiguration?> GetConfigurationByIdAsync(int id)
    {
        // Unlike the FindAsync lookups elsewhere in this class, this query also loads
        // BankAccounts.
        await using var context = await _contextFactory.CreateDbContextAsync();
        return await context.Set<KsefSellerConfiguration>()
            .Include(c => c.BankAccounts)
            .FirstOrDefaultAsync(c => c.Id == id);
    }

    /// <summary>
    /// Zapisuje nową konfigurację lub aktualizuje istniejącą (bez rachunków bankowych)
    /// </summary>
    public async Task<KsefSellerConfiguration> SaveConfigurationAsync(KsefSellerConfiguration configuration)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var sellers = context.Set<KsefSellerConfiguration>();
        var now = DateTime.UtcNow;

        // The other sellers are only marked inactive in the tracker here; the SaveChangesAsync
        // below writes those changes together with the insert or update. For a new seller the Id
        // is 0, which matches no stored row, so every currently active seller is deactivated.
        if (configuration.IsActive)
        {
            await DeactivateOthersAsync(context, configuration.Id);
        }

        if (configuration.Id == 0)
        {
            // Rachunki zapisuje się osobno (SaveBankAccountAsync)
            configuration.BankAccounts = [];
            // A new row gets one shared timestamp for both creation and update.
            configuration.CreatedAt = now;
            configuration.UpdatedAt = now;
            // After SaveChangesAsync the key value generated for the new row is set on this same
            // object, which is then returned.
            sellers.Add(configuration);
            await context.SaveChangesAsync();
            return configuration;
        }

        // FindAsync returns the tracked instance or loads it without BankAccounts, so the copy
        // below works on scalar columns only.
        var existing = await sellers.FindAsync(configuration.Id)
            ?? throw new InvalidOperationException($"Konfiguracja sprzedawcy o ID {configuration.Id} nie istnieje.");

        // Kopiuje wartości wszystkich kolumn poza kluczem i datą utworzenia
        var createdAt = existing.CreatedAt;
        // SetValues copies CreatedAt too, so the stored value read just before is put back.
        // IsActive is copied as well, so saving the active seller with IsActive false leaves no
        // active seller.
        context.Entry(existing).CurrentValues.SetValues(configuration);
        existing.CreatedAt = createdAt;
        existing.UpdatedAt = now;

        await context.SaveChangesAsync();
        // Returns the stored entity, not the argument; the argument keeps its own CreatedAt and
        // UpdatedAt.
        return existing;
    }

    /// <summary>
    /// Ustawia konfigurację jako jedyną aktywną
    /// </summary>
    public async Task SetActiveConfigurationAsync(int configId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var configuration = await context.Set<KsefSellerConfiguration>().FindAsync(configId)
            ?? throw new InvalidOperationException($"Konfiguracja sprzedawcy o ID {configId} nie istnieje.");

        // The deactivations and this activation share one context, so one SaveChangesAsync call
        // writes them all.
        await DeactivateOthersAsync(context, configId);
        configuration.IsActive = true;
        configuration.UpdatedAt = DateTime.UtcNow;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Usuwa konfigurację wraz z jej rachunkami bankowymi
    /// </summary>
    public async Task DeleteConfigurationAsync(int configId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // Include is needed so that RemoveRange below has the accounts loaded.
        var configuration = await context.Set<KsefSellerConfiguration>()
            .Include(c => c.BankAccounts)
            .FirstOrDefaultAsync(c => c.Id == configId)
            ?? throw new InvalidOperationException($"Konfiguracja sprzedawcy o ID {configId} nie istnieje.");

        // The loaded accounts are deleted in the same save as the seller; with an empty collection
        // RemoveRange does nothing.
        context.Set<KsefBankAccount>().RemoveRange(configuration.BankAccounts);
        context.Set<KsefSellerConfiguration>().Remove(configuration);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Pobiera rachunki sprzedawcy (domyślny pierwszy)
    /// </summary>
    public async Task<List<KsefBankAccount>> GetBankAccountsAsync(int sellerConfigurationId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // Untracked read. The default account comes first, then ascending Id: accounts 5
        // (default), 3 and 7 come back as 5, 3, 7. An unknown seller gives an empty list.
        return await context.Set<KsefBankAccount>()
            .AsNoTracking()
            .Where(a => a.SellerConfigurationId == sellerConfigurationId)
            .OrderByDescending(a => a.IsDefault)
            .ThenBy(a => a.Id)
            .ToListAsync();
    }

    /// <summary>
    /// Zapisuje nowy rachunek (ID zostaje ustawione w przekazanym obiekcie) lub aktualizuje istniejący
    /// </summary>
    public async Task<KsefBankAccount> SaveBankAccountAsync(KsefBankAccount bankAccount)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var accounts = context.Set<KsefBankAccount>();

        if (bankAccount.IsDefault)
        {
            // For a new account the Id is 0, so every default account of that seller is cleared;
            // for an existing account its own row is left out of the query.
            await ClearDefaultAsync(context, bankAccount.SellerConfigurationId, bankAccount.Id);
        }

        if (bankAccount.Id == 0)
        {
            // Only CreatedAt is set here; accounts carry no update timestamp in this method.
            bankAccount.CreatedAt = DateTime.UtcNow;
            accounts.Add(bankAccount);
            await context.SaveChangesAsync();
            return bankAccount;
        }

        var existing = await accounts.FindAsync(bankAccount.Id)
            ?? throw new InvalidOperationException($"Rachunek bankowy o ID {bankAccount.Id} nie istnieje.");

        // Only these six fields are copied. The stored SellerConfigurationId and CreatedAt stay as
        // they were, so an update cannot move an account to another seller.
        existing.NrRB = bankAccount.NrRB;
        existing.SWIFT = bankAccount.SWIFT;
        existing.RachunekWlasnyBanku = bankAccount.RachunekWlasnyBanku;
        existing.NazwaBanku = bankAccount.NazwaBanku;
        existing.OpisRachunku = bankAccount.OpisRachunku;
        existing.IsDefault = bankAccount.IsDefault;

        await context.SaveChangesAsync();
        return existing;
    }

    /// <summary>
    /// Ustawia rachunek jako jedyny domyślny u swojego sprzedawcy
    /// </summary>
    public async Task SetDefaultBankAccountAsync(int bankAccountId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var account = await context.Set<KsefBankAccount>().FindAsync(bankAccountId)
            ?? throw new InvalidOperationException($"Rachunek bankowy o ID {bankAccountId} nie istnieje.");

        // Uses the stored account's SellerConfigurationId, so only defaults of that same seller
        // are cleared.
        await ClearDefaultAsync(context, account.SellerConfigurationId, bankAccountId);
        account.IsDefault = true;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Usuwa rachunek bankowy
    /// </summary>
    public async Task DeleteBankAccountAsync(int bankAccountId)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        var account = await context.Set<KsefBankAccount>().FindAsync(bankAccountId)
            ?? throw new InvalidOperationException($"Rachunek bankowy o ID {bankAccountId} nie istnieje.");

        // Deleting the default account leaves the seller with no default; no other account is
        // promoted.
        context.Set<KsefBankAccount>().Remove(account);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Loads every active seller except keepId into the given context and sets IsActive false on
    /// each one. Nothing is saved here, so callers must call SaveChangesAsync on the same context
    /// afterwards.
    /// </summary>
    private static async Task DeactivateOthersAsync(KsefDbContext context, int keepId)
    {
        var active = await context.Set<KsefSellerConfiguration>()
            .Where(c => c.IsActive && c.Id != keepId)
            .ToListAsync();
        foreach (var config in active)
        {
            config.IsActive = false;
        }
    }

    /// <summary>
    /// Scoped to one seller: defaults of other sellers are untouched. Like DeactivateOthersAsync,
    /// it only changes tracked entities, and the caller saves them.
    /// </summary>
    private static async Task ClearDefaultAsync(KsefDbContext context, int sellerConfigurationId, int keepId)
    {
        var defaults = await context.Set<KsefBankAccount>()
            .Where(a => a.SellerConfigurationId == sellerConfigurationId && a.IsDefault && a.Id != keepId)
            .ToListAsync();
        foreach (var account in defaults)
        {
            account.IsDefault = false;
        }
    }
}
