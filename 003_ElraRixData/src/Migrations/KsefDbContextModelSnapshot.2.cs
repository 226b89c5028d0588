/*
 * Records for the EF Core migrations tooling the full Firebird schema that KsefDbContext maps to:
 * sixteen entity types with their columns, keys, indexes, store defaults and four foreign-key
 * relationships. When a new migration is added, the tooling compares the context's current model
 * with the one built here, turns the differences into migration operations, and then rewrites this
 * snapshot. BuildModel works in three passes. First it declares each entity's properties, key,
 * indexes and table. Then it reopens four of them by name to add foreign keys. Last it records the
 * collection navigations on the principal side, so every type a relationship names already exists
 * when it is wired. Entities are named by strings, not CLR types, so the snapshot does not depend
 * on the entity classes as they are now.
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
    /// The attribute binds this snapshot to KsefDbContext. The migrations tooling finds the
    /// snapshot for a context through it, so the type argument must be the context whose migrations
    /// share this namespace.
    /// </summary>
    [DbContext(typeof(KsefDbContext))]
    internal class KsefDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// The tooling calls this with an empty builder. Each Entity call either creates the named
        /// entity type or reopens one already declared, which is why several types such as
        /// EmailArchive and KsefBankAccount appear a second time near the end.
        /// </summary>
        protected override void BuildModel(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            // These annotations apply model-wide. Identity columns are the Firebird provider's
            // default strategy for generated integer keys. ProductVersion records the EF Core
            // tools that wrote this snapshot. The 31-character identifier limit governs names EF
            // Core derives on its own, which it shortens to fit.
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

            // Holds interval settings measured in seconds, one INTEGER column per timer. Unlike
            // every other integer key in this model, its Id has neither ValueGeneratedOnAdd nor
            // the identity annotation. So no identity column is created for it, and each insert
            // must supply the key value itself.
            modelBuilder.Entity("ElraRix.Data.BackgroundServiceConfiguration",
                b =>
                {
                    b.Property<int>("Id")
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER");

                    // Because of the store default of 60, EF Core leaves this column out of an
                    // INSERT while the property still holds the CLR default 0, and the row then
                    // receives 60. An explicit 0 set on a new entity is therefore stored as 60,
                    // although a later UPDATE can still write 0.
                    b.Property<int>("EmailSendIntervalSeconds")
                        .HasColumnName("EMAIL_SEND_INTERVAL_SECONDS")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(60);

                    // The Firebird server evaluates CURRENT_TIMESTAMP only when the row is
                    // inserted. Nothing in this model refreshes it on update, so the value changes
                    // only when code assigns a new one.
                    b.Property<DateTime>("ModifiedAt")
                        .HasColumnName("MODIFIED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Default 300. As with the column above, a new entity left at 0 is inserted as
                    // 300.
                    b.Property<int>("ScannerIntervalSeconds")
                        .HasColumnName("SCANNER_INTERVAL_SECONDS")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(300);

                    // This column and the next two default to 60, 120 and 300 seconds
                    // respectively. No check constraint bounds any interval in this table, so the
                    // schema accepts zero or negative values when they are written by an update.
                    b.Property<int>("SenderCheckIntervalSeconds")
                        .HasColumnName("SENDER_CHECK_INTERVAL_SECONDS")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(60);

                    b.Property<int>("SenderSendIntervalSeconds")
                        .HasColumnName("SENDER_SEND_INTERVAL_SECONDS")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(120);

                    b.Property<int>("SenderUpoIntervalSeconds")
                        .HasColumnName("SENDER_UPO_INTERVAL_SECONDS")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(300);

                    // Primary key on ID alone. No unique index or other key is recorded, so the
                    // schema itself allows any number of configuration rows.
                    b.HasKey("Id");

                    // Passing a null schema creates the table without a schema qualifier, as in
                    // most ToTable calls below.
                    b.ToTable("BACKGROUND_SERVICE_CONFIG", (string)null);
                });

            // Stores finished messages. It repeats the sender, recipient, subject, body and
            // attachment columns of EmailQueue, and adds FinalStatus, ArchivedAt and ErrorMessage
            // while dropping the queue's scheduling columns. Through ConfigurationId it optionally
            // references EmailConfiguration; that relationship is wired in the second pass with
            // SET NULL on delete.
            modelBuilder.Entity("ElraRix.Data.EmailArchive",
                b =>
                {
                    // Identity key. EF Core sends no ID on insert and reads back the value
                    // Firebird generated, so the entity's Id holds a real value only after
                    // SaveChanges has run.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Defaults to the server time at insert. IX_EMAIL_ARCHIVE_ARCHIVED_AT below
                    // indexes it for range queries by archive time.
                    b.Property<DateTime>("ArchivedAt")
                        .HasColumnName("ARCHIVED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // BLOB SUB_TYPE TEXT is Firebird's unbounded text type, so no maximum length
                    // is recorded. The schema does not check that the content is valid JSON.
                    b.Property<string>("AttachmentsJson")
                        .HasColumnName("ATTACHMENTS_JSON")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    // Limited to 2000 characters. Firebird rejects a longer value with a string
                    // truncation error instead of cutting it, and the same applies to every
                    // VARCHAR limit in this model.
                    b.Property<string>("BccEmail")
                        .HasMaxLength(2000)
                        .HasColumnName("BCC_EMAIL")
                        .HasColumnType("VARCHAR(2000)");

                    // The HTML and plain-text bodies are both optional unbounded text. The schema
                    // does not require either one to be filled.
                    b.Property<string>("BodyHtml")
                        .HasColumnName("BODY_HTML")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("BodyText")
                        .HasColumnName("BODY_TEXT")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("CcEmail")
                        .HasMaxLength(2000)
                        .HasColumnName("CC_EMAIL")
                        .HasColumnType("VARCHAR(2000)");

                    // Nullable, so an archived message can outlive its configuration. The
                    // relationship in the second pass sets this column to NULL when the referenced
                    // EmailConfiguration row is deleted.
                    b.Property<int?>("ConfigurationId")
                        .HasColumnName("CONFIGURATION_ID")
                        .HasColumnType("INTEGER");

                    // Unlike most creation timestamps in this model, this one has no database
                    // default, so the stored value is whatever the entity carries. A DateTime left
                    // unset is written as its CLR minimum, 0001-01-01 00:00.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP");

                    // Optional text of up to 2000 characters. A longer message must be shortened
                    // before saving, or the insert fails.
                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnName("ERROR_MESSAGE")
                        .HasColumnType("VARCHAR(2000)");

                    // A plain INTEGER with no default and no check constraint, so any int is
                    // accepted and an unset property stores 0. IX_EMAIL_ARCHIVE_STATUS indexes it.
                    b.Property<int>("FinalStatus")
                        .HasColumnName("FINAL_STATUS")
                        .HasColumnType("INTEGER");

                    // IsRequired makes the column NOT NULL. An empty string still passes, because
                    // only NULL is rejected.
                    b.Property<string>("FromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("FROM_EMAIL")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("FromName")
                        .HasMaxLength(500)
                        .HasColumnName("FROM_NAME")
                        .HasColumnType("VARCHAR(500)");

                    // Store default 0 equals the CLR default, so leaving the property unset and
                    // setting it to 0 give the same stored result.
                    b.Property<int>("RetryCount")
                        .HasColumnName("RETRY_COUNT")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0);

                    // Nullable. A row can be archived without a send time, for example when
                    // FinalStatus records a failure, and the schema does not tie the two columns
                    // together.
                    b.Property<DateTime?>("SentAt")
                        .HasColumnName("SENT_AT")
                        .HasColumnType("TIMESTAMP");

                    // Required, with a limit of 1000 characters.
                    b.Property<string>("Subject")
                        .IsRequired()
                        .HasMaxLength(1000)
                        .HasColumnName("SUBJECT")
                        .HasColumnType("VARCHAR(1000)");

                    // Required. The 2000-character limit applies to the whole string, however many
                    // recipients it lists.
                    b.Property<string>("ToEmail")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnName("TO_EMAIL")
                        .HasColumnType("VARCHAR(2000)");

                    b.HasKey("Id");

                    // Each of the three indexes on this table covers a single column, so they help
                    // queries that filter or sort by archive time, by configuration, or by final
                    // status.
                    b.HasIndex("ArchivedAt")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_ARCHIVED_AT");

                    b.HasIndex("ConfigurationId")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_CONFIG_ID");

                    b.HasIndex("FinalStatus")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_STATUS");

                    // The table is named EMAIL_ARCHIVE, with no schema qualifier.
                    b.ToTable("EMAIL_ARCHIVE", (string)null);
                });

            // Stores mail server settings that EmailQueue and EmailArchive rows reference. Apart
            // from Name, DefaultFromEmail and SmtpHost, all text columns are nullable. The schema
            // enforces no link between AuthType and which credential columns (Username, Password
            // or the OAuth2 fields) are filled.
            modelBuilder.Entity("ElraRix.Data.EmailConfiguration",
                b =>
                {
                    // Identity key, generated by Firebird on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // AuthType and EncryptionType are plain INTEGER columns with no default or
                    // check constraint, so a property left unset stores 0.
                    b.Property<int>("AuthType")
                        .HasColumnName("AUTH_TYPE")
                        .HasColumnType("INTEGER");

                    // Defaults to the server time at insert. UpdatedAt below has the same default
                    // and is likewise not refreshed on update by anything in this model.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Required sender address of up to 500 characters. DefaultFromName beside it
                    // is optional.
                    b.Property<string>("DefaultFromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("DEFAULT_FROM_EMAIL")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("DefaultFromName")
                        .HasMaxLength(500)
                        .HasColumnName("DEFAULT_FROM_NAME")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("Description")
                        .HasMaxLength(1000)
                        .HasColumnName("DESCRIPTION")
                        .HasColumnType("VARCHAR(1000)");

                    b.Property<int>("EncryptionType")
                        .HasColumnName("ENCRYPTION_TYPE")
                        .HasColumnType("INTEGER");

                    // The store default false equals the CLR default, so the omitted-column rule
                    // and an explicit false give the same row. The index on this column is not
                    // unique, so nothing in the schema stops several configurations from being
                    // active at once.
                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    // Required, up to 200 characters. IX_EMAIL_CONFIG_NAME is not unique, so two
                    // configurations may share a name.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnName("NAME")
                        .HasColumnType("VARCHAR(200)");

                    // Token columns are capped at 2000 characters. A token longer than that is
                    // rejected by Firebird on save rather than truncated.
                    b.Property<string>("OAuth2AccessToken")
                        .HasMaxLength(2000)
                        .HasColumnName("OAUTH2_ACCESS_TOKEN")
                        .HasColumnType("VARCHAR(2000)");

                    b.Property<string>("OAuth2ClientId")
                        .HasMaxLength(500)
                        .HasColumnName("OAUTH2_CLIENT_ID")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("OAuth2ClientSecret")
                        .HasMaxLength(2000)
                        .HasColumnName("OAUTH2_CLIENT_SECRET")
                        .HasColumnType("VARCHAR(2000)");

                    b.Property<string>("OAuth2RefreshToken")
                        .HasMaxLength(2000)
                        .HasColumnName("OAUTH2_REFRESH_TOKEN")
                        .HasColumnType("VARCHAR(2000)");

                    // Nullable. A configuration that has never obtained a token simply leaves this
                    // NULL.
                    b.Property<DateTime?>("OAuth2TokenExpiresAt")
                        .HasColumnName("OAUTH2_TOKEN_EXPIRES_AT")
                        .HasColumnType("TIMESTAMP");

                    // Stored as an ordinary VARCHAR of up to 2000 characters.
                    b.Property<string>("Password")
                        .HasMaxLength(2000)
                        .HasColumnName("PASSWORD")
                        .HasColumnType("VARCHAR(2000)");

                    // Required host name, up to 500 characters.
                    b.Property<string>("SmtpHost")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("SMTP_HOST")
                        .HasColumnType("VARCHAR(500)");

                    // No default and no range check. An unset port stores 0, and values outside 1
                    // to 65535 are accepted by the schema.
                    b.Property<int>("SmtpPort")
                        .HasColumnName("SMTP_PORT")
                        .HasColumnType("INTEGER");

                    // Default 30. Because the CLR default is 0, a new configuration left at 0 is
                    // inserted with 30.
                    b.Property<int>("TimeoutSeconds")
                        .HasColumnName("TIMEOUT_SECONDS")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(30);

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnName("UPDATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Username")
                        .HasMaxLength(500)
                        .HasColumnName("USERNAME")
                        .HasColumnType("VARCHAR(500)");

                    // Identity primary key. EmailQueue and EmailArchive reference it through
                    // CONFIGURATION_ID.
                    b.HasKey("Id");

                    // Non-unique indexes on IsActive and Name support lookups by flag or by name
                    // without enforcing any uniqueness.
                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_EMAIL_CONFIG_IS_ACTIVE");

                    b.HasIndex("Name")
                        .HasDatabaseName("IX_EMAIL_CONFIG_NAME");

                    b.ToTable("EMAIL_CONFIGURATION", (string)null);
                });

            // Stores messages waiting to be sent, together with their scheduling and retry state
            // in Status, Priority, ScheduledAt, NextRetryAt, RetryCount, MaxRetries, LastAttemptAt
            // and LastError. The composite IX_EMAIL_QUEUE_SEND_ORDER index is laid out for
            // selecting rows by status, then priority, then next retry time.
            modelBuilder.Entity("ElraRix.Data.EmailQueue",
                b =>
                {
                    // Identity key, generated by Firebird on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Unbounded text with no format check, the same as the archive's attachment
                    // column.
                    b.Property<string>("AttachmentsJson")
                        .HasColumnName("ATTACHMENTS_JSON")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("BccEmail")
                        .HasMaxLength(2000)
                        .HasColumnName("BCC_EMAIL")
                        .HasColumnType("VARCHAR(2000)");

                    b.Property<string>("BodyHtml")
                        .HasColumnName("BODY_HTML")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("BodyText")
                        .HasColumnName("BODY_TEXT")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("CcEmail")
                        .HasMaxLength(2000)
                        .HasColumnName("CC_EMAIL")
                        .HasColumnType("VARCHAR(2000)");

                    // Nullable foreign key. Deleting the referenced configuration sets it to NULL
                    // instead of removing the queued row.
                    b.Property<int?>("ConfigurationId")
                        .HasColumnName("CONFIGURATION_ID")
                        .HasColumnType("INTEGER");

                    // Unlike the archive's CreatedAt, this column defaults to the server time. A
                    // new entity whose CreatedAt is still DateTime's default is inserted without
                    // the column and receives CURRENT_TIMESTAMP.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("FromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("FROM_EMAIL")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("FromName")
                        .HasMaxLength(500)
                        .HasColumnName("FROM_NAME")
                        .HasColumnType("VARCHAR(500)");

                    // Nullable. A row that has never been attempted keeps NULL here and in
                    // LastError.
                    b.Property<DateTime?>("LastAttemptAt")
                        .HasColumnName("LAST_ATTEMPT_AT")
                        .HasColumnType("TIMESTAMP");

                    b.Property<string>("LastError")
                        .HasMaxLength(2000)
                        .HasColumnName("LAST_ERROR")
                        .HasColumnType("VARCHAR(2000)");

                    // Default 10. A row inserted with RetryCount and MaxRetries both left at 0
                    // stores RETRY_COUNT 0 and MAX_RETRIES 10. No check constraint relates the two
                    // columns, so the schema accepts a RetryCount above MaxRetries.
                    b.Property<int>("MaxRetries")
                        .HasColumnName("MAX_RETRIES")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(10);

                    // Nullable. In an ascending ORDER BY on the send-order columns, Firebird
                    // places a NULL NextRetryAt before dated rows that share the same status and
                    // priority.
                    b.Property<DateTime?>("NextRetryAt")
                        .HasColumnName("NEXT_RETRY_AT")
                        .HasColumnType("TIMESTAMP");

                    // No default. An unset priority stores 0.
                    b.Property<int>("Priority")
                        .HasColumnName("PRIORITY")
                        .HasColumnType("INTEGER");

                    // Default 0, equal to the CLR default.
                    b.Property<int>("RetryCount")
                        .HasColumnName("RETRY_COUNT")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0);

                    // Nullable. The schema allows NULL, so a row is not required to carry a
                    // scheduled time.
                    b.Property<DateTime?>("ScheduledAt")
                        .HasColumnName("SCHEDULED_AT")
                        .HasColumnType("TIMESTAMP");

                    b.Property<DateTime?>("SentAt")
                        .HasColumnName("SENT_AT")
                        .HasColumnType("TIMESTAMP");

                    // No default, so a new entity's Status is stored exactly as set, 0 when
                    // untouched.
                    b.Property<int>("Status")
                        .HasColumnName("STATUS")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Subject")
                        .IsRequired()
                        .HasMaxLength(1000)
                        .HasColumnName("SUBJECT")
                        .HasColumnType("VARCHAR(1000)");

                    b.Property<string>("ToEmail")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnName("TO_EMAIL")
                        .HasColumnType("VARCHAR(2000)");

                    // Identity primary key.
                    b.HasKey("Id");

                    b.HasIndex("ConfigurationId")
                        .HasDatabaseName("IX_EMAIL_QUEUE_CONFIG_ID");

                    b.HasIndex("CreatedAt")
                        .HasDatabaseName("IX_EMAIL_QUEUE_CREATED_AT");

                    // This single-column Status index covers the same leading column as the
                    // composite index that follows.
                    b.HasIndex("Status")
                        .HasDatabaseName("IX_EMAIL_QUEUE_STATUS");

                    // Column order matters. The index can serve filters on Status alone, on Status
                    // with Priority, or on all three columns, and it can order by Priority and
                    // then NextRetryAt within one status. A filter on Priority or NextRetryAt
                    // alone cannot seek through it.
                    b.HasIndex("Status", "Priority", "NextRetryAt")
                        .HasDatabaseName("IX_EMAIL_QUEUE_SEND_ORDER");

                    // The table is named EMAIL_QUEUE, with no schema qualifier.
                    b.ToTable("EMAIL_QUEUE", (string)null);
                });

            // Keeps each license as encrypted text. ApplicationType, expiration date, LicenseId
            // and licensee name sit beside it as plain columns. Unlike the other entities, it
            // lives in the Entities namespace, and its string name must match that full name.
            modelBuilder.Entity("ElraRix.Data.Entities.LicenseStorage",
                b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // A plain INTEGER with no default, so 0 is stored when it is unset.
                    b.Property<int>("ApplicationType")
                        .HasColumnName("APPLICATION_TYPE")
                        .HasColumnType("INTEGER");

                    // Required, unbounded text. An empty string passes the NOT NULL rule.
                    b.Property<string>("EncryptedLicense")
                        .IsRequired()
                        .HasColumnName("ENCRYPTED_LICENSE")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    // Non-nullable and without a default. An unset value is stored as 0001-01-01.
                    b.Property<DateTime>("ExpirationDate")
                        .HasColumnName("EXPIRATION_DATE")
                        .HasColumnType("TIMESTAMP");

                    // Nullable. It stays NULL until code writes a time.
                    b.Property<DateTime?>("LastUsedAt")
                        .HasColumnName("LAST_USED_AT")
                        .HasColumnType("TIMESTAMP");

                    // Required, up to 36 characters, with a unique index.
                    b.Property<string>("LicenseId")
                        .IsRequired()
                        .HasMaxLength(36)
                        .HasColumnName("LICENSE_ID")
                        .HasColumnType("VARCHAR(36)");

                    b.Property<string>("LicenseeName")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("LICENSEE_NAME")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<DateTime>("StoredAt")
                        .HasColumnName("STORED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    // Unique index. Inserting a second row with the same LicenseId fails with a
                    // unique-key violation, so storing a license that is already present means
                    // updating the existing row.
                    b.HasIndex("LicenseId")
                        .IsUnique()
                        .HasDatabaseName("IX_LICENSE_STORAGE_LICENSE_ID");

                    // The table is named LICENSE_STORAGE, with no schema qualifier.
                    b.ToTable("LICENSE_STORAGE", (string)null);
                });

            // Stores authentication profiles. Each profile can own many KsefSessionToken rows,
            // which the database deletes together with it. Certificate and PrivateKey are
            // unbounded text; KsefToken and PrivateKeyPassword have length limits.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials",
                b =>
                {
                    // Identity key. KsefSessionToken.CredentialsId references it.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // This flag and RememberCredentials have no store default, so EF Core always
                    // writes the entity's value, false when unset.
                    b.Property<bool>("AllowAutoReauthorization")
                        .HasColumnName("ALLOW_AUTO_REAUTHORIZATION")
                        .HasColumnType("BOOLEAN");

                    // The property name differs from the column name AUTH_TYPE. Raw SQL must use
                    // the column name, while LINQ uses the property.
                    b.Property<int>("AuthenticationType")
                        .HasColumnName("AUTH_TYPE")
                        .HasColumnType("INTEGER");

                    // Unbounded text. It is nullable, as are PrivateKey and KsefToken, so the
                    // schema allows a profile with none of them filled.
                    b.Property<string>("Certificate")
                        .HasColumnName("CERTIFICATE")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // The default false equals the CLR default. The index on this column is not
                    // unique, so several profiles may be active together.
                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<string>("KsefToken")
                        .HasMaxLength(2000)
                        .HasColumnName("KSEF_TOKEN")
                        .HasColumnType("VARCHAR(2000)");

                    // Unbounded text. The separate password column beside it is limited to 500
                    // characters.
                    b.Property<string>("PrivateKey")
                        .HasColumnName("PRIVATE_KEY")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("PrivateKeyPassword")
                        .HasMaxLength(500)
                        .HasColumnName("PRIVATE_KEY_PASSWORD")
                        .HasColumnType("VARCHAR(500)");

                    // Required, up to 100 characters. The ProfileName index is not unique, so
                    // duplicate profile names are allowed.
                    b.Property<string>("ProfileName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnName("PROFILE_NAME")
                        .HasColumnType("VARCHAR(100)");

                    b.Property<bool>("RememberCredentials")
                        .HasColumnName("REMEMBER_CREDENTIALS")
                        .HasColumnType("BOOLEAN");

                    // Defaults to the server time at insert only.
                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnName("UPDATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Identity primary key.
                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");

                    b.HasIndex("ProfileName")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");

                    // This ToTable call passes no schema argument, unlike most entities here.
                    b.ToTable("KSEF_AUTH_CREDENTIALS");
                });

            // Stores bank accounts for a seller. Each row must belong to one
            // KsefSellerConfiguration through SellerConfigurationId, and the cascade rule in the
            // second pass deletes a seller's accounts together with it.
            modelBuilder.Entity("ElraRix.Data.KsefBankAccount",
                b =>
                {
                    // Identity key, generated by Firebird on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Default false. The index on SellerConfigurationId and IsDefault is not
                    // unique, so the schema allows more than one default account for the same
                    // seller.
                    b.Property<bool>("IsDefault")
                        .HasColumnName("IS_DEFAULT")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<string>("NazwaBanku")
                        .HasMaxLength(256)
                        .HasColumnName("NAZWA_BANKU")
                        .HasColumnType("VARCHAR(256)");

                    // Required, up to 34 characters.
                    b.Property<string>("NrRB")
                        .IsRequired()
                        .HasMaxLength(34)
                        .HasColumnName("NR_RB")
                        .HasColumnType("VARCHAR(34)");

                    // Optional description, up to 256 characters, as is NazwaBanku.
                    b.Property<string>("OpisRachunku")
                        .HasMaxLength(256)
                        .HasColumnName("OPIS_RACHUNKU")
                        .HasColumnType("VARCHAR(256)");

                    // A nullable INTEGER, so it can hold NULL as well as any int.
                    b.Property<int?>("RachunekWlasnyBanku")
                        .HasColumnName("RACHUNEK_WLASNY_BANKU")
                        .HasColumnType("INTEGER");

                    // Up to 11 characters, optional.
                    b.Property<string>("SWIFT")
                        .HasMaxLength(11)
                        .HasColumnName("SWIFT")
                        .HasColumnType("VARCHAR(11)");

                    // Non-nullable. The required relationship in the second pass makes it a
                    // foreign key to KSEF_SELLER_CONFIGURATION.ID.
                    b.Property<int>("SellerConfigurationId")
                        .HasColumnName("SELLER_CONFIGURATION_ID")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // Index on the seller key alone, for loading one seller's accounts.
                    b.HasIndex("SellerConfigurationId")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_SELLER_ID");

                    // The composite index lets a lookup of a seller's default account seek on both
                    // columns.
                    b.HasIndex("SellerConfigurationId", "IsDefault")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_DEFAULT");

                    // The table is named KSEF_BANK_ACCOUNT, with no schema qualifier.
                    b.ToTable("KSEF_BANK_ACCOUNT", (string)null);
                });

            // Configuration rows holding ContextType, Environment, InternalId, Nip and an IsActive
            // flag. This entity has no relationships, and its ToTable call passes no schema
            // argument.
            modelBuilder.Entity("ElraRix.Data.KsefConfiguration",
                b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // ContextType and Environment are plain INTEGER columns with no default or
                    // check constraint. Unset values store 0.
                    b.Property<int>("ContextType")
                        .HasColumnName("CONTEXT_TYPE")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<int>("Environment")
                        .HasColumnName("ENVIRONMENT")
                        .HasColumnType("INTEGER");

                    // Optional, up to 100 characters.
                    b.Property<string>("InternalId")
                        .HasMaxLength(100)
                        .HasColumnName("INTERNAL_ID")
                        .HasColumnType("VARCHAR(100)");

                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    // Nullable here, with a limit of 20 characters. The Nip column in
                    // KSEF_SELLER_CONFIGURATION, by contrast, is required.
                    b.Property<string>("Nip")
                        .HasMaxLength(20)
                        .HasColumnName("NIP")
                        .HasColumnType("VARCHAR(20)");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnName("UPDATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    // The index on IsActive is not unique, so nothing in the schema limits how
                    // many rows are active.
                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_CONFIGURATION_IS_ACTIVE");

                    b.ToTable("KSEF_CONFIGURATION");
                });

            // Logs processing errors for files, with message, details, severity, source type, file
            // name and path, and an acknowledgement flag and time. It is the only entity here with
            // a 64-bit key.
            modelBuilder.Entity("ElraRix.Data.KsefInvoiceProcessingError",
                b =>
                {
                    // A BIGINT identity column. Unlike the 32-bit keys elsewhere, it is not capped
                    // at 2,147,483,647 rows over the table's lifetime.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("BIGINT")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Nullable. No check constraint ties it to IsAcknowledged, so the schema
                    // allows a flag without a time or a time without the flag.
                    b.Property<DateTime?>("AcknowledgedAt")
                        .HasColumnName("ACKNOWLEDGED_AT")
                        .HasColumnType("TIMESTAMP");

                    b.Property<string>("ErrorDetails")
                        .HasColumnName("ERROR_DETAILS")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    // Required, unbounded text. ErrorDetails beside it is optional.
                    b.Property<string>("ErrorMessage")
                        .IsRequired()
                        .HasColumnName("ERROR_MESSAGE")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    // Defaults to the server time at insert. The ErrorTime index supports queries
                    // by time range.
                    b.Property<DateTime>("ErrorTime")
                        .HasColumnName("ERROR_TIME")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // The file name is required, up to 500 characters. The path is optional and
                    // allows up to 2000.
                    b.Property<string>("FileName")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("FILE_NAME")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("FilePath")
                        .HasMaxLength(2000)
                        .HasColumnName("FILE_PATH")
                        .HasColumnType("VARCHAR(2000)");

                    // Default false, equal to the CLR default. It is indexed so that rows can be
                    // filtered by whether they have been acknowledged.
                    b.Property<bool>("IsAcknowledged")
                        .HasColumnName("IS_ACKNOWLEDGED")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnName("NOTES")
                        .HasColumnType("VARCHAR(2000)");

                    // Severity is stored as free text of up to 20 characters, not as a number, and
                    // is not checked against a fixed list.
                    b.Property<string>("Severity")
                        .HasMaxLength(20)
                        .HasColumnName("SEVERITY")
                        .HasColumnType("VARCHAR(20)");

                    // Required, up to 50 characters. IX_KSEF_PROC_ERROR_SOURCE indexes it.
                    b.Property<string>("SourceType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnName("SOURCE_TYPE")
                        .HasColumnType("VARCHAR(50)");

                    b.HasKey("Id");

                    b.HasIndex("ErrorTime")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_TIME");

                    b.HasIndex("IsAcknowledged")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_ACKNOWLEDGED");

                    b.HasIndex("SourceType")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_SOURCE");

                    // The table is named KSEF_INVOICE_PROCESSING_ERROR, with no schema qualifier.
                    b.ToTable("KSEF_INVOICE_PROCESSING_ERROR", (string)null);
                });

            // Stores sessions, each identified by a unique SessionReference. It holds an
            // encryption key and method, an optional access token, an invoice count, open and
            // close times, and an IsActive flag that defaults to true.
            modelBuilder.Entity("ElraRix.Data.KsefInvoiceSession",
                b =>
                {
                    // Identity key, generated by Firebird on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Limited to 2048 characters here, whereas KsefSessionToken stores its access
                    // token as unbounded text.
                    b.Property<string>("AccessToken")
                        .HasMaxLength(2048)
                        .HasColumnName("ACCESS_TOKEN")
                        .HasColumnType("VARCHAR(2048)");

                    // Nullable. No check constraint ties it to IsActive.
                    b.Property<DateTime?>("ClosedAt")
                        .HasColumnName("CLOSED_AT")
                        .HasColumnType("TIMESTAMP");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Required, up to 512 characters.
                    b.Property<string>("EncryptionKey")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnName("ENCRYPTION_KEY")
                        .HasColumnType("VARCHAR(512)");

                    b.Property<string>("EncryptionMethod")
                        .HasMaxLength(50)
                        .HasColumnName("ENCRYPTION_METHOD")
                        .HasColumnType("VARCHAR(50)");

                    // Default 0, equal to the CLR default. The schema does not keep this count in
                    // step with any other table.
                    b.Property<int>("InvoicesCount")
                        .HasColumnName("INVOICES_COUNT")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0);

                    // The store default is true while the CLR default is false. EF Core therefore
                    // leaves this column out of an INSERT whenever the entity holds false, so a
                    // new session saved with IsActive = false is stored as true. Only a later
                    // UPDATE can write false.
                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(true);

                    b.Property<string>("Notes")
                        .HasMaxLength(1000)
                        .HasColumnName("NOTES")
                        .HasColumnType("VARCHAR(1000)");

                    // Required, up to 128 characters, and unique through the index below.
                    b.Property<string>("SessionReference")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnName("SESSION_REFERENCE")
                        .HasColumnType("VARCHAR(128)");

                    b.HasKey("Id");

                    // Non-unique indexes on CreatedAt and IsActive support ordering by creation
                    // and filtering active sessions.
                    b.HasIndex("CreatedAt")
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_CREATED");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_ACTIVE");

                    // Unique index. Saving a second session with an existing reference fails with
                    // a unique-key violation.
                    b.HasIndex("SessionReference")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_REF");

                    // The table is named KSEF_INVOICE_SESSION, with no schema qualifier.
                    b.ToTable("KSEF_INVOICE_SESSION", (string)null);
                });

            // Stores certificate profiles: the certificate and private key as unbounded text,
            // descriptive fields such as subject, thumbprint, issuer and serial number, and an
            // optional validity window. It uses the same active-flag pattern as the other
            // configuration tables.
            modelBuilder.Entity("ElraRix.Data.KsefOfflineCertificateConfiguration",
                b =>
                {
                    // Identity key, generated by Firebird on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Certificate")
                        .HasColumnName("CERTIFICATE")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("CertificateSubject")
                        .HasMaxLength(500)
                        .HasColumnName("CERTIFICATE_SUBJECT")
                        .HasColumnType("VARCHAR(500)");

                    // Up to 100 characters. The thumbprint index is not unique, so the same
                    // certificate may be stored under several profiles.
                    b.Property<string>("CertificateThumbprint")
                        .HasMaxLength(100)
                        .HasColumnName("CERTIFICATE_THUMBPRINT")
                        .HasColumnType("VARCHAR(100)");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Description")
                        .HasMaxLength(500)
                        .HasColumnName("DESCRIPTION")
                        .HasColumnType("VARCHAR(500)");

                    // Default false. The schema allows several active rows.
                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<string>("Issuer")
                        .HasMaxLength(500)
                        .HasColumnName("ISSUER")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("PrivateKey")
                        .HasColumnName("PRIVATE_KEY")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("PrivateKeyPassword")
                        .HasMaxLength(500)
                        .HasColumnName("PRIVATE_KEY_PASSWORD")
                        .HasColumnType("VARCHAR(500)");

                    // Required, up to 100 characters, and not covered by any unique index.
                    b.Property<string>("ProfileName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnName("PROFILE_NAME")
                        .HasColumnType("VARCHAR(100)");

                    b.Property<string>("SerialNumber")
                        .HasMaxLength(100)
                        .HasColumnName("SERIAL_NUMBER")
                        .HasColumnType("VARCHAR(100)");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnName("UPDATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // ValidFrom and ValidTo are both nullable. No check constraint requires
                    // ValidFrom to come before ValidTo.
                    b.Property<DateTime?>("ValidFrom")
                        .HasColumnName("VALID_FROM")
                        .HasColumnType("TIMESTAMP");

                    b.Property<DateTime?>("ValidTo")
                        .HasColumnName("VALID_TO")
                        .HasColumnType("TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("CertificateThumbprint")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_THUMBPRINT");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_IS_ACTIVE");

                    // The index on ValidTo supports finding certificates by expiry time.
                    b.HasIndex("ValidTo")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_VALID_TO");

                    // The table is named KSEF_OFFLINE_CERTIFICATE_CONFIG, with no schema
                    // qualifier.
                    b.ToTable("KSEF_OFFLINE_CERTIFICATE_CONFIG", (string)null);
                });

            // Stores one row per sale document. It holds buyer and invoice data, processing
            // status, many optional KSEF_* columns with numbers, dates, status, XML and UPO data,
            // and an error message. The key is a GUID rather than an identity column.
            modelBuilder.Entity("ElraRix.Data.KsefSale",
                b =>
                {
                    // Stored as 16 raw bytes in a CHAR(16) OCTETS column. ValueGeneratedOnAdd
                    // without an identity annotation means EF Core creates a new Guid on the
                    // client when the key is still Guid.Empty at insert.
                    b.Property<Guid>("IdKsefSale")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID_KSEF_SALE")
                        .HasColumnType("CHAR(16) CHARACTER SET OCTETS");

                    // The nullable timestamps in this entity (AcceptedTime, SentTime and the
                    // KSEF_* dates) stay NULL until code writes them. None has a default.
                    b.Property<DateTime?>("AcceptedTime")
                        .HasColumnName("ACCEPTED_TIME")
                        .HasColumnType("TIMESTAMP");

                    b.Property<string>("BuyerName")
                        .HasMaxLength(500)
                        .HasColumnName("BUYER_NAME")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("BuyerVatId")
                        .HasMaxLength(50)
                        .HasColumnName("BUYER_VAT_ID")
                        .HasColumnType("VARCHAR(50)");

                    // Defaults to the server time at insert and is indexed for ordering by
                    // creation.
                    b.Property<DateTime>("CreateTime")
                        .HasColumnName("CREATE_TIME")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Optional, up to 2000 characters. A longer error text must be shortened
                    // before saving, or the insert fails.
                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnName("ERROR_MESSAGE")
                        .HasColumnType("VARCHAR(2000)");

                    b.Property<DateTime?>("InvoiceIssueDate")
                        .HasColumnName("INVOICE_ISSUE_DATE")
                        .HasColumnType("TIMESTAMP");

                    // Optional, up to 100 characters. IX_KSEF_SALE_INVOICE_NUMBER is not unique,
                    // so the schema allows the same invoice number on several rows.
                    b.Property<string>("InvoiceNumber")
                        .HasMaxLength(100)
                        .HasColumnName("INVOICE_NUMBER")
                        .HasColumnType("VARCHAR(100)");

                    b.Property<DateTime?>("KsefAcquisitionDate")
                        .HasColumnName("KSEF_ACQUISITION_DATE")
                        .HasColumnType("TIMESTAMP");

                    b.Property<string>("KsefInvoiceHash")
                        .HasMaxLength(100)
                        .HasColumnName("KSEF_INVOICE_HASH")
                        .HasColumnType("VARCHAR(100)");

                    b.Property<DateTime?>("KsefInvoicingDate")
                        .HasColumnName("KSEF_INVOICING_DATE")
                        .HasColumnType("TIMESTAMP");

                    b.Property<string>("KsefInvoicingMode")
                        .HasMaxLength(20)
                        .HasColumnName("KSEF_INVOICING_MODE")
                        .HasColumnType("VARCHAR(20)");

                    b.Property<string>("KsefNumber")
                        .HasMaxLength(50)
                        .HasColumnName("KSEF_NUMBER")
                        .HasColumnType("VARCHAR(50)");

                    // The column name is KSEF_PERMANENTSTORAGE_DATE, with no underscore between
                    // the two words that follow KSEF. Raw SQL must use that exact spelling.
                    b.Property<DateTime?>("KsefPermanentStorageDate")
                        .HasColumnName("KSEF_PERMANENTSTORAGE_DATE")
                        .HasColumnType("TIMESTAMP");

                    // This column and the session reference below are limited to 128 characters,
                    // matching the reference columns in KSEF_INVOICE_SESSION and
                    // KSEF_SESSION_TOKEN.
                    b.Property<string>("KsefRefNumber")
                        .HasMaxLength(128)
                        .HasColumnName("KSEF_REF_NUMBER")
                        .HasColumnType("VARCHAR(128)");

                    b.Property<string>("KsefSessionRefNumber")
                        .HasMaxLength(128)
                        .HasColumnName("KSEF_SESSION_REF_NUMBER")
                        .HasColumnType("VARCHAR(128)");

                    // A nullable SMALLINT that maps to short?, so it holds NULL or a value from
                    // -32768 to 32767.
                    b.Property<short?>("KsefStatus")
                        .HasColumnName("KSEF_STATUS")
                        .HasColumnType("SMALLINT");

                    // The UPO and XML payloads are unbounded text. The UPO URL beside them is
                    // limited to 2048 characters.
                    b.Property<string>("KsefUpo")
                        .HasColumnName("KSEF_UPO")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<string>("KsefUpoUrl")
                        .HasMaxLength(2048)
                        .HasColumnName("KSEF_UPO_URL")
                        .HasColumnType("VARCHAR(2048)");

                    b.Property<string>("KsefXml")
                        .HasColumnName("KSEF_XML")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    // Default 0, equal to the CLR default. It is indexed so that rows can be
                    // selected by processing status.
                    b.Property<int>("ProcessingStatus")
                        .HasColumnName("PROCESSING_STATUS")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0);

                    b.Property<DateTime?>("SentTime")
                        .HasColumnName("SENT_TIME")
                        .HasColumnType("TIMESTAMP");

                    // The primary key is the GUID column ID_KSEF_SALE rather than a column named
                    // ID.
                    b.HasKey("IdKsefSale");

                    b.HasIndex("CreateTime")
                        .HasDatabaseName("IX_KSEF_SALE_CREATE_TIME");

                    b.HasIndex("InvoiceNumber")
                        .HasDatabaseName("IX_KSEF_SALE_INVOICE_NUMBER");

                    b.HasIndex("ProcessingStatus")
                        .HasDatabaseName("IX_KSEF_SALE_PROCESSING_STATUS");

                    // The index on SentTime supports queries by send time. Firebird can also use
                    // it to find rows with a NULL SentTime.
                    b.HasIndex("SentTime")
                        .HasDatabaseName("IX_KSEF_SALE_SENT_TIME");

                    // The table is named KSEF_SALE, with no schema qualifier.
                    b.ToTable("KSEF_SALE", (string)null);
                });

            // Stores plugin entries, each with a required assembly path and class name, optional
            // JSON settings, a version, enable and built-in flags, and a priority. PluginName is
            // unique, and enabled plugins can be read in priority order through a composite index.
            modelBuilder.Entity("ElraRix.Data.KsefScannerPluginConfiguration",
                b =>
                {
                    // Identity key, generated by Firebird on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Both the assembly path and the class name are required, each up to 500
                    // characters.
                    b.Property<string>("AssemblyPath")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("ASSEMBLY_PATH")
                        .HasColumnType("VARCHAR(500)");

                    b.Property<string>("ClassName")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("CLASS_NAME")
                        .HasColumnType("VARCHAR(500)");

                    // Unbounded text with no JSON validation in the schema.
                    b.Property<string>("ConfigurationJson")
                        .HasColumnName("CONFIGURATION_JSON")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Description")
                        .HasMaxLength(500)
                        .HasColumnName("DESCRIPTION")
                        .HasColumnType("VARCHAR(500)");

                    // No store default, so EF Core writes the entity's value, false when unset.
                    b.Property<bool>("IsBuiltIn")
                        .HasColumnName("IS_BUILT_IN")
                        .HasColumnType("BOOLEAN");

                    // Default false. A newly inserted plugin row is disabled unless code sets the
                    // flag.
                    b.Property<bool>("IsEnabled")
                        .HasColumnName("IS_ENABLED")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<string>("PluginName")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnName("PLUGIN_NAME")
                        .HasColumnType("VARCHAR(100)");

                    // Default 100, while the CLR default is 0. A new row saved with Priority left
                    // at 0 is stored with 100, so a priority of 0 can only be written by an
                    // UPDATE.
                    b.Property<int>("Priority")
                        .HasColumnName("PRIORITY")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(100);

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnName("UPDATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Version")
                        .HasMaxLength(50)
                        .HasColumnName("VERSION")
                        .HasColumnType("VARCHAR(50)");

                    b.HasKey("Id");

                    // Unique index. Registering a second plugin with the same name fails with a
                    // unique-key violation.
                    b.HasIndex("PluginName")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_NAME");

                    // Leading on IsEnabled lets a query seek to enabled rows and read them in
                    // Priority order from the same index.
                    b.HasIndex("IsEnabled", "Priority")
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY");

                    // The table is named KSEF_SCANNER_PLUGIN_CONFIG, with no schema qualifier.
                    b.ToTable("KSEF_SCANNER_PLUGIN_CONFIG", (string)null);
                });

            // Stores seller profiles with names, registration numbers, main and correspondence
            // addresses, up to three e-mail addresses and phone numbers, and three footer texts.
            // Only AdresL1, KodKraju, Nazwa and Nip are required. Each profile can own many
            // KsefBankAccount rows, which are deleted together with it.
            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration",
                b =>
                {
                    // Identity key. KsefBankAccount.SellerConfigurationId references it.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Correspondence address lines, both optional, up to 512 characters each.
                    b.Property<string>("AdresKorespL1")
                        .HasMaxLength(512)
                        .HasColumnName("ADRES_KORESP_L1")
                        .HasColumnType("VARCHAR(512)");

                    b.Property<string>("AdresKorespL2")
                        .HasMaxLength(512)
                        .HasColumnName("ADRES_KORESP_L2")
                        .HasColumnType("VARCHAR(512)");

                    // The first address line is required. The second line, AdresL2, is optional.
                    b.Property<string>("AdresL1")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnName("ADRES_L1")
                        .HasColumnType("VARCHAR(512)");

                    b.Property<string>("AdresL2")
                        .HasMaxLength(512)
                        .HasColumnName("ADRES_L2")
                        .HasColumnType("VARCHAR(512)");

                    // Short fixed limits apply: 9 characters for BDO, 13 for GLN and GLNKoresp, 10
                    // for KRS and 14 for REGON. A value one character longer is rejected on save.
                    b.Property<string>("BDO")
                        .HasMaxLength(9)
                        .HasColumnName("BDO")
                        .HasColumnType("VARCHAR(9)");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Email, Email2 and Email3 are separate optional columns of up to 256
                    // characters each. The schema does not check their format.
                    b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnName("EMAIL")
                        .HasColumnType("VARCHAR(256)");

                    b.Property<string>("Email2")
                        .HasMaxLength(256)
                        .HasColumnName("EMAIL2")
                        .HasColumnType("VARCHAR(256)");

                    b.Property<string>("Email3")
                        .HasMaxLength(256)
                        .HasColumnName("EMAIL3")
                        .HasColumnType("VARCHAR(256)");

                    b.Property<string>("GLN")
                        .HasMaxLength(13)
                        .HasColumnName("GLN")
                        .HasColumnType("VARCHAR(13)");

                    b.Property<string>("GLNKoresp")
                        .HasMaxLength(13)
                        .HasColumnName("GLN_KORESP")
                        .HasColumnType("VARCHAR(13)");

                    // Default false. The index on IsActive is not unique, so several seller
                    // profiles may be active.
                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<string>("KRS")
                        .HasMaxLength(10)
                        .HasColumnName("KRS")
                        .HasColumnType("VARCHAR(10)");

                    // Required, with a store default of "PL". A string's CLR default is null, so
                    // an entity with KodKraju left null is inserted without the column and the row
                    // gets "PL" instead of violating NOT NULL. An empty string is sent as is.
                    b.Property<string>("KodKraju")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnName("KOD_KRAJU")
                        .HasColumnType("VARCHAR(2)")
                        .HasDefaultValue("PL");

                    // Optional, also limited to 2 characters. It has no default, unlike KodKraju.
                    b.Property<string>("KodKrajuKoresp")
                        .HasMaxLength(2)
                        .HasColumnName("KOD_KRAJU_KORESP")
                        .HasColumnType("VARCHAR(2)");

                    // Required, up to 512 characters. PelnaNazwa below is optional and limited to
                    // 256.
                    b.Property<string>("Nazwa")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnName("NAZWA")
                        .HasColumnType("VARCHAR(512)");

                    // Required, up to 20 characters. IX_KSEF_SELLER_CONFIG_NIP is not unique, so
                    // several seller profiles may carry the same value.
                    b.Property<string>("Nip")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnName("NIP")
                        .HasColumnType("VARCHAR(20)");

                    b.Property<string>("NrEORI")
                        .HasMaxLength(256)
                        .HasColumnName("NR_EORI")
                        .HasColumnType("VARCHAR(256)");

                    b.Property<string>("PelnaNazwa")
                        .HasMaxLength(256)
                        .HasColumnName("PELNA_NAZWA")
                        .HasColumnType("VARCHAR(256)");

                    // Optional, up to 2 characters.
                    b.Property<string>("PrefiksPodatnika")
                        .HasMaxLength(2)
                        .HasColumnName("PREFIKS_PODATNIKA")
                        .HasColumnType("VARCHAR(2)");

                    b.Property<string>("REGON")
                        .HasMaxLength(14)
                        .HasColumnName("REGON")
                        .HasColumnType("VARCHAR(14)");

                    // A nullable INTEGER with no check constraint.
                    b.Property<int?>("StatusInfoPodatnika")
                        .HasColumnName("STATUS_INFO_PODATNIKA")
                        .HasColumnType("INTEGER");

                    // Three optional footer columns, each limited to 4000 characters.
                    b.Property<string>("StopkaFaktury1")
                        .HasMaxLength(4000)
                        .HasColumnName("STOPKA_FAKTURY_1")
                        .HasColumnType("VARCHAR(4000)");

                    b.Property<string>("StopkaFaktury2")
                        .HasMaxLength(4000)
                        .HasColumnName("STOPKA_FAKTURY_2")
                        .HasColumnType("VARCHAR(4000)");

                    b.Property<string>("StopkaFaktury3")
                        .HasMaxLength(4000)
                        .HasColumnName("STOPKA_FAKTURY_3")
                        .HasColumnType("VARCHAR(4000)");

                    // Telefon, Telefon2 and Telefon3 allow 16 characters each. Longer values are
                    // rejected on save.
                    b.Property<string>("Telefon")
                        .HasMaxLength(16)
                        .HasColumnName("TELEFON")
                        .HasColumnType("VARCHAR(16)");

                    b.Property<string>("Telefon2")
                        .HasMaxLength(16)
                        .HasColumnName("TELEFON2")
                        .HasColumnType("VARCHAR(16)");

                    b.Property<string>("Telefon3")
                        .HasMaxLength(16)
                        .HasColumnName("TELEFON3")
                        .HasColumnType("VARCHAR(16)");

                    // Defaults to the server time at insert only.
                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnName("UPDATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_IS_ACTIVE");

                    b.HasIndex("Nip")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_NIP");

                    // The table is named KSEF_SELLER_CONFIGURATION, with no schema qualifier.
                    b.ToTable("KSEF_SELLER_CONFIGURATION", (string)null);
                });

            // Stores access and refresh tokens as unbounded text, with a required expiry time for
            // each and an optional session reference. Each row must belong to one
            // KsefAuthenticationCredentials profile and is deleted together with it.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken",
                b =>
                {
                    // Identity key, generated by Firebird on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    // Both tokens are required, unbounded text, so token length is not limited by
                    // the schema.
                    b.Property<string>("AccessToken")
                        .IsRequired()
                        .HasColumnName("ACCESS_TOKEN")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    // Non-nullable with no default. An unset expiry is stored as 0001-01-01, the
                    // same as RefreshTokenExpiresAt.
                    b.Property<DateTime>("AccessTokenExpiresAt")
                        .HasColumnName("ACCESS_TOKEN_EXPIRES_AT")
                        .HasColumnType("TIMESTAMP");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Non-nullable foreign key to KSEF_AUTH_CREDENTIALS.ID, made required in the
                    // second pass.
                    b.Property<int>("CredentialsId")
                        .HasColumnName("CREDENTIALS_ID")
                        .HasColumnType("INTEGER");

                    // The store default is true while the CLR default is false. A new token entity
                    // saved with IsActive = false is therefore inserted without the column and
                    // stored as true; false can only be written by an update.
                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(true);

                    // Nullable. It stays NULL until code records a refresh.
                    b.Property<DateTime?>("LastRefreshedAt")
                        .HasColumnName("LAST_REFRESHED_AT")
                        .HasColumnType("TIMESTAMP");

                    b.Property<string>("RefreshToken")
                        .IsRequired()
                        .HasColumnName("REFRESH_TOKEN")
                        .HasColumnType("BLOB SUB_TYPE TEXT");

                    b.Property<DateTime>("RefreshTokenExpiresAt")
                        .HasColumnName("REFRESH_TOKEN_EXPIRES_AT")
                        .HasColumnType("TIMESTAMP");

                    b.Property<string>("SessionReferenceNumber")
                        .HasMaxLength(128)
                        .HasColumnName("SESSION_REFERENCE_NUMBER")
                        .HasColumnType("VARCHAR(128)");

                    b.HasKey("Id");

                    // Indexes on CredentialsId, IsActive and RefreshTokenExpiresAt support loading
                    // a profile's tokens, filtering active ones and finding tokens by refresh
                    // expiry.
                    b.HasIndex("CredentialsId")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_CREDENTIALS_ID");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_IS_ACTIVE");

                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    // This ToTable call passes no schema argument, like those of
                    // KsefAuthenticationCredentials and KsefConfiguration.
                    b.ToTable("KSEF_SESSION_TOKEN");
                });

            // Stores output settings: a required output folder and file name template, flags for
            // automatic generation and QR code inclusion, an optional application name and notes,
            // and an IsActive flag.
            modelBuilder.Entity("ElraRix.Data.KsefVisualizationConfiguration",
                b =>
                {
                    // A GUID key stored as 16 raw bytes. EF Core fills it on the client when it is
                    // still Guid.Empty at insert.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnName("ID")
                        .HasColumnType("CHAR(16) CHARACTER SET OCTETS");

                    b.Property<string>("AppName")
                        .HasMaxLength(200)
                        .HasColumnName("APP_NAME")
                        .HasColumnType("VARCHAR(200)");

                    // Default false, equal to the CLR default.
                    b.Property<bool>("AutoGenerate")
                        .HasColumnName("AUTO_GENERATE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnName("CREATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // Required, with a store default. An entity left with a null template is
                    // inserted without the column and receives the literal default text, braces
                    // included. The schema does not check the placeholder syntax.
                    b.Property<string>("FileNameTemplate")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnName("FILE_NAME_TEMPLATE")
                        .HasColumnType("VARCHAR(500)")
                        .HasDefaultValue("{ksef_number}.html");

                    // The store default is true while the CLR default is false. A new row saved
                    // with IncludeQrCode = false is therefore stored as true; only an update can
                    // write false.
                    b.Property<bool>("IncludeQrCode")
                        .HasColumnName("INCLUDE_QR_CODE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(true);

                    b.Property<bool>("IsActive")
                        .HasColumnName("IS_ACTIVE")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false);

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnName("NOTES")
                        .HasColumnType("VARCHAR(2000)");

                    // Required, up to 2000 characters. The schema does not check that the folder
                    // exists.
                    b.Property<string>("OutputFolder")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnName("OUTPUT_FOLDER")
                        .HasColumnType("VARCHAR(2000)");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnName("UPDATED_AT")
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    // The index on IsActive is not unique, so several visualization rows may be
                    // active.
                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_VISUALIZATION_CONFIG_IS_ACTIVE");

                    // The table is named KSEF_VISUALIZATION_CONFIG, with no schema qualifier.
                    b.ToTable("KSEF_VISUALIZATION_CONFIG", (string)null);
                });

            // The second pass reopens entities declared above to add foreign keys. The key columns
            // already exist by now, so only the constraints and navigations are recorded here.
            modelBuilder.Entity("ElraRix.Data.EmailArchive",
                b =>
                {
                    // This is an optional many-to-one relationship over the nullable
                    // ConfigurationId. When an EmailConfiguration row is deleted, the database
                    // sets CONFIGURATION_ID to NULL in the archive rows that referenced it, rather
                    // than deleting them or refusing the delete.
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailArchive")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.SetNull);

                    // Records Configuration as the reference navigation on the archive side. Its
                    // inverse collection, EmailArchive, is recorded on EmailConfiguration at the
                    // end.
                    b.Navigation("Configuration");
                });

            modelBuilder.Entity("ElraRix.Data.EmailQueue",
                b =>
                {
                    // Uses the same SET NULL rule as the archive. Queued messages whose
                    // configuration is deleted stay in EMAIL_QUEUE with a NULL CONFIGURATION_ID.
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailQueue")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.SetNull);

                    // Records Configuration as the reference navigation on the queue side.
                    b.Navigation("Configuration");
                });

            modelBuilder.Entity("ElraRix.Data.KsefBankAccount",
                b =>
                {
                    // This is a required relationship with cascade delete. Deleting a seller
                    // configuration makes the database remove all of its bank accounts, and an
                    // account cannot be saved without a valid SellerConfigurationId.
                    b.HasOne("ElraRix.Data.KsefSellerConfiguration", "SellerConfiguration")
                        .WithMany("BankAccounts")
                        .HasForeignKey("SellerConfigurationId")
                        .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    // Records SellerConfiguration as the reference navigation. Its inverse
                    // collection is BankAccounts.
                    b.Navigation("SellerConfiguration");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSessionToken",
                b =>
                {
                    // This is a required relationship with cascade delete. Removing a credentials
                    // profile also removes every session token stored for it, and a token whose
                    // CredentialsId matches no profile is rejected by the foreign key.
                    b.HasOne("ElraRix.Data.KsefAuthenticationCredentials", "Credentials")
                        .WithMany("SessionTokens")
                        .HasForeignKey("CredentialsId")
                        .OnDelete(Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    // Records Credentials as the reference navigation. Its inverse collection is
                    // SessionTokens.
                    b.Navigation("Credentials");
                });

            // The final pass records the collection navigations on the principal side. These two
            // collections are the inverses of the Configuration navigations on the archive and
            // queue.
            modelBuilder.Entity("ElraRix.Data.EmailConfiguration",
                b =>
                {
                    b.Navigation("EmailArchive");

                    b.Navigation("EmailQueue");
                });

            // SessionTokens is the inverse of KsefSessionToken.Credentials.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials",
                b =>
                {
                    b.Navigation("SessionTokens");
                });

            // BankAccounts is the inverse of KsefBankAccount.SellerConfiguration. It is the last
            // item recorded, so the finished model holds all four relationships from both ends.
            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration",
                b =>
                {
                    b.Navigation("BankAccounts");
                });
        }
    }
}
