using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace ElraRix.Data.Migrations
{
    [DbContext(typeof(KsefDbContext))]
    [Migration("20260123193002_AddKsefOfflineCertificateConfiguration")]
    partial class AddKsefOfflineCertificateConfiguration
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Describes the whole model as it stands once this migration is applied. Identity
            // columns are the default key strategy. Generated names are capped at 31 characters:
            // PK_KSEF_OFFLINE_CERTIFICATE_CONFIG has 34, so it is cut to its first 30 plus '~'.
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

            // A single settings row for the background workers. Every interval is in seconds, so a
            // scanner interval of 300 means five minutes between runs.
            modelBuilder.Entity("ElraRix.Data.BackgroundServiceConfiguration", b =>
                {
                    // Unlike the other integer keys, this one declares no identity or generated
                    // value. Every insert must therefore supply ID itself.
                    b.Property<int>("Id")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // For this and every other HasDefaultValue in the model, EF leaves the column
                    // out of the INSERT when the property holds its CLR default. An interval left
                    // at 0 is therefore stored as 60.
                    b.Property<int>("EmailSendIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(60)
                        .HasColumnName("EMAIL_SEND_INTERVAL_SECONDS");

                    // CURRENT_TIMESTAMP is applied only on insert. Nothing in the schema refreshes
                    // it on later updates, so the same holds for every UPDATED_AT column below.
                    b.Property<DateTime>("ModifiedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("MODIFIED_AT");

                    b.Property<int>("ScannerIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(300)
                        .HasColumnName("SCANNER_INTERVAL_SECONDS");

                    b.Property<int>("SenderCheckIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(60)
                        .HasColumnName("SENDER_CHECK_INTERVAL_SECONDS");

                    b.Property<int>("SenderSendIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(120)
                        .HasColumnName("SENDER_SEND_INTERVAL_SECONDS");

                    b.Property<int>("SenderUpoIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(300)
                        .HasColumnName("SENDER_UPO_INTERVAL_SECONDS");

                    b.HasKey("Id");

                    b.ToTable("BACKGROUND_SERVICE_CONFIG");
                });

            // Has the same message columns as EMAIL_QUEUE plus a final status and archive time. No
            // foreign key links an archived row back to a queue row.
            modelBuilder.Entity("ElraRix.Data.EmailArchive", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    b.Property<DateTime>("ArchivedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("ARCHIVED_AT");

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

                    // Nullable so that the SetNull rule on the configuration relationship can
                    // clear it when the configuration is deleted.
                    b.Property<int?>("ConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONFIGURATION_ID");

                    // Unlike ARCHIVED_AT and the queue's CREATED_AT, this column has no database
                    // default. The caller's value is stored as given, and an unset property stores
                    // DateTime.MinValue.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("ERROR_MESSAGE");

                    b.Property<int>("FinalStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("FINAL_STATUS");

                    b.Property<string>("FromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_EMAIL");

                    b.Property<string>("FromName")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_NAME");

                    // The archive keeps the final retry count. Its default of 0 equals the CLR
                    // default, so an unset property and the default agree.
                    b.Property<int>("RetryCount")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0)
                        .HasColumnName("RETRY_COUNT");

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

                    // Three single-column indexes, none unique. Several archived messages may
                    // share a status, configuration or archive time.
                    b.HasIndex("ArchivedAt")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_ARCHIVED_AT");

                    b.HasIndex("ConfigurationId")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_CONFIG_ID");

                    b.HasIndex("FinalStatus")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_STATUS");

                    b.ToTable("EMAIL_ARCHIVE");
                });

            modelBuilder.Entity("ElraRix.Data.EmailConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // The authentication type is stored as a plain integer with no default, so an
                    // unset property writes 0.
                    b.Property<int>("AuthType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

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

                    // Defaults to false, so a new configuration is inactive unless the flag is
                    // set. The index on it is not unique, so several configurations can be active
                    // at once.
                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("VARCHAR(200)")
                        .HasColumnName("NAME");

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

                    b.Property<int>("SmtpPort")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SMTP_PORT");

                    b.Property<int>("TimeoutSeconds")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(30)
                        .HasColumnName("TIMEOUT_SECONDS");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.Property<string>("Username")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("USERNAME");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_EMAIL_CONFIG_IS_ACTIVE");

                    // Not unique, so two configurations can share a name.
                    b.HasIndex("Name")
                        .HasDatabaseName("IX_EMAIL_CONFIG_NAME");

                    b.ToTable("EMAIL_CONFIGURATION");
                });

            modelBuilder.Entity("ElraRix.Data.EmailQueue", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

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

                    // Nullable for the same SetNull rule as in the archive: queued mail survives
                    // deletion of its configuration with this column cleared.
                    b.Property<int?>("ConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONFIGURATION_ID");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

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

                    // Each queued message carries its own retry limit. A property left at 0 is
                    // written as 10, and RETRY_COUNT starts at 0 the same way.
                    b.Property<int>("MaxRetries")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(10)
                        .HasColumnName("MAX_RETRIES");

                    // Nullable. A NULL in SQL never satisfies a comparison such as NEXT_RETRY_AT
                    // <= now, so a filter on this column has to handle NULL explicitly.
                    b.Property<DateTime?>("NextRetryAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("NEXT_RETRY_AT");

                    // No default, so an unset priority is stored as 0.
                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER")
                        .HasColumnName("PRIORITY");

                    b.Property<int>("RetryCount")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0)
                        .HasColumnName("RETRY_COUNT");

                    b.Property<DateTime?>("ScheduledAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SCHEDULED_AT");

                    b.Property<DateTime?>("SentAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SENT_AT");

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

                    // Column order matters here. The index serves queries that fix STATUS first
                    // and then use PRIORITY and NEXT_RETRY_AT; reordering the columns changes
                    // which queries can use it.
                    b.HasIndex("Status", "Priority", "NextRetryAt")
                        .HasDatabaseName("IX_EMAIL_QUEUE_SEND_ORDER");

                    b.ToTable("EMAIL_QUEUE");
                });

            // Login profiles for the invoicing system. Each one owns its session tokens, which are
            // deleted with it through the cascade rule further down.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // No database default, so EF always sends the property's value, including
                    // false.
                    b.Property<bool>("AllowAutoReauthorization")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("ALLOW_AUTO_REAUTHORIZATION");

                    // The property name differs from its column AUTH_TYPE. Raw SQL must use
                    // AUTH_TYPE, and renaming the property does not rename the column.
                    b.Property<int>("AuthenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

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

                    b.Property<string>("ProfileName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PROFILE_NAME");

                    b.Property<bool>("RememberCredentials")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("REMEMBER_CREDENTIALS");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");

                    // Not unique, so two credential rows may carry the same profile name.
                    b.HasIndex("ProfileName")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");

                    b.ToTable("KSEF_AUTH_CREDENTIALS");
                });

            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    // Defaults to false. The seller-and-default index below is not unique, so one
                    // seller can have several accounts flagged as default.
                    b.Property<bool>("IsDefault")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_DEFAULT");

                    b.Property<string>("NazwaBanku")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("NAZWA_BANKU");

                    // Required and capped at 34 characters, the longest IBAN length. A longer
                    // value is rejected by the database.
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

                    // Eleven characters fits both the 8- and the 11-character BIC forms.
                    b.Property<string>("SWIFT")
                        .HasMaxLength(11)
                        .HasColumnType("VARCHAR(11)")
                        .HasColumnName("SWIFT");

                    // Required foreign key to the seller. Deleting the seller deletes its bank
                    // accounts through the cascade rule.
                    b.Property<int>("SellerConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SELLER_CONFIGURATION_ID");

                    b.HasKey("Id");

                    b.HasIndex("SellerConfigurationId")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_SELLER_ID");

                    // Composite lookup by seller and default flag. Because it is not unique, it
                    // does not limit a seller to a single default account.
                    b.HasIndex("SellerConfigurationId", "IsDefault")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_DEFAULT");

                    b.ToTable("KSEF_BANK_ACCOUNT");
                });

            modelBuilder.Entity("ElraRix.Data.KsefConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // The context type and environment are stored as integers with no defaults, so
                    // unset properties write 0.
                    b.Property<int>("ContextType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONTEXT_TYPE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<int>("Environment")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ENVIRONMENT");

                    b.Property<string>("InternalId")
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("INTERNAL_ID");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

                    // Nullable here, whereas the seller configuration's NIP is required. The two
                    // columns are not linked by any key.
                    b.Property<string>("Nip")
                        .HasMaxLength(20)
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("NIP");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_CONFIGURATION_IS_ACTIVE");

                    b.ToTable("KSEF_CONFIGURATION");
                });

            modelBuilder.Entity("ElraRix.Data.KsefInvoiceProcessingError", b =>
                {
                    // The only 64-bit key in the model, so this table's identity can run past the
                    // 2,147,483,647 limit of the INTEGER keys.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("BIGINT")
                        .HasColumnName("ID");

                    b.Property<DateTime?>("AcknowledgedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACKNOWLEDGED_AT");

                    b.Property<string>("ErrorDetails")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_DETAILS");

                    // Required and stored as unbounded text, unlike the 2000-character error
                    // columns elsewhere. An empty string passes, but null is refused.
                    b.Property<string>("ErrorMessage")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_MESSAGE");

                    b.Property<DateTime>("ErrorTime")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("ERROR_TIME");

                    b.Property<string>("FileName")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FILE_NAME");

                    b.Property<string>("FilePath")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("FILE_PATH");

                    b.Property<bool>("IsAcknowledged")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACKNOWLEDGED");

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("NOTES");

                    // Severity is free text of up to 20 characters, not an integer code, so
                    // comparisons on it are string comparisons.
                    b.Property<string>("Severity")
                        .HasMaxLength(20)
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("SEVERITY");

                    // Required. Its index is not unique, so many errors share a source type.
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

                    b.ToTable("KSEF_INVOICE_PROCESSING_ERROR");
                });

            modelBuilder.Entity("ElraRix.Data.KsefInvoiceSession", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // Capped at 2048 characters here, while the session token table stores access
                    // tokens as unbounded text. A longer token fits there but is rejected here.
                    b.Property<string>("AccessToken")
                        .HasMaxLength(2048)
                        .HasColumnType("VARCHAR(2048)")
                        .HasColumnName("ACCESS_TOKEN");

                    b.Property<DateTime?>("ClosedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CLOSED_AT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    // Required. Inserting a session without an encryption key fails at the
                    // database.
                    b.Property<string>("EncryptionKey")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ENCRYPTION_KEY");

                    b.Property<string>("EncryptionMethod")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("ENCRYPTION_METHOD");

                    // Starts at 0, which equals the CLR default, so an unset count and the default
                    // agree.
                    b.Property<int>("InvoicesCount")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0)
                        .HasColumnName("INVOICES_COUNT");

                    // Defaults to true, unlike the configuration tables, where IS_ACTIVE defaults
                    // to false.
                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(true)
                        .HasColumnName("IS_ACTIVE");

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

                    // Unique: inserting a second session with the same reference fails at the
                    // database.
                    b.HasIndex("SessionReference")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_REF");

                    b.ToTable("KSEF_INVOICE_SESSION");
                });

            // Must describe the same table, column types and index names that this migration's Up
            // method creates.
            modelBuilder.Entity("ElraRix.Data.KsefOfflineCertificateConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<string>("CertificateSubject")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("CERTIFICATE_SUBJECT");

                    // Not unique, so the same thumbprint can appear in several rows.
                    b.Property<string>("CertificateThumbprint")
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("CERTIFICATE_THUMBPRINT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("Description")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DESCRIPTION");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

                    b.Property<string>("Issuer")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("ISSUER");

                    // Key material and its password are optional, so a row may hold a certificate
                    // without a private key.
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
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.Property<DateTime?>("ValidFrom")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("VALID_FROM");

                    // Nullable and indexed. Rows without dates never match a comparison on
                    // VALID_TO, so they drop out of any range query unless NULL is handled
                    // explicitly.
                    b.Property<DateTime?>("ValidTo")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("VALID_TO");

                    b.HasKey("Id");

                    b.HasIndex("CertificateThumbprint")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_THUMBPRINT");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_IS_ACTIVE");

                    b.HasIndex("ValidTo")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_VALID_TO");

                    b.ToTable("KSEF_OFFLINE_CERTIFICATE_CONFIG");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSale", b =>
                {
                    // Stored as 16 raw bytes, not as text. With no identity strategy, EF creates
                    // the Guid on the client before the insert.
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
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATE_TIME");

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

                    // The column name has no underscore between PERMANENT and STORAGE, unlike the
                    // property name. Raw SQL must use it exactly as written.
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

                    // Nullable SMALLINT, so the status must fit in -32768 to 32767, and null is
                    // kept separate from 0.
                    b.Property<short?>("KsefStatus")
                        .HasColumnType("SMALLINT")
                        .HasColumnName("KSEF_STATUS");

                    // The receipt document is unbounded text next to a 2048-character URL column.
                    // A row can hold either, both or neither.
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

                    // Defaults to 0, which equals the CLR default. The index on this column
                    // supports selecting rows by processing state.
                    b.Property<int>("ProcessingStatus")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0)
                        .HasColumnName("PROCESSING_STATUS");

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

                    // The second argument is the schema; null means no schema is set for this
                    // table.
                    b.ToTable("KSEF_SALE", (string)null);
                });

            modelBuilder.Entity("ElraRix.Data.KsefScannerPluginConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    b.Property<string>("AssemblyPath")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("ASSEMBLY_PATH");

                    // Both the assembly path and the class name are required, so a plugin row
                    // cannot be saved without them.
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
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("Description")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DESCRIPTION");

                    // No database default, so EF always sends the property's value.
                    b.Property<bool>("IsBuiltIn")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_BUILT_IN");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ENABLED");

                    b.Property<string>("PluginName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PLUGIN_NAME");

                    // A priority left at 0 is written as 100.
                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(100)
                        .HasColumnName("PRIORITY");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.Property<string>("Version")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("VERSION");

                    b.HasKey("Id");

                    // Unique: a second plugin with the same name fails at the database.
                    b.HasIndex("PluginName")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_NAME");

                    // Composite on the enabled flag, then priority, for queries that filter on
                    // enabled first and then sort or filter by priority.
                    b.HasIndex("IsEnabled", "Priority")
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY");

                    b.ToTable("KSEF_SCANNER_PLUGIN_CONFIG");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    b.Property<string>("AdresKorespL1")
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_KORESP_L1");

                    b.Property<string>("AdresKorespL2")
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_KORESP_L2");

                    // The first address line is required, while the correspondence address lines
                    // are all optional.
                    b.Property<string>("AdresL1")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_L1");

                    b.Property<string>("AdresL2")
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_L2");

                    // BDO, KRS and REGON are capped at 9, 10 and 14 characters. Longer values are
                    // rejected by the database.
                    b.Property<string>("BDO")
                        .HasMaxLength(9)
                        .HasColumnType("VARCHAR(9)")
                        .HasColumnName("BDO");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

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

                    // Thirteen characters matches the length of a GS1 Global Location Number.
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
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

                    b.Property<string>("KRS")
                        .HasMaxLength(10)
                        .HasColumnType("VARCHAR(10)")
                        .HasColumnName("KRS");

                    // Required, two letters, and defaulting to PL. A null property is left out of
                    // the INSERT, so the row gets PL.
                    b.Property<string>("KodKraju")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnType("VARCHAR(2)")
                        .HasDefaultValue("PL")
                        .HasColumnName("KOD_KRAJU");

                    // The correspondence country has no default, so it stays null unless set.
                    b.Property<string>("KodKrajuKoresp")
                        .HasMaxLength(2)
                        .HasColumnType("VARCHAR(2)")
                        .HasColumnName("KOD_KRAJU_KORESP");

                    b.Property<string>("Nazwa")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("NAZWA");

                    // Required here. Its index is not unique, so two seller rows may share a NIP.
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

                    // Three footer lines of up to 4000 characters each, all optional.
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

                    // Phone numbers are capped at 16 characters each. Longer values are rejected.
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
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_IS_ACTIVE");

                    b.HasIndex("Nip")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_NIP");

                    b.ToTable("KSEF_SELLER_CONFIGURATION");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // Both tokens are required and stored as unbounded text, so their length is
                    // not limited here.
                    b.Property<string>("AccessToken")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ACCESS_TOKEN");

                    // The expiry columns are not nullable. A token row always has both expiry
                    // times, and an unset property stores DateTime.MinValue.
                    b.Property<DateTime>("AccessTokenExpiresAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACCESS_TOKEN_EXPIRES_AT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    // Required foreign key to the credentials. The cascade rule removes a
                    // profile's tokens when the profile is deleted.
                    b.Property<int>("CredentialsId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CREDENTIALS_ID");

                    // Defaults to true, so a newly saved token is active without the flag being
                    // set.
                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(true)
                        .HasColumnName("IS_ACTIVE");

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

                    // Indexed for queries that select tokens by refresh-token expiry.
                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    b.ToTable("KSEF_SESSION_TOKEN");
                });

            modelBuilder.Entity("ElraRix.Data.KsefVisualizationConfiguration", b =>
                {
                    // A 16-byte Guid key generated by EF on the client, as in KSEF_SALE.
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
                        .HasDefaultValue(false)
                        .HasColumnName("AUTO_GENERATE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    // Required, with a database default used when the template is left null. The
                    // braces mark a placeholder, and the text is stored as given.
                    b.Property<string>("FileNameTemplate")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasDefaultValue("{ksef_number}.html")
                        .HasColumnName("FILE_NAME_TEMPLATE");

                    // Defaults to true, unlike AUTO_GENERATE and IS_ACTIVE, which default to
                    // false.
                    b.Property<bool>("IncludeQrCode")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(true)
                        .HasColumnName("INCLUDE_QR_CODE");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("NOTES");

                    // Required and capped at 2000 characters, so a longer folder path is rejected
                    // by the database.
                    b.Property<string>("OutputFolder")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("OUTPUT_FOLDER");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_VISUALIZATION_CONFIG_IS_ACTIVE");

                    b.ToTable("KSEF_VISUALIZATION_CONFIG", (string)null);
                });

            modelBuilder.Entity("ElraRix.Data.EmailArchive", b =>
                {
                    // Deleting an email configuration keeps its archived messages and sets their
                    // CONFIGURATION_ID to null. This only works because that column is nullable.
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailArchive")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("Configuration");
                });

            modelBuilder.Entity("ElraRix.Data.EmailQueue", b =>
                {
                    // The queue follows the same rule: queued messages survive deletion of their
                    // configuration with a null CONFIGURATION_ID.
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailQueue")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("Configuration");
                });

            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    // Cascade: deleting a seller configuration also deletes all of its bank
                    // accounts.
                    b.HasOne("ElraRix.Data.KsefSellerConfiguration", "SellerConfiguration")
                        .WithMany("BankAccounts")
                        .HasForeignKey("SellerConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("SellerConfiguration");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    // Cascade: deleting a credentials profile also deletes all of its session
                    // tokens.
                    b.HasOne("ElraRix.Data.KsefAuthenticationCredentials", "Credentials")
                        .WithMany("SessionTokens")
                        .HasForeignKey("CredentialsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credentials");
                });

            // The principal-side collections for the relationships above. Their names must match
            // the WithMany arguments.
            modelBuilder.Entity("ElraRix.Data.EmailConfiguration", b =>
                {
                    b.Navigation("EmailArchive");

                    b.Navigation("EmailQueue");
                });

            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Navigation("SessionTokens");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Navigation("BankAccounts");
                });
#pragma warning restore 612, 618
        }
    }
}
