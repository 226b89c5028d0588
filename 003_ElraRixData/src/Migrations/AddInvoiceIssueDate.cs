/*
 * Adds a nullable INVOICE_ISSUE_DATE timestamp column to the KSEF_SALE table of a Firebird
 * database and removes it again on rollback, as one EF Core migration. Up and Down are exact
 * inverses over that single column, and Up touches nothing else in the schema. BuildTargetModel
 * then describes the full model that KsefDbContext maps once Up has run: entities, columns,
 * defaults, indexes and foreign keys, including the new InvoiceIssueDate property on KsefSale. EF
 * Core reaches that description through the migration's TargetModel property, so it has to agree
 * with the columns Up and the earlier migrations actually produce.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <summary>
    /// Binds the migration to KsefDbContext, so the migration tooling only picks it up for that
    /// context. It also gives the ID that EF Core records in the migrations history table once Up
    /// succeeds. Migrations are applied in ascending ID order, so the numeric prefix of the ID
    /// decides where this one runs relative to the others.
    /// </summary>
    [DbContext(typeof(KsefDbContext))]
    [Migration("20260123215539_AddInvoiceIssueDate")]
    public class AddInvoiceIssueDate : Migration
    {
        /// <summary>
        /// Runs when the database is migrated forward past this ID. It consists of a single schema
        /// operation, so there is no intermediate state for callers to worry about.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so every existing KSEF_SALE row simply gets NULL and the
            // ALTER needs neither a default value nor a backfill. Declaring it NOT NULL would
            // require a value for those existing rows. TIMESTAMP carries both date and time, which
            // matches the DateTime? property that the target model below declares for KsefSale.
            migrationBuilder.AddColumn<DateTime>(
                name: "INVOICE_ISSUE_DATE",
                table: "KSEF_SALE",
                type: "TIMESTAMP",
                nullable: true);
        }

        /// <summary>
        /// Runs when the database is migrated back to a migration earlier than this one. After it
        /// succeeds, EF Core removes this ID from the history table, so a later forward migration
        /// runs Up again.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every issue date stored in it. Running Up again
            // recreates the column with NULL in every row, so values written between Up and Down
            // cannot be recovered this way.
            migrationBuilder.DropColumn(
                name: "INVOICE_ISSUE_DATE",
                table: "KSEF_SALE");
        }

        /// <summary>
        /// Describes the model as it stands after Up, and EF Core obtains it through this
        /// migration's TargetModel. Entities and their relationships are named by full type-name
        /// strings rather than by CLR type. As a result, the description holds no compile-time
        /// reference to the entity classes and keeps describing this schema state even if those
        /// classes change later.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Sets model-wide annotations. IdentityColumn makes integer keys that are marked
            // ValueGeneratedOnAdd into Firebird identity columns. ProductVersion records the EF
            // Core version the model was built with. MaxIdentifierLength 31 is the limit EF Core
            // applies when it shortens names it generates on its own, such as constraint names.
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

            // Maps five integer interval settings whose column names end in SECONDS, each with its
            // own database default. This is the only entity in the model whose key lacks both
            // ValueGeneratedOnAdd and an identity annotation.
            modelBuilder.Entity("ElraRix.Data.BackgroundServiceConfiguration", b =>
                {
                    // The key has no value generation and no identity annotation, so the database
                    // never produces this ID. Every insert must therefore carry an explicit value,
                    // and two inserts with the same value collide on the primary key.
                    b.Property<int>("Id")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // A database default applies only when an INSERT leaves the column out. Here
                    // that gives 60, which is one minute if the value is read as seconds. Rows
                    // that already exist keep whatever value they hold.
                    b.Property<int>("EmailSendIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("EMAIL_SEND_INTERVAL_SECONDS")
                        .HasDefaultValue(60);

                    // CURRENT_TIMESTAMP is evaluated by the database when the row is inserted.
                    // Because it is only a default, an UPDATE leaves MODIFIED_AT unchanged unless
                    // the statement sets the column itself.
                    b.Property<DateTime>("ModifiedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("MODIFIED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // The default of 300 is five minutes in seconds, which is five times the
                    // 60-second defaults of EMAIL_SEND_INTERVAL_SECONDS and
                    // SENDER_CHECK_INTERVAL_SECONDS.
                    b.Property<int>("ScannerIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SCANNER_INTERVAL_SECONDS")
                        .HasDefaultValue(300);

                    b.Property<int>("SenderCheckIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SENDER_CHECK_INTERVAL_SECONDS")
                        .HasDefaultValue(60);

                    // The defaults in this table are 60, 300, 60, 120 and 300. The schema neither
                    // relates these intervals to one another nor bounds them, so the INTEGER
                    // columns accept zero or negative values.
                    b.Property<int>("SenderSendIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SENDER_SEND_INTERVAL_SECONDS")
                        .HasDefaultValue(120);

                    b.Property<int>("SenderUpoIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SENDER_UPO_INTERVAL_SECONDS")
                        .HasDefaultValue(300);

                    b.HasKey("Id");

                    // Passing a null schema leaves the table in the database's default schema.
                    // Entities mapped below with the one-argument ToTable end up the same way,
                    // because the model sets no default schema.
                    b.ToTable("BACKGROUND_SERVICE_CONFIG", (string)null);
                });

            // Holds the same address, subject, body and attachment columns as EMAIL_QUEUE,
            // together with RETRY_COUNT and SENT_AT. It adds ARCHIVED_AT, FINAL_STATUS and
            // ERROR_MESSAGE. It has none of the queue's STATUS, PRIORITY, MAX_RETRIES,
            // NEXT_RETRY_AT, SCHEDULED_AT, LAST_ATTEMPT_AT or LAST_ERROR columns. Its optional
            // link to EMAIL_CONFIGURATION is declared near the end of this method.
            modelBuilder.Entity("ElraRix.Data.EmailArchive", b =>
                {
                    // The integer identity key makes the database assign the ID on insert. EF Core
                    // then reads the generated value back into the entity as part of saving.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Filled by the database clock at insert time when the insert omits the
                    // column. It is indexed below as IX_EMAIL_ARCHIVE_ARCHIVED_AT.
                    b.Property<DateTime>("ArchivedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ARCHIVED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // BLOB SUB_TYPE TEXT has no declared length, so text stored here is not capped
                    // the way the VARCHAR columns are. It is nullable because IsRequired is
                    // absent.
                    b.Property<string>("AttachmentsJson")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ATTACHMENTS_JSON");

                    // VARCHAR(2000) matches HasMaxLength(2000). Firebird rejects a longer value
                    // with a string truncation error instead of cutting it short, so the limit
                    // holds on the database side too.
                    b.Property<string>("BccEmail")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("BCC_EMAIL");

                    b.Property<string>("BodyHtml")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("BODY_HTML");

                    b.Property<string>("BodyText")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("BODY_TEXT");

                    b.Property<string>("CcEmail")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("CC_EMAIL");

                    // The foreign key is nullable, and the relationship below uses SetNull. An
                    // archived email therefore outlives the configuration it refers to, and its
                    // CONFIGURATION_ID simply becomes NULL.
                    b.Property<int?>("ConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONFIGURATION_ID");

                    // Unlike ARCHIVED_AT, CREATED_AT has no database default. Because the property
                    // is a non-nullable DateTime, the insert carries whatever value the entity
                    // holds.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("ERROR_MESSAGE");

                    // A plain INTEGER with no default and no check constraint, so any integer
                    // value is stored as given. It is indexed below as IX_EMAIL_ARCHIVE_STATUS.
                    b.Property<int>("FinalStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("FINAL_STATUS");

                    // IsRequired makes this column NOT NULL. Every string property in this model
                    // that lacks IsRequired maps to a nullable column.
                    b.Property<string>("FromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_EMAIL");

                    b.Property<string>("FromName")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_NAME");

                    // RETRY_COUNT starts at 0 only when an insert leaves the column out. Otherwise
                    // it holds whatever value the entity carries.
                    b.Property<int>("RetryCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RETRY_COUNT")
                        .HasDefaultValue(0);

                    b.Property<DateTime?>("SentAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SENT_AT");

                    b.Property<string>("Subject")
                        .IsRequired()
                        .HasMaxLength(1000)
                        .HasColumnType("VARCHAR(1000)")
                        .HasColumnName("SUBJECT");

                    b.Property<string>("ToEmail")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("TO_EMAIL");

                    b.HasKey("Id");

                    // All three indexes on this table are single-column and non-unique, so
                    // duplicate archive times, configuration IDs or statuses are all allowed.
                    b.HasIndex("ArchivedAt")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_ARCHIVED_AT");

                    b.HasIndex("ConfigurationId")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_CONFIG_ID");

                    b.HasIndex("FinalStatus")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_STATUS");

                    b.ToTable("EMAIL_ARCHIVE", (string)null);
                });

            // Each row holds SMTP host, port, credential, sender and timeout settings. The table
            // is the principal end of the optional relationships from EMAIL_QUEUE and
            // EMAIL_ARCHIVE declared at the end of this method.
            modelBuilder.Entity("ElraRix.Data.EmailConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // AUTH_TYPE and ENCRYPTION_TYPE are bare integers with no default, so inserts
                    // must supply both. The schema does not restrict which values are valid.
                    b.Property<int>("AuthType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("DefaultFromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DEFAULT_FROM_EMAIL");

                    b.Property<string>("DefaultFromName")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DEFAULT_FROM_NAME");

                    b.Property<string>("Description")
                        .HasMaxLength(1000)
                        .HasColumnType("VARCHAR(1000)")
                        .HasColumnName("DESCRIPTION");

                    b.Property<int>("EncryptionType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ENCRYPTION_TYPE");

                    // Defaults to false when omitted. Its index below is non-unique, so the schema
                    // does not stop several configurations from being active at the same time.
                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("VARCHAR(200)")
                        .HasColumnName("NAME");

                    // The four OAuth2 string columns are nullable and capped at 2000 characters,
                    // or 500 for the client ID. A longer value fails with a truncation error
                    // rather than being stored.
                    b.Property<string>("OAuth2AccessToken")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("OAUTH2_ACCESS_TOKEN");

                    b.Property<string>("OAuth2ClientId")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("OAUTH2_CLIENT_ID");

                    b.Property<string>("OAuth2ClientSecret")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("OAUTH2_CLIENT_SECRET");

                    b.Property<string>("OAuth2RefreshToken")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("OAUTH2_REFRESH_TOKEN");

                    // Nullable, so a configuration without an OAuth2 token can leave the expiry
                    // empty. The schema does not tie this column to OAUTH2_ACCESS_TOKEN being set.
                    b.Property<DateTime?>("OAuth2TokenExpiresAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("OAUTH2_TOKEN_EXPIRES_AT");

                    b.Property<string>("Password")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("PASSWORD");

                    b.Property<string>("SmtpHost")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("SMTP_HOST");

                    // SMTP_PORT is a non-nullable INTEGER with no default and no range check.
                    // Values outside 1 to 65535 are therefore accepted by the database.
                    b.Property<int>("SmtpPort")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SMTP_PORT");

                    // Defaults to 30 when an insert omits the column. Zero or negative values are
                    // not rejected by the schema.
                    b.Property<int>("TimeoutSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("TIMEOUT_SECONDS")
                        .HasDefaultValue(30);

                    // Gets CURRENT_TIMESTAMP on insert only. As with every UPDATED_AT column in
                    // this model, an update leaves it unchanged unless the statement sets it
                    // explicitly.
                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Username")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("USERNAME");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_EMAIL_CONFIG_IS_ACTIVE");

                    // The index on NAME is not unique, so two configurations can share a name.
                    // Lookups by name may return more than one row.
                    b.HasIndex("Name")
                        .HasDatabaseName("IX_EMAIL_CONFIG_NAME");

                    b.ToTable("EMAIL_CONFIGURATION", (string)null);
                });

            // Unlike the archive, the queue keeps scheduling and retry state: STATUS, PRIORITY,
            // SCHEDULED_AT, NEXT_RETRY_AT, LAST_ATTEMPT_AT, LAST_ERROR and the two retry counters.
            // Its optional link to EMAIL_CONFIGURATION is declared near the end of this method.
            modelBuilder.Entity("ElraRix.Data.EmailQueue", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AttachmentsJson")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ATTACHMENTS_JSON");

                    b.Property<string>("BccEmail")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("BCC_EMAIL");

                    b.Property<string>("BodyHtml")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("BODY_HTML");

                    b.Property<string>("BodyText")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("BODY_TEXT");

                    b.Property<string>("CcEmail")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("CC_EMAIL");

                    b.Property<int?>("ConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONFIGURATION_ID");

                    // The queue's CREATED_AT has a CURRENT_TIMESTAMP default, while the archive's
                    // CREATED_AT has none. Rows inserted without the column get the database time,
                    // and that value is indexed below.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("FromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_EMAIL");

                    b.Property<string>("FromName")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_NAME");

                    b.Property<DateTime?>("LastAttemptAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("LAST_ATTEMPT_AT");

                    b.Property<string>("LastError")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("LAST_ERROR");

                    // MAX_RETRIES defaults to 10 and RETRY_COUNT to 0. The schema never compares
                    // the two, so any limit on retries is enforced outside the table.
                    b.Property<int>("MaxRetries")
                        .HasColumnType("INTEGER")
                        .HasColumnName("MAX_RETRIES")
                        .HasDefaultValue(10);

                    // NEXT_RETRY_AT and SCHEDULED_AT are both nullable, so a row can carry neither
                    // time. NEXT_RETRY_AT is the last column of the send-order index below.
                    b.Property<DateTime?>("NextRetryAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("NEXT_RETRY_AT");

                    // PRIORITY has no default, so every insert carries a value. It is the middle
                    // column of IX_EMAIL_QUEUE_SEND_ORDER.
                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER")
                        .HasColumnName("PRIORITY");

                    b.Property<int>("RetryCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RETRY_COUNT")
                        .HasDefaultValue(0);

                    b.Property<DateTime?>("ScheduledAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SCHEDULED_AT");

                    b.Property<DateTime?>("SentAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SENT_AT");

                    // STATUS is a plain INTEGER with no default. It appears both alone in
                    // IX_EMAIL_QUEUE_STATUS and as the leading column of
                    // IX_EMAIL_QUEUE_SEND_ORDER.
                    b.Property<int>("Status")
                        .HasColumnType("INTEGER")
                        .HasColumnName("STATUS");

                    b.Property<string>("Subject")
                        .IsRequired()
                        .HasMaxLength(1000)
                        .HasColumnType("VARCHAR(1000)")
                        .HasColumnName("SUBJECT");

                    b.Property<string>("ToEmail")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("TO_EMAIL");

                    b.HasKey("Id");

                    b.HasIndex("ConfigurationId")
                        .HasDatabaseName("IX_EMAIL_QUEUE_CONFIG_ID");

                    b.HasIndex("CreatedAt")
                        .HasDatabaseName("IX_EMAIL_QUEUE_CREATED_AT");

                    b.HasIndex("Status")
                        .HasDatabaseName("IX_EMAIL_QUEUE_STATUS");

                    // A composite index led by STATUS. It can serve lookups filtered on STATUS
                    // alone, on STATUS plus PRIORITY, or on all three columns. It does not serve a
                    // search on PRIORITY or NEXT_RETRY_AT without STATUS. The key order is STATUS,
                    // PRIORITY, NEXT_RETRY_AT, in that sequence.
                    b.HasIndex("Status", "Priority", "NextRetryAt")
                        .HasDatabaseName("IX_EMAIL_QUEUE_SEND_ORDER");

                    b.ToTable("EMAIL_QUEUE", (string)null);
                });

            // The principal end of the cascading relationship from KSEF_SESSION_TOKEN declared
            // near the end of this method. Its ToTable call passes no schema argument, which
            // leaves it in the same default schema as the tables mapped with a null schema.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<bool>("AllowAutoReauthorization")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("ALLOW_AUTO_REAUTHORIZATION");

                    // The CLR property is AuthenticationType, but the column is AUTH_TYPE. Raw SQL
                    // and index definitions must therefore use AUTH_TYPE.
                    b.Property<int>("AuthenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    // The certificate and private key are text blobs without a length cap. The key
                    // password is capped at 500 characters.
                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Defaults to false when omitted. The index on IS_ACTIVE is non-unique, so
                    // several credential profiles can be active at once as far as the schema is
                    // concerned.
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

                    // PROFILE_NAME is NOT NULL and limited to 100 characters. Its index is not
                    // unique, so duplicate profile names are possible.
                    b.Property<string>("ProfileName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PROFILE_NAME");

                    // ALLOW_AUTO_REAUTHORIZATION and REMEMBER_CREDENTIALS are non-nullable BOOLEAN
                    // columns without defaults, so each insert must supply both.
                    b.Property<bool>("RememberCredentials")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("REMEMBER_CREDENTIALS");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");

                    b.HasIndex("ProfileName")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");

                    b.ToTable("KSEF_AUTH_CREDENTIALS");
                });

            // Each row belongs to exactly one KSEF_SELLER_CONFIGURATION through the required,
            // cascading foreign key declared near the end of this method.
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

                    // Defaults to false when omitted. The composite index below is not unique, so
                    // the database does not limit a seller to a single default account.
                    b.Property<bool>("IsDefault")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_DEFAULT")
                        .HasDefaultValue(false);

                    b.Property<string>("NazwaBanku")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("NAZWA_BANKU");

                    // NOT NULL and capped at 34 characters by the column type. Longer input fails
                    // with a truncation error.
                    b.Property<string>("NrRB")
                        .IsRequired()
                        .HasMaxLength(34)
                        .HasColumnType("VARCHAR(34)")
                        .HasColumnName("NR_RB");

                    b.Property<string>("OpisRachunku")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("OPIS_RACHUNKU");

                    b.Property<int?>("RachunekWlasnyBanku")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RACHUNEK_WLASNY_BANKU");

                    // Optional and capped at 11 characters. The schema does not check its format.
                    b.Property<string>("SWIFT")
                        .HasMaxLength(11)
                        .HasColumnType("VARCHAR(11)")
                        .HasColumnName("SWIFT");

                    // A non-nullable INTEGER matched by IsRequired on the relationship below. An
                    // account row cannot be inserted without a valid seller ID.
                    b.Property<int>("SellerConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SELLER_CONFIGURATION_ID");

                    b.HasKey("Id");

                    b.HasIndex("SellerConfigurationId")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_SELLER_ID");

                    // The column order is SELLER_CONFIGURATION_ID, then IS_DEFAULT. The index can
                    // serve a search for one seller's accounts with or without the IS_DEFAULT
                    // filter. Because it is not unique, two accounts of one seller can both be
                    // marked default.
                    b.HasIndex("SellerConfigurationId", "IsDefault")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_DEFAULT");

                    b.ToTable("KSEF_BANK_ACCOUNT", (string)null);
                });

            // No foreign key in this model points to or from KSEF_CONFIGURATION. Deleting a row
            // here therefore affects no other table.
            modelBuilder.Entity("ElraRix.Data.KsefConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // CONTEXT_TYPE and ENVIRONMENT are integers without defaults, so both must be
                    // supplied on insert.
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

                    // NIP is nullable here, whereas the seller configuration requires its own NIP.
                    // The two tables are not linked by any key.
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

            // The only entity with a 64-bit key. Because BIGINT is used, its identity values can
            // grow far beyond the INTEGER range of the other tables.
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

                    // NOT NULL, yet stored as an uncapped text blob, so error messages of any
                    // length fit. ERROR_DETAILS is the nullable companion.
                    b.Property<string>("ErrorMessage")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_MESSAGE");

                    // Filled by the database clock when the insert omits the column. It is indexed
                    // below as IX_KSEF_PROC_ERROR_TIME.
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

                    // Defaults to false when omitted. The schema does not tie IS_ACKNOWLEDGED to
                    // ACKNOWLEDGED_AT, so a row can be acknowledged without a time, or the
                    // reverse.
                    b.Property<bool>("IsAcknowledged")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACKNOWLEDGED")
                        .HasDefaultValue(false);

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("NOTES");

                    // Free text of up to 20 characters with no check constraint. Any string within
                    // that length is accepted.
                    b.Property<string>("Severity")
                        .HasMaxLength(20)
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("SEVERITY");

                    // SOURCE_TYPE is NOT NULL and capped at 50 characters. It is indexed below as
                    // IX_KSEF_PROC_ERROR_SOURCE.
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

            // Each row is identified externally by its required, unique SESSION_REFERENCE. No
            // foreign key links it to KSEF_SALE or to the session-token table.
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

                    // NOT NULL and capped at 512 characters. ENCRYPTION_METHOD beside it is
                    // optional.
                    b.Property<string>("EncryptionKey")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ENCRYPTION_KEY");

                    b.Property<string>("EncryptionMethod")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("ENCRYPTION_METHOD");

                    // Defaults to 0 when the insert omits the column. Any later change to the
                    // count must be written explicitly.
                    b.Property<int>("InvoicesCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("INVOICES_COUNT")
                        .HasDefaultValue(0);

                    // Unlike the configuration tables, where IS_ACTIVE defaults to false, an
                    // invoice session row defaults to true when the insert leaves the column out.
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

                    // Unique on a NOT NULL column. A second session with the same
                    // SESSION_REFERENCE fails its insert with a unique-key violation.
                    b.HasIndex("SessionReference")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_REF");

                    b.ToTable("KSEF_INVOICE_SESSION", (string)null);
                });

            // Stores a certificate, its private key and key password, together with descriptive
            // fields. Only IS_ACTIVE, VALID_TO and the thumbprint are indexed.
            modelBuilder.Entity("ElraRix.Data.KsefOfflineCertificateConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<string>("CertificateSubject")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("CERTIFICATE_SUBJECT");

                    // Optional and capped at 100 characters. Its index is not unique, so the same
                    // thumbprint can appear on several rows.
                    b.Property<string>("CertificateThumbprint")
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("CERTIFICATE_THUMBPRINT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Description")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DESCRIPTION");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("Issuer")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("ISSUER");

                    b.Property<string>("PrivateKey")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("PRIVATE_KEY");

                    b.Property<string>("PrivateKeyPassword")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("PRIVATE_KEY_PASSWORD");

                    b.Property<string>("ProfileName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PROFILE_NAME");

                    b.Property<string>("SerialNumber")
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("SERIAL_NUMBER");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // VALID_FROM and VALID_TO are both nullable. The schema does not check that
                    // VALID_FROM falls before VALID_TO.
                    b.Property<DateTime?>("ValidFrom")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("VALID_FROM");

                    b.Property<DateTime?>("ValidTo")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("VALID_TO");

                    b.HasKey("Id");

                    b.HasIndex("CertificateThumbprint")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_THUMBPRINT");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_IS_ACTIVE");

                    // The index on VALID_TO supports searching or ordering certificates by expiry.
                    // NULL values are included in the index.
                    b.HasIndex("ValidTo")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_VALID_TO");

                    b.ToTable("KSEF_OFFLINE_CERTIFICATE_CONFIG", (string)null);
                });

            // The entity that Up changes. Its property list here contains INVOICE_ISSUE_DATE
            // alongside the columns that were already present.
            modelBuilder.Entity("ElraRix.Data.KsefSale", b =>
                {
                    // The Guid key is stored as 16 raw bytes rather than as text. Ad-hoc SQL must
                    // therefore compare it as binary data instead of a 36-character string.
                    // ValueGeneratedOnAdd means EF Core provides the value on insert instead of
                    // expecting it from the caller.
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

                    // Must match the AddColumn call in Up exactly: the same column name, the
                    // TIMESTAMP type and nullability. No index is declared on it, so filtering
                    // sales by issue date reads the whole table.
                    b.Property<DateTime?>("InvoiceIssueDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("INVOICE_ISSUE_DATE");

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

                    // The column name is KSEF_PERMANENTSTORAGE_DATE, with no underscore between
                    // PERMANENT and STORAGE, even though the property name splits the words. Raw
                    // SQL must use the column name exactly as written.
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

                    // A nullable SMALLINT, so values are limited to the range -32768 to 32767.
                    // Unlike PROCESSING_STATUS, it has no default.
                    b.Property<short?>("KsefStatus")
                        .HasColumnType("SMALLINT")
                        .HasColumnName("KSEF_STATUS");

                    // The text blobs KSEF_UPO and KSEF_XML have no length cap, so whole documents
                    // fit. The UPO URL, by contrast, is limited to 2048 characters.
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

                    // Defaults to 0 when the insert omits the column. It is indexed below as
                    // IX_KSEF_SALE_PROCESSING_STATUS, so filtering on it can use the index.
                    b.Property<int>("ProcessingStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("PROCESSING_STATUS")
                        .HasDefaultValue(0);

                    b.Property<DateTime?>("SentTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SENT_TIME");

                    b.HasKey("IdKsefSale");

                    // Four non-unique single-column indexes. INVOICE_NUMBER is not unique here, so
                    // two sales can share an invoice number.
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

            // Each row names an assembly path and a class name, both required, along with optional
            // JSON configuration text. Rows are distinguished by a unique PLUGIN_NAME.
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

                    b.Property<string>("Description")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DESCRIPTION");

                    // IS_BUILT_IN has no default, so inserts must supply it. IS_ENABLED defaults
                    // to false, so a plugin inserted without that column starts disabled.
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

                    // Defaults to 100 when the insert omits the column. It is the second column of
                    // the IS_ENABLED, PRIORITY index below.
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

                    // Unique, so registering a second plugin under an existing name fails with a
                    // unique-key violation. The column is NOT NULL, so a NULL name is not
                    // possible.
                    b.HasIndex("PluginName")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_NAME");

                    // Led by IS_ENABLED, so it can serve a search for enabled plugins, optionally
                    // ordered by PRIORITY. It cannot serve a search on PRIORITY alone.
                    b.HasIndex("IsEnabled", "Priority")
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY");

                    b.ToTable("KSEF_SCANNER_PLUGIN_CONFIG", (string)null);
                });

            // The principal end of the required, cascading relationship from KSEF_BANK_ACCOUNT.
            // Deleting a row here removes that seller's bank accounts as well.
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

                    // ADRES_L1 is NOT NULL, while ADRES_L2 and both correspondence address lines
                    // are optional. All of them are capped at 512 characters.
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

                    // NOT NULL with a default of PL when the insert omits it. VARCHAR(2) rejects
                    // anything longer than two characters. KOD_KRAJU_KORESP has the same length
                    // but no default and may be NULL.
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

                    // NOT NULL here, unlike NIP in KSEF_CONFIGURATION. The index on it is not
                    // unique, so two seller rows can carry the same NIP.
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

                    // Three optional 4000-character columns, each with the same length limit.
                    // Longer text fails with a truncation error.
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

                    // The three phone columns are optional and capped at 16 characters each. No
                    // format is enforced.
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

            // Each row belongs to one KSEF_AUTH_CREDENTIALS row through the cascading foreign key
            // declared near the end of this method. Its ToTable call passes no schema argument.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // ACCESS_TOKEN and REFRESH_TOKEN are NOT NULL and stored as uncapped text
                    // blobs, so no token length causes a truncation error.
                    b.Property<string>("AccessToken")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ACCESS_TOKEN");

                    // Both expiry times are non-nullable with no default, so every insert must
                    // provide them. No constraint orders the access expiry against the refresh
                    // expiry.
                    b.Property<DateTime>("AccessTokenExpiresAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACCESS_TOKEN_EXPIRES_AT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // A non-nullable INTEGER matched by IsRequired on the relationship below.
                    // Every token must refer to an existing credentials row.
                    b.Property<int>("CredentialsId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CREDENTIALS_ID");

                    // Defaults to true when the insert omits the column, the same as IS_ACTIVE on
                    // KSEF_INVOICE_SESSION.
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

                    // The index on REFRESH_TOKEN_EXPIRES_AT supports searching or ordering tokens
                    // by refresh expiry.
                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    b.ToTable("KSEF_SESSION_TOKEN");
                });

            // The second entity keyed by a 16-byte binary Guid. Like KSEF_SALE, it gets its key
            // value on add rather than from the caller.
            modelBuilder.Entity("ElraRix.Data.KsefVisualizationConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("CHAR(16) CHARACTER SET OCTETS")
                        .HasColumnName("ID");

                    b.Property<string>("AppName")
                        .HasMaxLength(200)
                        .HasColumnType("VARCHAR(200)")
                        .HasColumnName("APP_NAME");

                    b.Property<bool>("AutoGenerate")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("AUTO_GENERATE")
                        .HasDefaultValue(false);

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // NOT NULL, and the database stores the default template text exactly as
                    // written, braces included. Any substitution into it happens outside the
                    // database.
                    b.Property<string>("FileNameTemplate")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FILE_NAME_TEMPLATE")
                        .HasDefaultValue("{ksef_number}.html");

                    // Defaults to true when omitted, whereas AUTO_GENERATE and IS_ACTIVE in this
                    // table default to false.
                    b.Property<bool>("IncludeQrCode")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("INCLUDE_QR_CODE")
                        .HasDefaultValue(true);

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("NOTES");

                    // NOT NULL and capped at 2000 characters. The schema does not check whether
                    // the path exists.
                    b.Property<string>("OutputFolder")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("OUTPUT_FOLDER");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_VISUALIZATION_CONFIG_IS_ACTIVE");

                    b.ToTable("KSEF_VISUALIZATION_CONFIG", (string)null);
                });

            // Relationships come after every entity definition, so both ends of each foreign key
            // are already in the model when it is declared. The inverse collection navigations
            // follow at the very end.
            modelBuilder.Entity("ElraRix.Data.EmailArchive", b =>
                {
                    // The relationship is optional, and SetNull is its delete behavior. Deleting
                    // an EMAIL_CONFIGURATION row sets CONFIGURATION_ID to NULL on its archived
                    // emails instead of deleting them or blocking the delete.
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailArchive")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("Configuration");
                });

            modelBuilder.Entity("ElraRix.Data.EmailQueue", b =>
                {
                    // The same optional, SetNull relationship for the queue. For example, if a
                    // configuration with five queued emails is deleted, all five rows stay in
                    // EMAIL_QUEUE with CONFIGURATION_ID set to NULL.
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailQueue")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("Configuration");
                });

            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    // The relationship is required and cascades on delete. For example, deleting a
                    // seller configuration that has three bank accounts also deletes those three
                    // KSEF_BANK_ACCOUNT rows.
                    b.HasOne("ElraRix.Data.KsefSellerConfiguration", "SellerConfiguration")
                        .WithMany("BankAccounts")
                        .HasForeignKey("SellerConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("SellerConfiguration");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    // Required and cascading: deleting a credentials row deletes every
                    // KSEF_SESSION_TOKEN row whose CREDENTIALS_ID points to it.
                    b.HasOne("ElraRix.Data.KsefAuthenticationCredentials", "Credentials")
                        .WithMany("SessionTokens")
                        .HasForeignKey("CredentialsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credentials");
                });

            // The collection sides of the two SetNull relationships above. An EmailConfiguration
            // exposes both its queued and its archived emails.
            modelBuilder.Entity("ElraRix.Data.EmailConfiguration", b =>
                {
                    b.Navigation("EmailArchive");

                    b.Navigation("EmailQueue");
                });

            // The collection side of the cascading token relationship. It lists the session tokens
            // held by one credentials row.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Navigation("SessionTokens");
                });

            // The collection side of the cascading bank-account relationship. It lists the
            // accounts of one seller configuration.
            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Navigation("BankAccounts");
                });
        }
    }
}
