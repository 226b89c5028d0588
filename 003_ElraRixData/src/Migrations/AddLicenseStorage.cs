/*
 * Adds a LICENSE_STORAGE table to a Firebird database through Entity Framework Core and records
 * the whole entity model that KsefDbContext maps once that table exists. The EF Core migrator
 * invokes Up and Down; they must stay mirror images. Up creates the table with an identity ID
 * primary key, then adds a unique index on LICENSE_ID, which must come second because the index
 * needs the table. Down drops the table, which takes its key, index and rows with it.
 * BuildTargetModel sends no SQL. It rebuilds every mapped entity, key, index and relationship so
 * EF Core can compare this migration's target model with the current model when later changes are
 * scaffolded.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using ElraRix.Data;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <summary>
    /// DbContext ties this migration to KsefDbContext, so it is applied only when that context is
    /// migrated. The Migration ID decides where it sorts among the other migrations. EF Core writes
    /// that ID into the migrations table once Up succeeds. Renaming the ID would make an
    /// already-migrated database treat this migration as new and run Up again, which fails because
    /// LICENSE_STORAGE already exists.
    /// </summary>
    [DbContext(typeof(KsefDbContext))]
    [Migration("20260124110742_AddLicenseStorage")]
    public class AddLicenseStorage : Migration
    {
        /// <summary>
        /// Runs when the database is migrated forward past this migration. The table is created
        /// first and the index second, because CreateIndex refers to a table and column that must
        /// already exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is an INTEGER identity column, so Firebird assigns it on insert.
            // ENCRYPTED_LICENSE is a text blob with no length limit. The VARCHAR columns reject
            // longer values: LICENSE_ID allows 36 characters, exactly the length of a hyphenated
            // GUID string (32 hex digits plus 4 hyphens), and LICENSEE_NAME allows 500. An insert
            // must supply ENCRYPTED_LICENSE, LICENSE_ID, LICENSEE_NAME, EXPIRATION_DATE and
            // APPLICATION_TYPE. It may leave out ID, STORED_AT (the database stamps
            // CURRENT_TIMESTAMP) and LAST_USED_AT, the only nullable column.
            migrationBuilder.CreateTable(
                name: "LICENSE_STORAGE",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn),
                    ENCRYPTED_LICENSE = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: false),
                    LICENSE_ID = table.Column<string>(type: "VARCHAR(36)", maxLength: 36, nullable: false),
                    LICENSEE_NAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    EXPIRATION_DATE = table.Column<DateTime>(type: "TIMESTAMP", nullable: false),
                    APPLICATION_TYPE = table.Column<int>(type: "INTEGER", nullable: false),
                    STORED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    LAST_USED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true)
                },
                constraints: table =>
                {
                    // Keys the table on the surrogate ID alone. The license's own identifier is
                    // kept unique by the separate index created next, not by this key.
                    table.PrimaryKey("PK_LICENSE_STORAGE", x => x.ID);
                });

            // Because the index is unique, inserting a second row whose LICENSE_ID matches an
            // existing row fails with a constraint violation. Code that stores a license a second
            // time therefore has to update the existing row instead of adding another. The index
            // name matches the HasDatabaseName in BuildTargetModel, so later model comparisons see
            // no difference.
            migrationBuilder.CreateIndex(
                name: "IX_LICENSE_STORAGE_LICENSE_ID",
                table: "LICENSE_STORAGE",
                column: "LICENSE_ID",
                unique: true);
        }

        /// <summary>
        /// Reverses Up when the database is migrated back below this migration. Dropping
        /// LICENSE_STORAGE also removes its primary key and the LICENSE_ID index, and every stored
        /// license row is lost; nothing is copied elsewhere first.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "LICENSE_STORAGE");
        }

        /// <summary>
        /// Describes the full model right after this migration: every entity of KsefDbContext, not
        /// just LicenseStorage. The entity blocks come first, then the relationship blocks, then
        /// the inverse navigations. Any entity named in a relationship must already be declared
        /// above it. If a property here disagrees with the columns Up creates, the next model
        /// comparison reports a change Up never made.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The model-wide identity strategy makes Firebird identity columns the default for
            // generated integer keys, and each identity key below repeats the same annotation.
            // MaxIdentifierLength 31 is the identifier limit EF Core applies when it derives names
            // for keys, indexes and constraints in this model.
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

            // Maps BACKGROUND_SERVICE_CONFIG. Unlike the other integer keys in this model, Id has
            // neither ValueGeneratedOnAdd nor the identity annotation. EF Core therefore generates
            // no value for it, and each insert must carry the ID chosen by the application.
            modelBuilder.Entity("ElraRix.Data.BackgroundServiceConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // The five interval columns hold seconds and each has a database default. A
                    // row inserted without them gets 60 for email sending, 300 for the scanner, 60
                    // for sender checks, 120 for sender sends and 300 for the UPO interval. For
                    // example, SCANNER_INTERVAL_SECONDS falls back to 300, five minutes.
                    b.Property<int>("EmailSendIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("EMAIL_SEND_INTERVAL_SECONDS")
                        .HasDefaultValue(60);

                    // CURRENT_TIMESTAMP is a column default, so it applies only when an insert
                    // leaves MODIFIED_AT out. An UPDATE keeps the stored value unless the code
                    // sets a new one.
                    b.Property<DateTime>("ModifiedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("MODIFIED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<int>("ScannerIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SCANNER_INTERVAL_SECONDS")
                        .HasDefaultValue(300);

                    b.Property<int>("SenderCheckIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SENDER_CHECK_INTERVAL_SECONDS")
                        .HasDefaultValue(60);

                    b.Property<int>("SenderSendIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SENDER_SEND_INTERVAL_SECONDS")
                        .HasDefaultValue(120);

                    b.Property<int>("SenderUpoIntervalSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SENDER_UPO_INTERVAL_SECONDS")
                        .HasDefaultValue(300);

                    b.HasKey("Id");

                    // Passing a null schema keeps the table in the database's default schema. The
                    // same applies to every ToTable call below with (string)null.
                    b.ToTable("BACKGROUND_SERVICE_CONFIG", (string)null);
                });

            // Maps EMAIL_ARCHIVE. It shares the message columns of EMAIL_QUEUE below but keeps
            // FinalStatus, ArchivedAt and ErrorMessage in place of the queue's Status, Priority,
            // schedule and retry-timing columns.
            modelBuilder.Entity("ElraRix.Data.EmailArchive", b =>
                {
                    // Identity key: Firebird assigns the ID when the row is inserted, and EF Core
                    // reads it back into the entity after SaveChanges. The other integer keys
                    // below with the same annotation behave the same way.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime>("ArchivedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ARCHIVED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // AttachmentsJson, BodyHtml and BodyText are text blobs with no length limit.
                    // The address and subject columns, by contrast, are bounded VARCHARs that the
                    // database refuses to overfill.
                    b.Property<string>("AttachmentsJson")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ATTACHMENTS_JSON");

                    // CC_EMAIL, BCC_EMAIL and TO_EMAIL each allow up to 2000 characters, while
                    // FROM_EMAIL and FROM_NAME stop at 500. A save with a longer value fails
                    // instead of being cut.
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

                    // Nullable so an archived message can outlive its EmailConfiguration. The
                    // relationship near the end uses SetNull, so deleting the configuration clears
                    // this column instead of deleting the archive row.
                    b.Property<int?>("ConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONFIGURATION_ID");

                    // Unlike ArchivedAt here and CreatedAt on EMAIL_QUEUE, this column has no
                    // database default. The value stored is whatever the entity carries when it is
                    // inserted.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("ERROR_MESSAGE");

                    // FinalStatus is a plain INTEGER with no default. The schema holds only the
                    // number, so any change to how the application numbers its statuses changes
                    // the meaning of rows already archived.
                    b.Property<int>("FinalStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("FINAL_STATUS");

                    // IsRequired makes FROM_EMAIL NOT NULL, like SUBJECT and TO_EMAIL below.
                    // FROM_NAME, CC, BCC and both bodies may be null.
                    b.Property<string>("FromEmail")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_EMAIL");

                    b.Property<string>("FromName")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FROM_NAME");

                    // A row inserted without RETRY_COUNT starts at 0.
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

                    // Three non-unique indexes, on ArchivedAt, ConfigurationId and FinalStatus.
                    // Each speeds filtering on its column and allows any number of equal values.
                    b.HasIndex("ArchivedAt")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_ARCHIVED_AT");

                    b.HasIndex("ConfigurationId")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_CONFIG_ID");

                    b.HasIndex("FinalStatus")
                        .HasDatabaseName("IX_EMAIL_ARCHIVE_STATUS");

                    b.ToTable("EMAIL_ARCHIVE", (string)null);
                });

            // Maps EMAIL_CONFIGURATION, the principal side of both the EMAIL_QUEUE and
            // EMAIL_ARCHIVE relationships configured near the end.
            modelBuilder.Entity("ElraRix.Data.EmailConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    // AuthType and EncryptionType below are stored as bare integers. Renumbering
                    // the values the application maps onto them would silently change what
                    // existing rows mean.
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

                    // A configuration inserted without IS_ACTIVE gets false. The schema does not
                    // limit how many rows may be active at once; the IS_ACTIVE index below only
                    // speeds filtering on it.
                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    // NAME is required and limited to 200 characters. Its index further down is
                    // not unique, so two configurations may have the same Name.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("VARCHAR(200)")
                        .HasColumnName("NAME");

                    // The OAuth2 token, client secret and password columns are plain VARCHAR(2000)
                    // strings. A value longer than 2000 characters is refused on save.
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

                    // Nullable: a configuration without an OAuth2 token leaves this empty.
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

                    // SMTP_PORT has no default, so the entity's value is always written.
                    // TIMEOUT_SECONDS below falls back to 30 when an insert leaves it out.
                    b.Property<int>("SmtpPort")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SMTP_PORT");

                    b.Property<int>("TimeoutSeconds")
                        .HasColumnType("INTEGER")
                        .HasColumnName("TIMEOUT_SECONDS")
                        .HasDefaultValue(30);

                    // Like CreatedAt, the default fills UPDATED_AT only on insert. Keeping it
                    // current on later edits is up to the code that saves the row.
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

                    b.HasIndex("Name")
                        .HasDatabaseName("IX_EMAIL_CONFIG_NAME");

                    b.ToTable("EMAIL_CONFIGURATION", (string)null);
                });

            // Maps EMAIL_QUEUE. Here CreatedAt has a database default, unlike
            // EMAIL_ARCHIVE.CreatedAt, so a queued row inserted without it is stamped with the
            // database clock.
            modelBuilder.Entity("ElraRix.Data.EmailQueue", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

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

                    // Nullable for the same reason as on the archive. With SetNull on delete,
                    // removing an EmailConfiguration leaves its queued messages in place with
                    // CONFIGURATION_ID cleared.
                    b.Property<int?>("ConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CONFIGURATION_ID");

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

                    // LastAttemptAt, NextRetryAt, ScheduledAt and SentAt are all nullable
                    // timestamps, so a freshly queued row can leave every one of them empty.
                    b.Property<DateTime?>("LastAttemptAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("LAST_ATTEMPT_AT");

                    b.Property<string>("LastError")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("LAST_ERROR");

                    // A queued row inserted without these columns starts with MAX_RETRIES 10 and
                    // RETRY_COUNT 0.
                    b.Property<int>("MaxRetries")
                        .HasColumnType("INTEGER")
                        .HasColumnName("MAX_RETRIES")
                        .HasDefaultValue(10);

                    b.Property<DateTime?>("NextRetryAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("NEXT_RETRY_AT");

                    // PRIORITY has no default and is the middle column of the send-order index
                    // below. Every insert writes the entity's own value.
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

                    // STATUS is a bare INTEGER with no default. It leads both
                    // IX_EMAIL_QUEUE_STATUS and the composite send-order index.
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

                    // The composite index is ordered Status, Priority, NextRetryAt. A query that
                    // filters on Status and sorts by Priority and then NextRetryAt can read rows
                    // in index order. A query on Priority or NextRetryAt alone cannot seek into
                    // it, because Status comes first.
                    b.HasIndex("Status", "Priority", "NextRetryAt")
                        .HasDatabaseName("IX_EMAIL_QUEUE_SEND_ORDER");

                    b.ToTable("EMAIL_QUEUE", (string)null);
                });

            // Model side of the table Up creates. Its column types, lengths, nullability, default
            // and unique LicenseId index must match Up exactly. This entity lives in
            // ElraRix.Data.Entities, unlike the others. The string has to equal the CLR type's
            // full name for EF Core to pair this snapshot entry with the entity.
            modelBuilder.Entity("ElraRix.Data.Entities.LicenseStorage", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    // ApplicationType is stored as a bare INTEGER with no default, so every insert
                    // writes the entity's value.
                    b.Property<int>("ApplicationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("APPLICATION_TYPE");

                    // Required text blob, matching the NOT NULL ENCRYPTED_LICENSE column in Up. It
                    // has no length limit, unlike LicenseId and LicenseeName.
                    b.Property<string>("EncryptedLicense")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ENCRYPTED_LICENSE");

                    b.Property<DateTime>("ExpirationDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("EXPIRATION_DATE");

                    // The only nullable property of this entity, mirroring LAST_USED_AT in Up.
                    b.Property<DateTime?>("LastUsedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("LAST_USED_AT");

                    // Required and capped at 36 characters, matching the VARCHAR(36) column.
                    // Together with the unique index below, two rows can never share a LicenseId.
                    b.Property<string>("LicenseId")
                        .IsRequired()
                        .HasMaxLength(36)
                        .HasColumnType("VARCHAR(36)")
                        .HasColumnName("LICENSE_ID");

                    b.Property<string>("LicenseeName")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("LICENSEE_NAME");

                    // Matches STORED_AT's CURRENT_TIMESTAMP default in Up. EF Core leaves out a
                    // property with a database default while it still holds the CLR default, so a
                    // StoredAt never assigned is stamped by the database.
                    b.Property<DateTime>("StoredAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("STORED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("LicenseId")
                        .IsUnique()
                        .HasDatabaseName("IX_LICENSE_STORAGE_LICENSE_ID");

                    b.ToTable("LICENSE_STORAGE", (string)null);
                });

            // Maps KSEF_AUTH_CREDENTIALS, the principal side of the KSEF_SESSION_TOKEN
            // relationship. Note that the AuthenticationType property maps to a column named
            // AUTH_TYPE, so raw SQL must use the column name.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    // AllowAutoReauthorization and RememberCredentials have no database default,
                    // so the entity's value is always written.
                    b.Property<bool>("AllowAutoReauthorization")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("ALLOW_AUTO_REAUTHORIZATION");

                    b.Property<int>("AuthenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    // CERTIFICATE and PRIVATE_KEY are nullable text blobs with no length limit.
                    // PRIVATE_KEY_PASSWORD is a bounded VARCHAR(500).
                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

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

                    // PROFILE_NAME is required and limited to 100 characters. Its index below is
                    // not unique, so the database allows two credential rows with the same profile
                    // name.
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
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");

                    b.HasIndex("ProfileName")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");

                    b.ToTable("KSEF_AUTH_CREDENTIALS");
                });

            // Maps KSEF_BANK_ACCOUNT. Each row belongs to one KsefSellerConfiguration through
            // SellerConfigurationId, and the relationship near the end deletes accounts together
            // with their seller.
            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // An account inserted without IS_DEFAULT gets false.
                    b.Property<bool>("IsDefault")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_DEFAULT")
                        .HasDefaultValue(false);

                    b.Property<string>("NazwaBanku")
                        .HasMaxLength(256)
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("NAZWA_BANKU");

                    // NR_RB is the only required column of this entity besides the keys, limited
                    // to 34 characters.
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

                    b.Property<string>("SWIFT")
                        .HasMaxLength(11)
                        .HasColumnType("VARCHAR(11)")
                        .HasColumnName("SWIFT");

                    // Non-nullable because the relationship is required. An account cannot exist
                    // without a seller row, and inserting one with an unknown
                    // SellerConfigurationId breaks the foreign key.
                    b.Property<int>("SellerConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SELLER_CONFIGURATION_ID");

                    b.HasKey("Id");

                    b.HasIndex("SellerConfigurationId")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_SELLER_ID");

                    // The composite index is not unique. The database therefore puts no limit on
                    // how many accounts of one seller have IS_DEFAULT set, and any such rule has
                    // to be kept by the code that saves accounts.
                    b.HasIndex("SellerConfigurationId", "IsDefault")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_DEFAULT");

                    b.ToTable("KSEF_BANK_ACCOUNT", (string)null);
                });

            // Maps KSEF_CONFIGURATION. ContextType and Environment are bare integers with no
            // default, and NIP here is optional, unlike the required NIP on
            // KSEF_SELLER_CONFIGURATION.
            modelBuilder.Entity("ElraRix.Data.KsefConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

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

                    // A configuration inserted without IS_ACTIVE gets false. As with the other
                    // IsActive flags, the non-unique index below speeds filtering but does not
                    // stop several rows from being active.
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

            // Maps KSEF_INVOICE_PROCESSING_ERROR. This is the only BIGINT identity key in the
            // model, so its values can run past 2,147,483,647, the ceiling of the INTEGER keys
            // elsewhere.
            modelBuilder.Entity("ElraRix.Data.KsefInvoiceProcessingError", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("BIGINT")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    // AcknowledgedAt stays null until a value is written. IS_ACKNOWLEDGED below
                    // defaults to false, so a freshly logged error reads as unacknowledged with no
                    // acknowledgement time.
                    b.Property<DateTime?>("AcknowledgedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACKNOWLEDGED_AT");

                    b.Property<string>("ErrorDetails")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_DETAILS");

                    // ErrorMessage here is a required text blob with no length limit. The
                    // ErrorMessage columns on EMAIL_ARCHIVE and KSEF_SALE are VARCHAR(2000) and
                    // optional.
                    b.Property<string>("ErrorMessage")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_MESSAGE");

                    // ERROR_TIME defaults to CURRENT_TIMESTAMP, so an error saved without a time
                    // is stamped by the database when it is inserted.
                    b.Property<DateTime>("ErrorTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ERROR_TIME")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // FILE_NAME is required and limited to 500 characters. FILE_PATH is optional
                    // and allows 2000.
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
                        .HasColumnName("IS_ACKNOWLEDGED")
                        .HasDefaultValue(false);

                    b.Property<string>("Notes")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("NOTES");

                    // SEVERITY is free text up to 20 characters, not an integer code. SOURCE_TYPE
                    // below is required and allows 50.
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

                    // Three non-unique indexes, on error time, acknowledged flag and source type,
                    // one for each column listed.
                    b.HasIndex("ErrorTime")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_TIME");

                    b.HasIndex("IsAcknowledged")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_ACKNOWLEDGED");

                    b.HasIndex("SourceType")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_SOURCE");

                    b.ToTable("KSEF_INVOICE_PROCESSING_ERROR", (string)null);
                });

            // Maps KSEF_INVOICE_SESSION. Unlike the configuration tables, its IsActive defaults to
            // true, so a session row inserted without IS_ACTIVE counts as active.
            modelBuilder.Entity("ElraRix.Data.KsefInvoiceSession", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    // ACCESS_TOKEN here is an optional VARCHAR(2048). The session token table
                    // further down keeps its tokens in required text blobs instead.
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

                    // ENCRYPTION_KEY is required and limited to 512 characters. ENCRYPTION_METHOD
                    // is an optional VARCHAR(50).
                    b.Property<string>("EncryptionKey")
                        .IsRequired()
                        .HasMaxLength(512)
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ENCRYPTION_KEY");

                    b.Property<string>("EncryptionMethod")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("ENCRYPTION_METHOD");

                    // A session inserted without INVOICES_COUNT starts at 0.
                    b.Property<int>("InvoicesCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("INVOICES_COUNT")
                        .HasDefaultValue(0);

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

                    // SESSION_REFERENCE is unique. Inserting a second session with a reference
                    // already stored fails with a constraint violation. The other two indexes on
                    // this table allow duplicates.
                    b.HasIndex("SessionReference")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_REF");

                    b.ToTable("KSEF_INVOICE_SESSION", (string)null);
                });

            // Maps KSEF_OFFLINE_CERTIFICATE_CONFIG. The certificate and private key are nullable
            // text blobs, and the subject, issuer, serial number and thumbprint are bounded
            // VARCHARs beside them.
            modelBuilder.Entity("ElraRix.Data.KsefOfflineCertificateConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<string>("CertificateSubject")
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("CERTIFICATE_SUBJECT");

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

                    // ValidFrom and ValidTo are both nullable. A row without ValidTo is kept, and
                    // ValidTo has its own non-unique index further down.
                    b.Property<DateTime?>("ValidFrom")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("VALID_FROM");

                    b.Property<DateTime?>("ValidTo")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("VALID_TO");

                    b.HasKey("Id");

                    // The thumbprint index is not unique, so two rows may carry the same
                    // CERTIFICATE_THUMBPRINT.
                    b.HasIndex("CertificateThumbprint")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_THUMBPRINT");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_IS_ACTIVE");

                    b.HasIndex("ValidTo")
                        .HasDatabaseName("IX_KSEF_OFFLINE_CERT_VALID_TO");

                    b.ToTable("KSEF_OFFLINE_CERTIFICATE_CONFIG", (string)null);
                });

            // Maps KSEF_SALE, keyed by a Guid stored as 16 raw bytes in CHAR(16) CHARACTER SET
            // OCTETS. The key has ValueGeneratedOnAdd but no identity annotation, so EF Core fills
            // an empty Guid itself when the entity is added; the database does not generate it.
            modelBuilder.Entity("ElraRix.Data.KsefSale", b =>
                {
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

                    // CREATE_TIME defaults to CURRENT_TIMESTAMP when an insert leaves it out.
                    // AcceptedTime, SentTime and the other timestamps of this entity are nullable
                    // and have no default.
                    b.Property<DateTime>("CreateTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATE_TIME")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("ERROR_MESSAGE");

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

                    // The column name runs PERMANENTSTORAGE together without an underscore, unlike
                    // the property. Raw SQL against KSEF_SALE must use the column name exactly as
                    // written.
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

                    // KsefStatus is a nullable SMALLINT, the only short column in the model.
                    // ProcessingStatus below is a separate INTEGER defaulting to 0.
                    b.Property<short?>("KsefStatus")
                        .HasColumnType("SMALLINT")
                        .HasColumnName("KSEF_STATUS");

                    // KSEF_UPO and KSEF_XML are text blobs with no length limit. KSEF_UPO_URL is
                    // bounded at 2048 characters.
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

                    // A sale inserted without PROCESSING_STATUS gets 0. The column is indexed,
                    // together with CreateTime, InvoiceNumber and SentTime, all with non-unique
                    // indexes.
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

                    // The index on INVOICE_NUMBER is not unique, so the database accepts several
                    // sales with the same invoice number.
                    b.HasIndex("InvoiceNumber")
                        .HasDatabaseName("IX_KSEF_SALE_INVOICE_NUMBER");

                    b.HasIndex("ProcessingStatus")
                        .HasDatabaseName("IX_KSEF_SALE_PROCESSING_STATUS");

                    b.HasIndex("SentTime")
                        .HasDatabaseName("IX_KSEF_SALE_SENT_TIME");

                    b.ToTable("KSEF_SALE", (string)null);
                });

            // Maps KSEF_SCANNER_PLUGIN_CONFIG. ASSEMBLY_PATH, CLASS_NAME and PLUGIN_NAME are
            // required. CONFIGURATION_JSON is an optional text blob with no length limit.
            modelBuilder.Entity("ElraRix.Data.KsefScannerPluginConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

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

                    // IS_BUILT_IN has no database default, unlike IS_ENABLED below, which falls
                    // back to false.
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

                    // A plugin inserted without PRIORITY gets 100.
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

                    // PLUGIN_NAME is unique: registering a second plugin with a name already
                    // stored fails on insert. The composite index below, ordered IsEnabled then
                    // Priority, serves queries that filter on the enabled flag and sort by
                    // priority.
                    b.HasIndex("PluginName")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_NAME");

                    b.HasIndex("IsEnabled", "Priority")
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY");

                    b.ToTable("KSEF_SCANNER_PLUGIN_CONFIG", (string)null);
                });

            // Maps KSEF_SELLER_CONFIGURATION, the principal side of the bank account relationship.
            // NAZWA, NIP, ADRES_L1 and KOD_KRAJU are required; every other descriptive column is
            // optional.
            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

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

                    // KOD_KRAJU is required and two characters long. A row inserted without it
                    // gets PL, whereas KOD_KRAJU_KORESP below has no default and may stay null.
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

                    // The three STOPKA_FAKTURY columns each hold up to 4000 characters, the widest
                    // VARCHARs in the model.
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

                    // The NIP index is not unique, so the database allows several seller rows with
                    // the same NIP.
                    b.HasIndex("Nip")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_NIP");

                    b.ToTable("KSEF_SELLER_CONFIGURATION", (string)null);
                });

            // Maps KSEF_SESSION_TOKEN. Each row belongs to one KsefAuthenticationCredentials
            // through CredentialsId and is deleted along with it.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn);

                    // ACCESS_TOKEN and REFRESH_TOKEN are required text blobs. Their two expiry
                    // timestamps are non-null with no default, so an insert must carry all four
                    // values.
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

                    // Unlike most IsActive flags in this model, this one defaults to true. A token
                    // row inserted without IS_ACTIVE counts as active.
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

                    // Non-unique index on REFRESH_TOKEN_EXPIRES_AT, serving queries that filter or
                    // sort tokens by refresh expiry.
                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    b.ToTable("KSEF_SESSION_TOKEN");
                });

            // Maps KSEF_VISUALIZATION_CONFIG. Like KSEF_SALE, it has a Guid key stored as 16 raw
            // bytes and filled by EF Core on add, not by the database.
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

                    // FILE_NAME_TEMPLATE is required. A row inserted without it stores the literal
                    // text {ksef_number}.html; the schema itself performs no substitution on the
                    // braces.
                    b.Property<string>("FileNameTemplate")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FILE_NAME_TEMPLATE")
                        .HasDefaultValue("{ksef_number}.html");

                    // A row inserted without INCLUDE_QR_CODE gets true, while AUTO_GENERATE and
                    // IS_ACTIVE fall back to false.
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

                    // OUTPUT_FOLDER is required and allows up to 2000 characters. It has no
                    // default, so every insert must supply a folder.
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

            // The relationship blocks begin here, after all entities are declared. Each archived
            // message optionally points at one EmailConfiguration. SetNull clears CONFIGURATION_ID
            // on the archive rows when that configuration is deleted, which is why the foreign key
            // is int?.
            modelBuilder.Entity("ElraRix.Data.EmailArchive", b =>
                {
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailArchive")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("Configuration");
                });

            // Same shape as the archive relationship. Deleting an EmailConfiguration leaves its
            // queued messages in EMAIL_QUEUE with CONFIGURATION_ID set to null.
            modelBuilder.Entity("ElraRix.Data.EmailQueue", b =>
                {
                    b.HasOne("ElraRix.Data.EmailConfiguration", "Configuration")
                        .WithMany("EmailQueue")
                        .HasForeignKey("ConfigurationId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("Configuration");
                });

            // Required relationship with Cascade. Deleting a seller configuration also deletes
            // every bank account whose SELLER_CONFIGURATION_ID points at it, and an account can
            // never point at a missing seller.
            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    b.HasOne("ElraRix.Data.KsefSellerConfiguration", "SellerConfiguration")
                        .WithMany("BankAccounts")
                        .HasForeignKey("SellerConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("SellerConfiguration");
                });

            // Required relationship with Cascade. Deleting a credentials row also removes all
            // session tokens recorded under its CREDENTIALS_ID.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.HasOne("ElraRix.Data.KsefAuthenticationCredentials", "Credentials")
                        .WithMany("SessionTokens")
                        .HasForeignKey("CredentialsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credentials");
                });

            // Declares the collection side of the two email relationships. The names must equal
            // the WithMany names used above for EF Core to pair each collection with its reference
            // navigation.
            modelBuilder.Entity("ElraRix.Data.EmailConfiguration", b =>
                {
                    b.Navigation("EmailArchive");

                    b.Navigation("EmailQueue");
                });

            // Inverse collection of the Credentials navigation on KsefSessionToken.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Navigation("SessionTokens");
                });

            // Inverse collection of the SellerConfiguration navigation on KsefBankAccount.
            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Navigation("BankAccounts");
                });
#pragma warning restore 612, 618
        }
    }
}
