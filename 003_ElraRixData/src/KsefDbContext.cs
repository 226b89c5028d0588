/*
 * Maps the application's tables to Entity Framework Core on Firebird. The DbSet properties give
 * one set per table. OnModelCreating, which EF Core runs when it builds the model, configures the
 * entities in three stages. It sets the identifier limit, then gives each entity its table and
 * column names, database defaults, relationships and named indexes, and last walks every property
 * of every entity to assign a Firebird column type. The last stage reads the max lengths set in
 * the second, so it must stay at the end of the method; a mapping added after it would get no
 * column type from it.
 */
using ElraRix.Data.Entities;
using Microsoft.EntityFrameworkCore;

namespace ElraRix.Data
{
    /// <summary>
    /// Kontekst bazy danych aplikacji (Firebird): faktury KSeF, konfiguracje, poświadczenia, tokeny sesji,
    /// kolejka i archiwum e-mail, pluginy skanera, licencja
    /// </summary>
    public class KsefDbContext : DbContext
    {
        /// <summary>
        /// Tworzy kontekst z opcjami z fabryki kontekstów (UseFirebird)
        /// </summary>
        public KsefDbContext(DbContextOptions<KsefDbContext> options) : base(options)
        {
        }

        /// <summary>Faktury sprzedaży i ich status w KSeF (tabela KSEF_SALE)</summary>
        public DbSet<KsefSale> KsefSales { get; set; } = null!;
        /// <summary>Konfiguracje aplikacji i połączenia z KSeF</summary>
        public DbSet<KsefConfiguration> KsefConfigurations { get; set; } = null!;
        /// <summary>Profile poświadczeń KSeF (token lub certyfikat)</summary>
        public DbSet<KsefAuthenticationCredentials> KsefAuthenticationCredentials { get; set; } = null!;
        /// <summary>Tokeny access i refresh sesji API KSeF</summary>
        public DbSet<KsefSessionToken> KsefSessionTokens { get; set; } = null!;
        /// <summary>Sesje interaktywne KSeF do wysyłki faktur</summary>
        public DbSet<KsefInvoiceSession> KsefInvoiceSessions { get; set; } = null!;
        /// <summary>Dziennik błędów przetwarzania faktur</summary>
        public DbSet<KsefInvoiceProcessingError> KsefInvoiceProcessingErrors { get; set; } = null!;
        /// <summary>Konfiguracje pluginów skanera faktur</summary>
        public DbSet<KsefScannerPluginConfiguration> ScannerPluginConfigurations { get; set; } = null!;
        /// <summary>Konfiguracje kont SMTP</summary>
        public DbSet<EmailConfiguration> EmailConfigurations { get; set; } = null!;
        /// <summary>Kolejka wiadomości e-mail do wysłania</summary>
        public DbSet<EmailQueue> EmailQueue { get; set; } = null!;
        /// <summary>Archiwum wiadomości e-mail, które opuściły kolejkę</summary>
        public DbSet<EmailArchive> EmailArchive { get; set; } = null!;
        /// <summary>Konfiguracje usług działających w tle</summary>
        public DbSet<BackgroundServiceConfiguration> BackgroundServiceConfigurations { get; set; } = null!;
        /// <summary>Dane sprzedawcy wystawiającego faktury</summary>
        public DbSet<KsefSellerConfiguration> KsefSellerConfigurations { get; set; } = null!;
        /// <summary>Rachunki bankowe sprzedawcy</summary>
        public DbSet<KsefBankAccount> KsefBankAccounts { get; set; } = null!;
        /// <summary>Konfiguracje wizualizacji faktur (HTML z kodem QR)</summary>
        public DbSet<KsefVisualizationConfiguration> KsefVisualizationConfigurations { get; set; } = null!;
        /// <summary>Certyfikaty KSeF do trybu offline</summary>
        public DbSet<KsefOfflineCertificateConfiguration> KsefOfflineCertificateConfigurations { get; set; } = null!;
        /// <summary>Zapisana licencja aplikacji</summary>
        public DbSet<LicenseStorage> LicenseStorage { get; set; } = null!;

        /// <summary>
        /// Mapowanie zgodne z migracjami (KsefDbContextModelSnapshot): nazwy tabel i kolumn, typy Firebird,
        /// domyślne wartości i nazwane indeksy
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Firebird limits identifiers to 31 characters; EF Core shortens the names it builds itself.
            modelBuilder.HasAnnotation("Relational:MaxIdentifierLength", 31);

            // KsefSale names every column explicitly. A property added here without HasColumnName
            // gets the property name itself as its column name under EF Core conventions, not the
            // upper-case form used by the rest of this table.
            modelBuilder.Entity<KsefSale>(b =>
            {
                b.ToTable("KSEF_SALE");
                // The key has to be declared because IdKsefSale matches neither the Id nor the
                // KsefSaleId naming convention that EF Core uses to find a key on its own.
                b.HasKey(e => e.IdKsefSale);
                // The database fills in the key on insert and EF Core reads it back into the
                // entity after SaveChanges, so new rows should leave it at its default.
                b.Property(e => e.IdKsefSale).HasColumnName("ID_KSEF_SALE").ValueGeneratedOnAdd();
                b.Property(e => e.AcceptedTime).HasColumnName("ACCEPTED_TIME");
                b.Property(e => e.BuyerName).HasColumnName("BUYER_NAME");
                b.Property(e => e.BuyerVatId).HasColumnName("BUYER_VAT_ID");
                // CURRENT_TIMESTAMP is evaluated by the database server at insert time, so
                // CreateTime follows the server clock, not the clock of the machine running the
                // application.
                b.Property(e => e.CreateTime).HasColumnName("CREATE_TIME").HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.ErrorMessage).HasColumnName("ERROR_MESSAGE");
                b.Property(e => e.InvoiceIssueDate).HasColumnName("INVOICE_ISSUE_DATE");
                b.Property(e => e.InvoiceNumber).HasColumnName("INVOICE_NUMBER");
                b.Property(e => e.KsefAcquisitionDate).HasColumnName("KSEF_ACQUISITION_DATE");
                b.Property(e => e.KsefInvoiceHash).HasColumnName("KSEF_INVOICE_HASH");
                b.Property(e => e.KsefInvoicingDate).HasColumnName("KSEF_INVOICING_DATE");
                b.Property(e => e.KsefInvoicingMode).HasColumnName("KSEF_INVOICING_MODE");
                b.Property(e => e.KsefNumber).HasColumnName("KSEF_NUMBER");
                b.Property(e => e.KsefPermanentStorageDate).HasColumnName("KSEF_PERMANENTSTORAGE_DATE");
                b.Property(e => e.KsefRefNumber).HasColumnName("KSEF_REF_NUMBER");
                b.Property(e => e.KsefSessionRefNumber).HasColumnName("KSEF_SESSION_REF_NUMBER");
                b.Property(e => e.KsefStatus).HasColumnName("KSEF_STATUS");
                b.Property(e => e.KsefUpo).HasColumnName("KSEF_UPO");
                b.Property(e => e.KsefUpoUrl).HasColumnName("KSEF_UPO_URL");
                b.Property(e => e.KsefXml).HasColumnName("KSEF_XML");
                // EF Core leaves a property with a database default out of the INSERT while it
                // still holds its CLR default, and the database value is stored instead. This
                // holds for every HasDefaultValue and HasDefaultValueSql in this method; a value
                // that differs from the CLR default is always written as given.
                b.Property(e => e.ProcessingStatus).HasColumnName("PROCESSING_STATUS").HasDefaultValue(InvoiceProcessingStatus.New);
                b.Property(e => e.SentTime).HasColumnName("SENT_TIME");
                // None of these four indexes is unique, so the database accepts two sales with the
                // same InvoiceNumber.
                b.HasIndex(e => e.CreateTime).HasDatabaseName("IX_KSEF_SALE_CREATE_TIME");
                b.HasIndex(e => e.InvoiceNumber).HasDatabaseName("IX_KSEF_SALE_INVOICE_NUMBER");
                b.HasIndex(e => e.ProcessingStatus).HasDatabaseName("IX_KSEF_SALE_PROCESSING_STATUS");
                b.HasIndex(e => e.SentTime).HasDatabaseName("IX_KSEF_SALE_SENT_TIME");
            });

            // This entity, and the others below without ToTable or HasColumnName, take their table
            // and column names from their own attributes or from EF Core conventions, not from
            // this method.
            modelBuilder.Entity<KsefConfiguration>(b =>
            {
                b.Property(e => e.CreatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                // A database default applies only on insert, and an update writes UpdatedAt as the
                // entity holds it. Code that changes a row therefore sets it itself, as
                // KsefVisualizationService does.
                b.Property(e => e.UpdatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.IsActive).HasDefaultValue(false);
                // The index on IsActive is not unique, so nothing in the mapping stops several
                // rows being active at once; keeping one active is left to the code that writes
                // these rows.
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_KSEF_CONFIGURATION_IS_ACTIVE");
            });

            modelBuilder.Entity<KsefAuthenticationCredentials>(b =>
            {
                b.Property(e => e.CreatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.UpdatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.IsActive).HasDefaultValue(false);
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");
                // ProfileName is indexed but not unique, so two profiles can share a name.
                b.HasIndex(e => e.ProfileName).HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");
            });

            modelBuilder.Entity<KsefSessionToken>(b =>
            {
                b.ToTable("KSEF_SESSION_TOKEN");
                // Id is found as the key by convention, so no HasKey is needed here; this line
                // only renames the column.
                b.Property(e => e.Id).HasColumnName("ID");
                b.Property(e => e.AccessToken).HasColumnName("ACCESS_TOKEN");
                b.Property(e => e.AccessTokenExpiresAt).HasColumnName("ACCESS_TOKEN_EXPIRES_AT");
                b.Property(e => e.CreatedAt).HasColumnName("CREATED_AT").HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.CredentialsId).HasColumnName("CREDENTIALS_ID");
                // Unlike most flags here the default is true. Because false is the CLR default, a
                // new token added with IsActive false is left out of the INSERT and stored as
                // active; the same applies to KsefInvoiceSession.IsActive below.
                b.Property(e => e.IsActive).HasColumnName("IS_ACTIVE").HasDefaultValue(true);
                b.Property(e => e.LastRefreshedAt).HasColumnName("LAST_REFRESHED_AT");
                b.Property(e => e.RefreshToken).HasColumnName("REFRESH_TOKEN");
                b.Property(e => e.RefreshTokenExpiresAt).HasColumnName("REFRESH_TOKEN_EXPIRES_AT");
                // The limit of 128 becomes VARCHAR(128) in the final loop, while AccessToken and
                // RefreshToken, having no limit, become BLOB SUB_TYPE TEXT.
                b.Property(e => e.SessionReferenceNumber).HasColumnName("SESSION_REFERENCE_NUMBER").HasMaxLength(128);
                // Deleting a credentials profile deletes its session tokens, both in the database
                // and among tokens the context is tracking.
                b.HasOne(e => e.Credentials).WithMany(c => c.SessionTokens).HasForeignKey(e => e.CredentialsId).OnDelete(DeleteBehavior.Cascade);
                b.HasIndex(e => e.CredentialsId).HasDatabaseName("IX_KSEF_SESSION_TOKEN_CREDENTIALS_ID");
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_KSEF_SESSION_TOKEN_IS_ACTIVE");
                b.HasIndex(e => e.RefreshTokenExpiresAt).HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");
            });

            modelBuilder.Entity<KsefInvoiceSession>(b =>
            {
                b.ToTable("KSEF_INVOICE_SESSION");
                b.Property(e => e.Id).HasColumnName("ID");
                // EF Core does not check HasMaxLength before saving, so a value longer than 2048
                // characters reaches the database and the write fails there.
                b.Property(e => e.AccessToken).HasColumnName("ACCESS_TOKEN").HasMaxLength(2048);
                b.Property(e => e.ClosedAt).HasColumnName("CLOSED_AT");
                b.Property(e => e.CreatedAt).HasColumnName("CREATED_AT").HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.EncryptionKey).HasColumnName("ENCRYPTION_KEY").HasMaxLength(512);
                b.Property(e => e.EncryptionMethod).HasColumnName("ENCRYPTION_METHOD").HasMaxLength(50);
                b.Property(e => e.InvoicesCount).HasColumnName("INVOICES_COUNT").HasDefaultValue(0);
                b.Property(e => e.IsActive).HasColumnName("IS_ACTIVE").HasDefaultValue(true);
                b.Property(e => e.Notes).HasColumnName("NOTES").HasMaxLength(1000);
                b.Property(e => e.SessionReference).HasColumnName("SESSION_REFERENCE").HasMaxLength(128);
                b.HasIndex(e => e.CreatedAt).HasDatabaseName("IX_KSEF_INVOICE_SESSION_CREATED");
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_KSEF_INVOICE_SESSION_ACTIVE");
                // SessionReference is unique: inserting a second session with the same reference
                // makes SaveChanges throw a DbUpdateException.
                b.HasIndex(e => e.SessionReference).IsUnique().HasDatabaseName("IX_KSEF_INVOICE_SESSION_REF");
            });

            modelBuilder.Entity<KsefInvoiceProcessingError>(b =>
            {
                b.ToTable("KSEF_INVOICE_PROCESSING_ERROR");
                b.Property(e => e.Id).HasColumnName("ID");
                b.Property(e => e.AcknowledgedAt).HasColumnName("ACKNOWLEDGED_AT");
                b.Property(e => e.ErrorDetails).HasColumnName("ERROR_DETAILS");
                b.Property(e => e.ErrorMessage).HasColumnName("ERROR_MESSAGE");
                b.Property(e => e.ErrorTime).HasColumnName("ERROR_TIME").HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.FileName).HasColumnName("FILE_NAME").HasMaxLength(500);
                b.Property(e => e.FilePath).HasColumnName("FILE_PATH").HasMaxLength(2000);
                b.Property(e => e.IsAcknowledged).HasColumnName("IS_ACKNOWLEDGED").HasDefaultValue(false);
                b.Property(e => e.Notes).HasColumnName("NOTES").HasMaxLength(2000);
                // Severity and SourceType become VARCHAR(20) and VARCHAR(50), while ErrorMessage
                // and ErrorDetails, having no limit, become BLOB SUB_TYPE TEXT.
                b.Property(e => e.Severity).HasColumnName("SEVERITY").HasMaxLength(20);
                b.Property(e => e.SourceType).HasColumnName("SOURCE_TYPE").HasMaxLength(50);
                b.HasIndex(e => e.ErrorTime).HasDatabaseName("IX_KSEF_PROC_ERROR_TIME");
                b.HasIndex(e => e.IsAcknowledged).HasDatabaseName("IX_KSEF_PROC_ERROR_ACKNOWLEDGED");
                b.HasIndex(e => e.SourceType).HasDatabaseName("IX_KSEF_PROC_ERROR_SOURCE");
            });

            modelBuilder.Entity<KsefScannerPluginConfiguration>(b =>
            {
                b.Property(e => e.CreatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.UpdatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.IsEnabled).HasDefaultValue(false);
                // Example: a plugin configuration added with Priority 0 is stored with Priority
                // 100, because 0 is the CLR default of an int and the database default applies
                // instead.
                b.Property(e => e.Priority).HasDefaultValue(100);
                // PluginName is unique, so a second configuration for the same plugin name fails
                // at SaveChanges.
                b.HasIndex(e => e.PluginName).IsUnique().HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_NAME");
                b.HasIndex(e => new { e.IsEnabled, e.Priority }).HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY");
            });

            modelBuilder.Entity<EmailConfiguration>(b =>
            {
                b.Property(e => e.CreatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.UpdatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.IsActive).HasDefaultValue(false);
                // TimeoutSeconds becomes 30 only when a new row leaves it at 0.
                b.Property(e => e.TimeoutSeconds).HasDefaultValue(30);
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_EMAIL_CONFIG_IS_ACTIVE");
                b.HasIndex(e => e.Name).HasDatabaseName("IX_EMAIL_CONFIG_NAME");
            });

            modelBuilder.Entity<EmailQueue>(b =>
            {
                b.Property(e => e.CreatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                // A new queue entry with MaxRetries 0 is likewise stored with 10. The RetryCount
                // default equals the CLR default, so new entries start at 0 either way.
                b.Property(e => e.MaxRetries).HasDefaultValue(10);
                b.Property(e => e.RetryCount).HasDefaultValue(0);
                // Deleting an email configuration keeps its queued messages and sets their
                // ConfigurationId to null instead of deleting them; the archive below is mapped
                // the same way.
                b.HasOne(e => e.Configuration).WithMany(c => c.EmailQueue).HasForeignKey(e => e.ConfigurationId).OnDelete(DeleteBehavior.SetNull);
                b.HasIndex(e => e.ConfigurationId).HasDatabaseName("IX_EMAIL_QUEUE_CONFIG_ID");
                b.HasIndex(e => e.CreatedAt).HasDatabaseName("IX_EMAIL_QUEUE_CREATED_AT");
                b.HasIndex(e => e.Status).HasDatabaseName("IX_EMAIL_QUEUE_STATUS");
                b.HasIndex(e => new { e.Status, e.Priority, e.NextRetryAt }).HasDatabaseName("IX_EMAIL_QUEUE_SEND_ORDER");
            });

            modelBuilder.Entity<EmailArchive>(b =>
            {
                b.Property(e => e.ArchivedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.RetryCount).HasDefaultValue(0);
                b.HasOne(e => e.Configuration).WithMany(c => c.EmailArchive).HasForeignKey(e => e.ConfigurationId).OnDelete(DeleteBehavior.SetNull);
                b.HasIndex(e => e.ArchivedAt).HasDatabaseName("IX_EMAIL_ARCHIVE_ARCHIVED_AT");
                b.HasIndex(e => e.ConfigurationId).HasDatabaseName("IX_EMAIL_ARCHIVE_CONFIG_ID");
                b.HasIndex(e => e.FinalStatus).HasDatabaseName("IX_EMAIL_ARCHIVE_STATUS");
            });

            // All intervals are in seconds, and each default applies only when a new row leaves
            // the value at 0; for example, a row added with ScannerIntervalSeconds 0 is stored
            // with 300.
            modelBuilder.Entity<BackgroundServiceConfiguration>(b =>
            {
                b.Property(e => e.ScannerIntervalSeconds).HasDefaultValue(300);
                b.Property(e => e.SenderSendIntervalSeconds).HasDefaultValue(120);
                b.Property(e => e.SenderCheckIntervalSeconds).HasDefaultValue(60);
                b.Property(e => e.SenderUpoIntervalSeconds).HasDefaultValue(300);
                b.Property(e => e.EmailSendIntervalSeconds).HasDefaultValue(60);
                b.Property(e => e.ModifiedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
            });

            // The seller's Polish property names map one to one onto upper-case column names, and
            // this entity is the parent of KsefBankAccount below.
            modelBuilder.Entity<KsefSellerConfiguration>(b =>
            {
                b.ToTable("KSEF_SELLER_CONFIGURATION");
                b.Property(e => e.Id).HasColumnName("ID");
                b.Property(e => e.AdresKorespL1).HasColumnName("ADRES_KORESP_L1");
                b.Property(e => e.AdresKorespL2).HasColumnName("ADRES_KORESP_L2");
                b.Property(e => e.AdresL1).HasColumnName("ADRES_L1");
                b.Property(e => e.AdresL2).HasColumnName("ADRES_L2");
                b.Property(e => e.BDO).HasColumnName("BDO");
                b.Property(e => e.CreatedAt).HasColumnName("CREATED_AT").HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.Email).HasColumnName("EMAIL");
                b.Property(e => e.Email2).HasColumnName("EMAIL2");
                b.Property(e => e.Email3).HasColumnName("EMAIL3");
                b.Property(e => e.GLN).HasColumnName("GLN");
                b.Property(e => e.GLNKoresp).HasColumnName("GLN_KORESP");
                b.Property(e => e.IsActive).HasColumnName("IS_ACTIVE").HasDefaultValue(false);
                b.Property(e => e.KRS).HasColumnName("KRS");
                // A seller added with a null KodKraju is stored with PL, since null is the CLR
                // default of a string; KodKrajuKoresp has no default.
                b.Property(e => e.KodKraju).HasColumnName("KOD_KRAJU").HasDefaultValue("PL");
                b.Property(e => e.KodKrajuKoresp).HasColumnName("KOD_KRAJU_KORESP");
                b.Property(e => e.Nazwa).HasColumnName("NAZWA");
                b.Property(e => e.Nip).HasColumnName("NIP");
                b.Property(e => e.NrEORI).HasColumnName("NR_EORI");
                b.Property(e => e.PelnaNazwa).HasColumnName("PELNA_NAZWA");
                b.Property(e => e.PrefiksPodatnika).HasColumnName("PREFIKS_PODATNIKA");
                b.Property(e => e.REGON).HasColumnName("REGON");
                b.Property(e => e.StatusInfoPodatnika).HasColumnName("STATUS_INFO_PODATNIKA");
                b.Property(e => e.StopkaFaktury1).HasColumnName("STOPKA_FAKTURY_1");
                b.Property(e => e.StopkaFaktury2).HasColumnName("STOPKA_FAKTURY_2");
                b.Property(e => e.StopkaFaktury3).HasColumnName("STOPKA_FAKTURY_3");
                b.Property(e => e.Telefon).HasColumnName("TELEFON");
                b.Property(e => e.Telefon2).HasColumnName("TELEFON2");
                b.Property(e => e.Telefon3).HasColumnName("TELEFON3");
                b.Property(e => e.UpdatedAt).HasColumnName("UPDATED_AT").HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_KSEF_SELLER_CONFIG_IS_ACTIVE");
                // Nip is indexed but not unique, so several seller rows may hold the same NIP.
                b.HasIndex(e => e.Nip).HasDatabaseName("IX_KSEF_SELLER_CONFIG_NIP");
            });

            modelBuilder.Entity<KsefBankAccount>(b =>
            {
                b.ToTable("KSEF_BANK_ACCOUNT");
                b.Property(e => e.Id).HasColumnName("ID");
                b.Property(e => e.CreatedAt).HasColumnName("CREATED_AT").HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.IsDefault).HasColumnName("IS_DEFAULT").HasDefaultValue(false);
                b.Property(e => e.NazwaBanku).HasColumnName("NAZWA_BANKU").HasMaxLength(256);
                // NrRB, SWIFT and the two 256 limits become VARCHAR columns of those lengths in
                // the final loop.
                b.Property(e => e.NrRB).HasColumnName("NR_RB").HasMaxLength(34);
                b.Property(e => e.OpisRachunku).HasColumnName("OPIS_RACHUNKU").HasMaxLength(256);
                b.Property(e => e.RachunekWlasnyBanku).HasColumnName("RACHUNEK_WLASNY_BANKU");
                b.Property(e => e.SWIFT).HasColumnName("SWIFT").HasMaxLength(11);
                b.Property(e => e.SellerConfigurationId).HasColumnName("SELLER_CONFIGURATION_ID");
                // Deleting a seller configuration deletes all of its bank accounts.
                b.HasOne(e => e.SellerConfiguration).WithMany(s => s.BankAccounts).HasForeignKey(e => e.SellerConfigurationId).OnDelete(DeleteBehavior.Cascade);
                b.HasIndex(e => e.SellerConfigurationId).HasDatabaseName("IX_KSEF_BANK_ACCOUNT_SELLER_ID");
                // This index is not unique, so the database does not stop one seller having more
                // than one account with IsDefault set.
                b.HasIndex(e => new { e.SellerConfigurationId, e.IsDefault }).HasDatabaseName("IX_KSEF_BANK_ACCOUNT_DEFAULT");
            });

            modelBuilder.Entity<KsefVisualizationConfiguration>(b =>
            {
                b.Property(e => e.AutoGenerate).HasDefaultValue(false);
                b.Property(e => e.CreatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.UpdatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                // KsefVisualizationService fills in the placeholders when it writes a file. With
                // this default the file is named after the KSeF number and saved as HTML.
                b.Property(e => e.FileNameTemplate).HasDefaultValue("{ksef_number}.html");
                // As with IsActive on the session tables, a new row left at false is stored as
                // true here.
                b.Property(e => e.IncludeQrCode).HasDefaultValue(true);
                b.Property(e => e.IsActive).HasDefaultValue(false);
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_KSEF_VISUALIZATION_CONFIG_IS_ACTIVE");
            });

            modelBuilder.Entity<KsefOfflineCertificateConfiguration>(b =>
            {
                b.Property(e => e.CreatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.UpdatedAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                b.Property(e => e.IsActive).HasDefaultValue(false);
                b.HasIndex(e => e.CertificateThumbprint).HasDatabaseName("IX_KSEF_OFFLINE_CERT_THUMBPRINT");
                b.HasIndex(e => e.IsActive).HasDatabaseName("IX_KSEF_OFFLINE_CERT_IS_ACTIVE");
                // Neither the thumbprint index nor the ValidTo index is unique, so the same
                // certificate may be stored more than once.
                b.HasIndex(e => e.ValidTo).HasDatabaseName("IX_KSEF_OFFLINE_CERT_VALID_TO");
            });

            modelBuilder.Entity<LicenseStorage>(b =>
            {
                b.Property(e => e.StoredAt).HasDefaultValueSql("CURRENT_TIMESTAMP");
                // LicenseId is unique, so storing the same license twice fails at SaveChanges.
                b.HasIndex(e => e.LicenseId).IsUnique().HasDatabaseName("IX_LICENSE_STORAGE_LICENSE_ID");
            });

            // Firebird store types, as the migrations declare them: text with a length is VARCHAR(n),
            // text without one BLOB SUB_TYPE TEXT, a Guid 16 raw bytes, enums their integer.
            foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(t => t.GetProperties()))
            {
                // Nullable value types are unwrapped first, so DateTime? gets TIMESTAMP and bool?
                // gets BOOLEAN, just like their non-nullable forms.
                var type = Nullable.GetUnderlyingType(property.ClrType) ?? property.ClrType;
                // An enum is typed by its underlying type: an int-backed enum becomes INTEGER,
                // while one backed by byte falls through to null.
                if (type.IsEnum)
                    type = Enum.GetUnderlyingType(type);
                // SetColumnType replaces whatever column type was configured before for every
                // property. Returning null for types not listed, such as decimal, DateTimeOffset
                // or byte[], clears it, so the provider picks its own default. Example:
                // KsefInvoiceSession.Notes, with limit 1000, becomes VARCHAR(1000);
                // KsefSale.KsefXml, with no limit, becomes BLOB SUB_TYPE TEXT.
                property.SetColumnType(type switch
                {
                    _ when type == typeof(string) => property.GetMaxLength() is int length ? $"VARCHAR({length})" : "BLOB SUB_TYPE TEXT",
                    _ when type == typeof(int) => "INTEGER",
                    _ when type == typeof(long) => "BIGINT",
                    _ when type == typeof(short) => "SMALLINT",
                    _ when type == typeof(bool) => "BOOLEAN",
                    _ when type == typeof(DateTime) => "TIMESTAMP",
                    _ when type == typeof(Guid) => "CHAR(16) CHARACTER SET OCTETS",
                    _ => null
                });
            }
        }
    }
}
