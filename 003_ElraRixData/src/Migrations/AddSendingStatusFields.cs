/*
 * Adds three nullable columns, ACCEPTED_TIME, ERROR_MESSAGE and SENT_TIME, to the KSEF_SALE table
 * of a Firebird database through Entity Framework Core migrations. Up adds the columns and Down
 * drops the same three, so applying and then reverting leaves the table as it was.
 * BuildTargetModel does not touch the database. It records the whole entity model as it stands
 * once Up has run, and EF Core reads that model instead of the live context.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to KsefDbContext, and the Migration attribute
    /// supplies the identifier EF Core stores in its history table. Changing that identifier makes
    /// a database that already ran this migration treat it as new.
    /// </summary>
    [DbContext(typeof(KsefDbContext))]
    [Migration("20251113201411_AddSendingStatusFields")]
    public class AddSendingStatusFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All three columns are nullable, so rows already in KSEF_SALE simply get NULL and the
            // ALTER needs no default value. The columns don't depend on each other, so their order
            // here does not matter.
            migrationBuilder.AddColumn<DateTime>(
                name: "ACCEPTED_TIME",
                table: "KSEF_SALE",
                type: "TIMESTAMP",
                nullable: true);

            // maxLength is kept in step with VARCHAR(2000) so that EF's model and the real column
            // agree. If a string property is later limited to something else, both values must
            // change together with the ErrorMessage entry in BuildTargetModel.
            migrationBuilder.AddColumn<string>(
                name: "ERROR_MESSAGE",
                table: "KSEF_SALE",
                type: "VARCHAR(2000)",
                maxLength: 2000,
                nullable: true);

            // SENT_TIME uses the same nullable TIMESTAMP shape as ACCEPTED_TIME, and the KsefSale
            // snapshot below maps both to DateTime? properties.
            migrationBuilder.AddColumn<DateTime>(
                name: "SENT_TIME",
                table: "KSEF_SALE",
                type: "TIMESTAMP",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops exactly the three columns Up adds. Any data written to them since the upgrade
            // is lost when this runs.
            migrationBuilder.DropColumn(
                name: "ACCEPTED_TIME",
                table: "KSEF_SALE");

            migrationBuilder.DropColumn(
                name: "ERROR_MESSAGE",
                table: "KSEF_SALE");

            migrationBuilder.DropColumn(
                name: "SENT_TIME",
                table: "KSEF_SALE");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide annotations: identity columns are the default value-generation strategy,
            // and 31 is the identifier length EF uses when it builds names itself. The index names
            // below are given explicitly with HasDatabaseName, so EF does not generate them.
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

            // Entities are written with string names rather than CLR types, so this snapshot keeps
            // working even if the entity classes are later renamed or changed.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    // The int key gets its value from a Firebird identity column on insert, as the
                    // per-property annotation states. EF reads the generated value back instead of
                    // sending one.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnName("ID");

                    b.Property<int>("AuthenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    // The database default of false applies only when an INSERT leaves IS_ACTIVE
                    // out. The separate index on this column serves lookups by the flag.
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

                    // ProfileName is the only required column of this entity besides the key.
                    // Every other string here maps to a nullable column.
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

                    // The key is declared after all properties because HasKey refers to them by
                    // name.
                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");

                    b.HasIndex("ProfileName")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");

                    b.ToTable("KSEF_AUTH_CREDENTIALS");
                });

            // Follows the same pattern as the credentials entity: an identity int key,
            // CURRENT_TIMESTAMP defaults for the two audit columns, and an indexed IS_ACTIVE flag.
            modelBuilder.Entity("ElraRix.Data.KsefConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnName("ID");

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
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

                    // The VARCHAR(20) limit is enforced by the database, so a longer value fails
                    // when changes are saved.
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

            // This is the table the migration changes. AcceptedTime, ErrorMessage and SentTime
            // appear here with the same types and lengths that Up gives the new columns.
            modelBuilder.Entity("ElraRix.Data.KsefSale", b =>
                {
                    // The Guid key is stored as 16 raw bytes (OCTETS), not as text. No identity
                    // strategy is annotated, so with ValueGeneratedOnAdd EF Core creates the Guid
                    // itself when the entity is added.
                    b.Property<Guid>("IdKsefSale")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("CHAR(16) CHARACTER SET OCTETS")
                        .HasColumnName("ID_KSEF_SALE");

                    // Mapped as DateTime?, matching the nullable column added in Up. A
                    // non-nullable property here would not accept the NULLs left in existing rows.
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

                    // KsefStatus is a nullable short stored as SMALLINT and has no index, unlike
                    // ProcessingStatus.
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

                    // PROCESSING_STATUS defaults to 0 in the database and is indexed below, so
                    // filtering sales by this integer status can use
                    // IX_KSEF_SALE_PROCESSING_STATUS.
                    b.Property<int>("ProcessingStatus")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0)
                        .HasColumnName("PROCESSING_STATUS");

                    b.Property<DateTime?>("SentTime")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("SENT_TIME");

                    // The key and the three indexes refer to properties by name, so renaming a
                    // property means updating these calls as well.
                    b.HasKey("IdKsefSale");

                    b.HasIndex("CreateTime")
                        .HasDatabaseName("IX_KSEF_SALE_CREATE_TIME");

                    b.HasIndex("InvoiceNumber")
                        .HasDatabaseName("IX_KSEF_SALE_INVOICE_NUMBER");

                    b.HasIndex("ProcessingStatus")
                        .HasDatabaseName("IX_KSEF_SALE_PROCESSING_STATUS");

                    b.ToTable("KSEF_SALE");
                });

            // Session tokens carry an identity int key and a CredentialsId column that ties each
            // row to one credentials record. That link is declared further down.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                        .HasColumnName("ID");

                    // Both token bodies are required BLOB text columns, so they have no length
                    // limit. A row cannot be saved without both.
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

                    // Unlike the other two IsActive columns, this one defaults to true in the
                    // database.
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

                    // The CredentialsId index supports the foreign-key join. The
                    // RefreshTokenExpiresAt index supports queries filtered by expiry time.
                    b.HasIndex("CredentialsId")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_CREDENTIALS_ID");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_IS_ACTIVE");

                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    b.ToTable("KSEF_SESSION_TOKEN");
                });

            // Relationships are declared in a second block for the same entity, after every entity
            // has been defined, so that both ends of the link already exist in the model.
            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    // Each token must point to existing credentials (IsRequired). With Cascade,
                    // deleting a credentials row also deletes all of its session tokens.
                    b.HasOne("ElraRix.Data.KsefAuthenticationCredentials", "Credentials")
                        .WithMany("SessionTokens")
                        .HasForeignKey("CredentialsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credentials");
                });

            // Registers SessionTokens as the collection navigation on the credentials side,
            // completing the two-way link set up by WithMany above.
            modelBuilder.Entity("ElraRix.Data.KsefAuthenticationCredentials", b =>
                {
                    b.Navigation("SessionTokens");
                });
#pragma warning restore 612, 618
        }
    }
}
