/*
 * Adds three nullable or defaulted metadata columns (DESCRIPTION, IS_BUILT_IN, VERSION) to the
 * KSEF_SCANNER_PLUGIN_CONFIG table in a Firebird database, and removes them again on rollback. Up
 * and Down are exact opposites: Up adds the three columns and Down drops the same three, so
 * applying and then reverting leaves the table shape as it was, though values stored in those
 * columns are lost. BuildTargetModel takes no part in changing the schema. It describes every
 * entity, column, index and relationship as they stand once Up has run, so EF Core's migration
 * tooling knows the model state this migration leads to.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(KsefDbContext))]
    [Migration("20251120182148_AddPluginMetadataFields")]
    public class AddPluginMetadataFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table simply get null here and no default is
            // needed; the 500-character limit matches the Description property in the target model
            // below.
            migrationBuilder.AddColumn<string>(
                name: "DESCRIPTION",
                table: "KSEF_SCANNER_PLUGIN_CONFIG",
                type: "VARCHAR(500)",
                maxLength: 500,
                nullable: true);

            // The column is NOT NULL, so the default of false gives a value to every row already
            // in the table when the column is added. Without it, adding a non-null column to a
            // populated table would have no value to put in those rows.
            migrationBuilder.AddColumn<bool>(
                name: "IS_BUILT_IN",
                table: "KSEF_SCANNER_PLUGIN_CONFIG",
                type: "BOOLEAN",
                nullable: false,
                defaultValue: false);

            // Nullable like DESCRIPTION, so existing rows get null; the 50-character limit matches
            // the Version property declared in the target model.
            migrationBuilder.AddColumn<string>(
                name: "VERSION",
                table: "KSEF_SCANNER_PLUGIN_CONFIG",
                type: "VARCHAR(50)",
                maxLength: 50,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up column by column. Whatever was written to DESCRIPTION, IS_BUILT_IN and
            // VERSION after Up ran is discarded, and re-running Up afterwards brings back empty or
            // default values rather than the old data.
            migrationBuilder.DropColumn(
                name: "DESCRIPTION",
                table: "KSEF_SCANNER_PLUGIN_CONFIG");

            migrationBuilder.DropColumn(
                name: "IS_BUILT_IN",
                table: "KSEF_SCANNER_PLUGIN_CONFIG");

            migrationBuilder.DropColumn(
                name: "VERSION",
                table: "KSEF_SCANNER_PLUGIN_CONFIG");
        }

        /// <summary>
        /// Describes the whole model after this migration, not just the three new columns. Every
        /// entity here must keep the column names, types and lengths the database has at this
        /// point, because EF Core reads this state when working out later schema differences.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide settings: keys marked with this strategy take values from Firebird
            // identity columns, and 31 is recorded as the longest identifier the model is built
            // for.
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

            // Each entity is keyed by its full CLR type name as a string, so this block needs no
            // reference to the entity classes themselves.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    // The identity annotation is repeated per key so the database, not EF Core,
                    // assigns the integer on insert; the value is read back after SaveChanges.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("AuthenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    // CURRENT_TIMESTAMP is a database default, so it fills CREATED_AT only when an
                    // insert leaves the column out. Because of the SQL default, EF Core treats a
                    // property still at its CLR default on insert as unset and lets the database
                    // supply the time.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // A default of false equals the CLR default for bool, so an insert with
                    // IsActive left false and one that lets the database apply its default store
                    // the same value.
                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("KsefToken")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("KSEF_TOKEN");

                    b.Property<string>("PrivateKey")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("PRIVATE_KEY");

                    b.Property<string>("PrivateKeyPassword")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("PRIVATE_KEY_PASSWORD");

                    // Required and capped at 100 characters. The index on this column further down
                    // is not unique, so two rows can carry the same profile name.
                    b.Property<string>("ProfileName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PROFILE_NAME");

                    b.Property<bool>("RememberCredentials")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("REMEMBER_CREDENTIALS");

                    // Database defaults apply only on insert, so this column gets the current time
                    // when a row is created but is not refreshed by later updates unless the code
                    // sets it.
                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    // Plain non-unique index. Any number of credential rows can be marked active
                    // at once as far as the schema is concerned.
                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");

                    b.HasIndex("ProfileName")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");

                    b.ToTable("KSEF_AUTH_CREDENTIALS");
                });

            // Bank accounts belong to a seller configuration through SellerConfigurationId; the
            // relationship itself is declared in a separate block near the end of this method.
            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<bool>("IsDefault")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_DEFAULT")
                        .HasDefaultValue(false);

                    b.Property<string>("NazwaBanku")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("NAZWA_BANKU");

                    b.Property<string>("NrRB")
                        .IsRequired()
                        .HasMaxLength(34)
                        .HasColumnType("VARCHAR(34)")
                        .HasColumnName("NR_RB");

                    b.Property<string>("OpisRachunku")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("OPIS_RACHUNKU");

                    // Nullable int, so a row may carry no value here, unlike the non-nullable int
                    // columns such as SELLER_CONFIGURATION_ID.
                    b.Property<int?>("RachunekWlasnyBanku")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RACHUNEK_WLASNY_BANKU");

                    b.Property<string>("SWIFT")
                        .HasMaxLength(11)
                        .HasColumnType("VARCHAR(11)")
                        .HasColumnName("SWIFT");

                    // Foreign key column for the required, cascading relationship to
                    // KsefSellerConfiguration defined later; it is non-nullable, so every bank
                    // account must point at a seller row.
                    b.Property<int>("SellerConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SELLER_CONFIGURATION_ID");

                    b.HasKey("Id");

                    b.HasIndex("SellerConfigurationId")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_SELLER_ID");

                    // Non-unique composite index. It speeds lookups by seller and default flag but
                    // does not by itself stop a seller from having several accounts with IsDefault
                    // true. With SellerConfigurationId as its first column it also serves lookups
                    // by seller alone.
                    b.HasIndex("SellerConfigurationId", "IsDefault")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_DEFAULT");

                    // The null second argument is the schema name, so the table is mapped with no
                    // schema; entities mapped with the one-argument ToTable form end up the same
                    // way.
                    b.ToTable("KSEF_BANK_ACCOUNT", (string)null);
                });

            // Holds environment and context settings with a single index on IsActive; like the
            // credentials table, nothing here limits how many rows are active.
            modelBuilder.Entity("ElraRix.Data.KsefConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("ContextType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONTEXT_TYPE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<int>("Environment")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ENVIRONMENT");

                    b.Property<string>("InternalId")
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("INTERNAL_ID");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("Nip")
                        .HasMaxLength(20)
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("NIP");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_CONFIGURATION_IS_ACTIVE");

                    b.ToTable("KSEF_CONFIGURATION");
                });

            // The key is a 64-bit BIGINT identity, unlike the INTEGER keys of the other entities,
            // so this table's ids run far past the int range.
            modelBuilder.Entity("ElraRix.Data.KsefInvoiceProcessingError", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("BIGINT")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime?>("AcknowledgedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACKNOWLEDGED_AT");

                    b.Property<string>("ErrorDetails")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_DETAILS");

                    // Required text stored as a BLOB SUB_TYPE TEXT, so the message has no length
                    // cap, while optional ERROR_DETAILS uses the same unbounded type.
                    b.Property<string>("ErrorMessage")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_MESSAGE");

                    b.Property<DateTime>("ErrorTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ERROR_TIME")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("FileName")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FILE_NAME");

                    b.Property<string>("FilePath")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("FILE_PATH");

                    // IS_ACKNOWLEDGED defaults to false and ACKNOWLEDGED_AT is nullable; the
                    // schema does not tie the two together, so keeping them consistent is up to
                    // the code that writes them.
                    b.Property<bool>("IsAcknowledged")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACKNOWLEDGED")
                        .HasDefaultValue(false);

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("NOTES");

                    b.Property<string>("Severity")
                        .HasMaxLength(20)
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("SEVERITY");

                    b.Property<string>("SourceType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("SOURCE_TYPE");

                    b.HasKey("Id");

                    b.HasIndex("ErrorTime")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_TIME");

                    b.HasIndex("IsAcknowledged")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_ACKNOWLEDGED");

                    b.HasIndex("SourceType")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_SOURCE");

                    b.ToTable("KSEF_INVOICE_PROCESSING_ERROR", (string)null);
                });

            // Session rows are looked up by SessionReference through a unique index, and by
            // creation time and active flag through the two plain indexes below.
            modelBuilder.Entity("ElraRix.Data.KsefInvoiceSession", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AccessToken")
                        .HasMaxLength(2048)
                        .HasColumnType("VARCHAR(2048)")
                        .HasColumnName("ACCESS_TOKEN");

                    b.Property<DateTime?>("ClosedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CLOSED_AT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("EncryptionKey")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ENCRYPTION_KEY");

                    b.Property<string>("EncryptionMethod")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("ENCRYPTION_METHOD");

                    // Default of 0 equals the CLR default for int, so a new session starts with
                    // INVOICES_COUNT 0 whether or not the value is sent on insert.
                    b.Property<int>("InvoicesCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("INVOICES_COUNT")
                        .HasDefaultValue(0);

                    // The database default is true while the CLR default for bool is false. Since
                    // EF Core treats a property at its CLR default as unset when a store default
                    // exists, a new session saved with IsActive left false gets true from the
                    // database.
                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(true);

                    b.Property<string>("Notes")
                        .HasMaxLength(1000)
                        .HasColumnType("VARCHAR(1000)")
                        .HasColumnName("NOTES");

                    b.Property<string>("SessionReference")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("SESSION_REFERENCE");

                    b.HasKey("Id");

                    b.HasIndex("CreatedAt")
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_CREATED");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_ACTIVE");

                    // Unique index: inserting a second session with the same SessionReference
                    // fails in the database, and the required flag rules out null references.
                    b.HasIndex("SessionReference")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_REF");

                    b.ToTable("KSEF_INVOICE_SESSION", (string)null);
                });

            // The one entity here with a Guid key instead of an integer identity, and the one
            // whose key is named IdKsefSale rather than Id.
            modelBuilder.Entity("ElraRix.Data.KsefSale", b =>
                {
                    // The Guid is stored as 16 raw bytes in a CHAR(16) OCTETS column. It carries
                    // no identity annotation, so on add the value comes from EF Core's client-side
                    // Guid generation rather than from the database.
                    b.Property<Guid>("IdKsefSale")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("CHAR(16) CHARACTER SET OCTETS")
                        .HasColumnName("ID_KSEF_SALE");

                    b.Property<DateTime?>("AcceptedTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACCEPTED_TIME");

                    b.Property<string>("BuyerName")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("BUYER_NAME");

                    b.Property<string>("BuyerVatId")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("BUYER_VAT_ID");

                    b.Property<DateTime>("CreateTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATE_TIME")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("ERROR_MESSAGE");

                    b.Property<string>("InvoiceNumber")
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("INVOICE_NUMBER");

                    b.Property<DateTime?>("KsefAcquisitionDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("KSEF_ACQUISITION_DATE");

                    b.Property<string>("KsefInvoiceHash")
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("KSEF_INVOICE_HASH");

                    b.Property<DateTime?>("KsefInvoicingDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("KSEF_INVOICING_DATE");

                    b.Property<string>("KsefInvoicingMode")
                        .HasMaxLength(20)
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("KSEF_INVOICING_MODE");

                    b.Property<string>("KsefNumber")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("KSEF_NUMBER");

                    b.Property<DateTime?>("KsefPermanentStorageDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("KSEF_PERMANENTSTORAGE_DATE");

                    b.Property<string>("KsefRefNumber")
                        .HasMaxLength(128)
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("KSEF_REF_NUMBER");

                    b.Property<string>("KsefSessionRefNumber")
                        .HasMaxLength(128)
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("KSEF_SESSION_REF_NUMBER");

                    // Nullable SMALLINT, so the CLR side is short? and a row may have no status;
                    // values outside the short range cannot be stored.
                    b.Property<short?>("KsefStatus")
                        .HasColumnType("SMALLINT")
                        .HasColumnName("KSEF_STATUS");

                    b.Property<string>("KsefUpo")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("KSEF_UPO");

                    b.Property<string>("KsefUpoUrl")
                        .HasMaxLength(2048)
                        .HasColumnType("VARCHAR(2048)")
                        .HasColumnName("KSEF_UPO_URL");

                    b.Property<string>("KsefXml")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("KSEF_XML");

                    // Default of 0 equals the CLR default for int, so a sale saved without setting
                    // ProcessingStatus ends up with 0 either way; the index below serves lookups
                    // by this status.
                    b.Property<int>("ProcessingStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("PROCESSING_STATUS")
                        .HasDefaultValue(0);

                    b.Property<DateTime?>("SentTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SENT_TIME");

                    b.HasKey("IdKsefSale");

                    b.HasIndex("CreateTime")
                        .HasDatabaseName("IX_KSEF_SALE_CREATE_TIME");

                    b.HasIndex("InvoiceNumber")
                        .HasDatabaseName("IX_KSEF_SALE_INVOICE_NUMBER");

                    b.HasIndex("ProcessingStatus")
                        .HasDatabaseName("IX_KSEF_SALE_PROCESSING_STATUS");

                    b.HasIndex("SentTime")
                        .HasDatabaseName("IX_KSEF_SALE_SENT_TIME");

                    b.ToTable("KSEF_SALE", (string)null);
                });

            // Target state of the table this migration changes: Description, IsBuiltIn and Version
            // appear here with the same names, types and lengths that Up adds.
            modelBuilder.Entity("ElraRix.Data.KsefScannerPluginConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AssemblyPath")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("ASSEMBLY_PATH");

                    b.Property<string>("ClassName")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("CLASS_NAME");

                    b.Property<string>("ConfigurationJson")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CONFIGURATION_JSON");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Matches the DESCRIPTION column Up adds: VARCHAR(500), optional.
                    b.Property<string>("Description")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DESCRIPTION");

                    // The model gives IsBuiltIn no default value, so EF Core always sends the
                    // property's value on insert; the default of false set in Up is used only for
                    // rows that existed when the column was added or for inserts made outside EF
                    // Core.
                    b.Property<bool>("IsBuiltIn")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_BUILT_IN");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ENABLED")
                        .HasDefaultValue(false);

                    b.Property<string>("PluginName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PLUGIN_NAME");

                    // Store default of 100 with a CLR default of 0. A plugin row saved with
                    // Priority left at 0 is treated as unset and gets 100 from the database, while
                    // any other value, such as 5 or 200, is written as given.
                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER")
                        .HasColumnName("PRIORITY")
                        .HasDefaultValue(100);

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Version")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("VERSION");

                    b.HasKey("Id");

                    // Unique index: two plugin configurations cannot share a PluginName, and the
                    // name is required, so every row has one.
                    b.HasIndex("PluginName")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_NAME");

                    // Column order puts IsEnabled first, so the index serves lookups on IsEnabled
                    // alone or on IsEnabled together with Priority, but not on Priority alone.
                    b.HasIndex("IsEnabled", "Priority")
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY");

                    b.ToTable("KSEF_SCANNER_PLUGIN_CONFIG", (string)null);
                });

            // Seller data read by KsefBankAccount through its foreign key; deleting a seller row
            // cascades to its bank accounts per the relationship below.
            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AdresKorespL1")
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_KORESP_L1");

                    b.Property<string>("AdresKorespL2")
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_KORESP_L2");

                    b.Property<string>("AdresL1")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_L1");

                    b.Property<string>("AdresL2")
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_L2");

                    b.Property<string>("BDO")
                        .HasMaxLength(9)
                        .HasColumnType("VARCHAR(9)")
                        .HasColumnName("BDO");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("EMAIL");

                    b.Property<string>("Email2")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("EMAIL2");

                    b.Property<string>("Email3")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("EMAIL3");

                    b.Property<string>("GLN")
                        .HasMaxLength(13)
                        .HasColumnType("VARCHAR(13)")
                        .HasColumnName("GLN");

                    b.Property<string>("GLNKoresp")
                        .HasMaxLength(13)
                        .HasColumnType("VARCHAR(13)")
                        .HasColumnName("GLN_KORESP");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("KRS")
                        .HasMaxLength(10)
                        .HasColumnType("VARCHAR(10)")
                        .HasColumnName("KRS");

                    // Required two-character column with a store default of PL. Since null is the
                    // CLR default for string, an insert that leaves KodKraju null lets the
                    // database fill in PL.
                    b.Property<string>("KodKraju")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnType("VARCHAR(2)")
                        .HasColumnName("KOD_KRAJU")
                        .HasDefaultValue("PL");

                    b.Property<string>("KodKrajuKoresp")
                        .HasMaxLength(2)
                        .HasColumnType("VARCHAR(2)")
                        .HasColumnName("KOD_KRAJU_KORESP");

                    b.Property<string>("Nazwa")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("NAZWA");

                    b.Property<string>("Nip")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("NIP");

                    b.Property<string>("NrEORI")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("NR_EORI");

                    b.Property<string>("PelnaNazwa")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("PELNA_NAZWA");

                    b.Property<string>("PrefiksPodatnika")
                        .HasMaxLength(2)
                        .HasColumnType("VARCHAR(2)")
                        .HasColumnName("PREFIKS_PODATNIKA");

                    b.Property<string>("REGON")
                        .HasMaxLength(14)
                        .HasColumnType("VARCHAR(14)")
                        .HasColumnName("REGON");

                    b.Property<int?>("StatusInfoPodatnika")
                        .HasColumnType("INTEGER")
                        .HasColumnName("STATUS_INFO_PODATNIKA");

                    b.Property<string>("StopkaFaktury1")
                        .HasMaxLength(4000)
                        .HasColumnType("VARCHAR(4000)")
                        .HasColumnName("STOPKA_FAKTURY_1");

                    b.Property<string>("StopkaFaktury2")
                        .HasMaxLength(4000)
                        .HasColumnType("VARCHAR(4000)")
                        .HasColumnName("STOPKA_FAKTURY_2");

                    b.Property<string>("StopkaFaktury3")
                        .HasMaxLength(4000)
                        .HasColumnType("VARCHAR(4000)")
                        .HasColumnName("STOPKA_FAKTURY_3");

                    b.Property<string>("Telefon")
                        .HasMaxLength(16)
                        .HasColumnType("VARCHAR(16)")
                        .HasColumnName("TELEFON");

                    b.Property<string>("Telefon2")
                        .HasMaxLength(16)
                        .HasColumnType("VARCHAR(16)")
                        .HasColumnName("TELEFON2");

                    b.Property<string>("Telefon3")
                        .HasMaxLength(16)
                        .HasColumnType("VARCHAR(16)")
                        .HasColumnName("TELEFON3");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_IS_ACTIVE");

                    b.HasIndex("Nip")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_NIP");

                    b.ToTable("KSEF_SELLER_CONFIGURATION", (string)null);
                });

            // Tokens belong to a credentials row through CredentialsId; the relationship with
            // cascade delete is declared in its own block near the end of this method.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Both token columns are required, unbounded BLOB SUB_TYPE TEXT, so no length
                    // cap applies, while each expiry time is a separate non-nullable TIMESTAMP.
                    b.Property<string>("AccessToken")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ACCESS_TOKEN");

                    b.Property<DateTime>("AccessTokenExpiresAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACCESS_TOKEN_EXPIRES_AT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<int>("CredentialsId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CREDENTIALS_ID");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(true);

                    b.Property<DateTime?>("LastRefreshedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("LAST_REFRESHED_AT");

                    b.Property<string>("RefreshToken")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("REFRESH_TOKEN");

                    b.Property<DateTime>("RefreshTokenExpiresAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("REFRESH_TOKEN_EXPIRES_AT");

                    b.Property<string>("SessionReferenceNumber")
                        .HasMaxLength(128)
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("SESSION_REFERENCE_NUMBER");

                    b.HasKey("Id");

                    b.HasIndex("CredentialsId")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_CREDENTIALS_ID");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_IS_ACTIVE");

                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    b.ToTable("KSEF_SESSION_TOKEN");
                });

            // Relationships are declared after all entities so both ends exist. Required plus
            // Cascade means every bank account needs a seller, and deleting a seller deletes its
            // bank accounts.
            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    b.HasOne("ElraRix.Data.KsefSellerConfiguration", "SellerConfiguration")
                        .WithMany("BankAccounts")
                        .HasForeignKey("SellerConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("SellerConfiguration");
                });

            // Same pattern for session tokens: each token must reference a credentials row, and
            // deleting that row deletes its tokens.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.HasOne("ElraRix.Data.KsefAuthenticationCredentials", "Credentials")
                        .WithMany("SessionTokens")
                        .HasForeignKey("CredentialsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credentials");
                });

            // These last two blocks declare the collection navigations on the principal side,
            // pairing SessionTokens and BankAccounts with the WithMany calls above.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Navigation("SessionTokens");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Navigation("BankAccounts");
                });
        }
    }
}
