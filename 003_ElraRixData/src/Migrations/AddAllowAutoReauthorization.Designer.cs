using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    [DbContext(typeof(KsefDbContext))]
    [Migration("20251124165836_AddAllowAutoReauthorization")]
    public class AddAllowAutoReauthorization : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<bool>(
                name: "ALLOW_AUTO_REAUTHORIZATION",
                table: "KSEF_AUTH_CREDENTIALS",
                type: "BOOLEAN",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ALLOW_AUTO_REAUTHORIZATION",
                table: "KSEF_AUTH_CREDENTIALS");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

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

                    b.Property<int>("AuthenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AUTH_TYPE");

                    b.Property<string>("Certificate")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CERTIFICATE");

                    b.Property<DateTime>("CreatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("KsefToken")
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("KSEF_TOKEN")
                        .HasMaxLength(2000);

                    b.Property<string>("PrivateKey")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("PRIVATE_KEY");

                    b.Property<string>("PrivateKeyPassword")
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("PRIVATE_KEY_PASSWORD")
                        .HasMaxLength(500);

                    b.Property<string>("ProfileName")
                        .IsRequired()
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PROFILE_NAME")
                        .HasMaxLength(100);

                    b.Property<bool>("RememberCredentials")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("REMEMBER_CREDENTIALS");

                    b.Property<DateTime>("UpdatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE");

                    b.HasIndex("ProfileName")
                        .HasDatabaseName("IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME");

                    b.ToTable("KSEF_AUTH_CREDENTIALS");
                });

            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime>("CreatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<bool>("IsDefault")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_DEFAULT")
                        .HasDefaultValue(false);

                    b.Property<string>("NazwaBanku")
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("NAZWA_BANKU")
                        .HasMaxLength(256);

                    b.Property<string>("NrRB")
                        .IsRequired()
                        .HasColumnType("VARCHAR(34)")
                        .HasColumnName("NR_RB")
                        .HasMaxLength(34);

                    b.Property<string>("OpisRachunku")
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("OPIS_RACHUNKU")
                        .HasMaxLength(256);

                    b.Property<int?>("RachunekWlasnyBanku")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RACHUNEK_WLASNY_BANKU");

                    b.Property<string>("SWIFT")
                        .HasColumnType("VARCHAR(11)")
                        .HasColumnName("SWIFT")
                        .HasMaxLength(11);

                    b.Property<int>("SellerConfigurationId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("SELLER_CONFIGURATION_ID");

                    b.HasKey("Id");

                    b.HasIndex("SellerConfigurationId")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_SELLER_ID");

                    b.HasIndex("SellerConfigurationId", "IsDefault")
                        .HasDatabaseName("IX_KSEF_BANK_ACCOUNT_DEFAULT");

                    b.ToTable("KSEF_BANK_ACCOUNT", (string)null);
                });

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
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<int>("Environment")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ENVIRONMENT");

                    b.Property<string>("InternalId")
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("INTERNAL_ID")
                        .HasMaxLength(100);

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("Nip")
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("NIP")
                        .HasMaxLength(20);

                    b.Property<DateTime>("UpdatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_CONFIGURATION_IS_ACTIVE");

                    b.ToTable("KSEF_CONFIGURATION");
                });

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

                    b.Property<string>("ErrorMessage")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ERROR_MESSAGE");

                    b.Property<DateTime>("ErrorTime")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ERROR_TIME");

                    b.Property<string>("FileName")
                        .IsRequired()
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("FILE_NAME")
                        .HasMaxLength(500);

                    b.Property<string>("FilePath")
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("FILE_PATH")
                        .HasMaxLength(2000);

                    b.Property<bool>("IsAcknowledged")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACKNOWLEDGED")
                        .HasDefaultValue(false);

                    b.Property<string>("Notes")
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("NOTES")
                        .HasMaxLength(2000);

                    b.Property<string>("Severity")
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("SEVERITY")
                        .HasMaxLength(20);

                    b.Property<string>("SourceType")
                        .IsRequired()
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("SOURCE_TYPE")
                        .HasMaxLength(50);

                    b.HasKey("Id");

                    b.HasIndex("ErrorTime")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_TIME");

                    b.HasIndex("IsAcknowledged")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_ACKNOWLEDGED");

                    b.HasIndex("SourceType")
                        .HasDatabaseName("IX_KSEF_PROC_ERROR_SOURCE");

                    b.ToTable("KSEF_INVOICE_PROCESSING_ERROR", (string)null);
                });

            modelBuilder.Entity("ElraRix.Data.KsefInvoiceSession", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AccessToken")
                        .HasColumnType("VARCHAR(2048)")
                        .HasColumnName("ACCESS_TOKEN")
                        .HasMaxLength(2048);

                    b.Property<DateTime?>("ClosedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CLOSED_AT");

                    b.Property<DateTime>("CreatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("EncryptionKey")
                        .IsRequired()
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ENCRYPTION_KEY")
                        .HasMaxLength(512);

                    b.Property<string>("EncryptionMethod")
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("ENCRYPTION_METHOD")
                        .HasMaxLength(50);

                    b.Property<int>("InvoicesCount")
                        .HasColumnType("INTEGER")
                        .HasColumnName("INVOICES_COUNT")
                        .HasDefaultValue(0);

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(true);

                    b.Property<string>("Notes")
                        .HasColumnType("VARCHAR(1000)")
                        .HasColumnName("NOTES")
                        .HasMaxLength(1000);

                    b.Property<string>("SessionReference")
                        .IsRequired()
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("SESSION_REFERENCE")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.HasIndex("CreatedAt")
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_CREATED");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_ACTIVE");

                    b.HasIndex("SessionReference")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_INVOICE_SESSION_REF");

                    b.ToTable("KSEF_INVOICE_SESSION", (string)null);
                });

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
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("BUYER_NAME")
                        .HasMaxLength(500);

                    b.Property<string>("BuyerVatId")
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("BUYER_VAT_ID")
                        .HasMaxLength(50);

                    b.Property<DateTime>("CreateTime")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATE_TIME");

                    b.Property<string>("ErrorMessage")
                        .HasColumnType("VARCHAR(2000)")
                        .HasColumnName("ERROR_MESSAGE")
                        .HasMaxLength(2000);

                    b.Property<string>("InvoiceNumber")
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("INVOICE_NUMBER")
                        .HasMaxLength(100);

                    b.Property<DateTime?>("KsefAcquisitionDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("KSEF_ACQUISITION_DATE");

                    b.Property<string>("KsefInvoiceHash")
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("KSEF_INVOICE_HASH")
                        .HasMaxLength(100);

                    b.Property<DateTime?>("KsefInvoicingDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("KSEF_INVOICING_DATE");

                    b.Property<string>("KsefInvoicingMode")
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("KSEF_INVOICING_MODE")
                        .HasMaxLength(20);

                    b.Property<string>("KsefNumber")
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("KSEF_NUMBER")
                        .HasMaxLength(50);

                    b.Property<DateTime?>("KsefPermanentStorageDate")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("KSEF_PERMANENTSTORAGE_DATE");

                    b.Property<string>("KsefRefNumber")
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("KSEF_REF_NUMBER")
                        .HasMaxLength(128);

                    b.Property<string>("KsefSessionRefNumber")
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("KSEF_SESSION_REF_NUMBER")
                        .HasMaxLength(128);

                    b.Property<short?>("KsefStatus")
                        .HasColumnType("SMALLINT")
                        .HasColumnName("KSEF_STATUS");

                    b.Property<string>("KsefUpo")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("KSEF_UPO");

                    b.Property<string>("KsefUpoUrl")
                        .HasColumnType("VARCHAR(2048)")
                        .HasColumnName("KSEF_UPO_URL")
                        .HasMaxLength(2048);

                    b.Property<string>("KsefXml")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("KSEF_XML");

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

            modelBuilder.Entity("ElraRix.Data.KsefScannerPluginConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AssemblyPath")
                        .IsRequired()
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("ASSEMBLY_PATH")
                        .HasMaxLength(500);

                    b.Property<string>("ClassName")
                        .IsRequired()
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("CLASS_NAME")
                        .HasMaxLength(500);

                    b.Property<string>("ConfigurationJson")
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("CONFIGURATION_JSON");

                    b.Property<DateTime>("CreatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("Description")
                        .HasColumnType("VARCHAR(500)")
                        .HasColumnName("DESCRIPTION")
                        .HasMaxLength(500);

                    b.Property<bool>("IsBuiltIn")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_BUILT_IN");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ENABLED")
                        .HasDefaultValue(false);

                    b.Property<string>("PluginName")
                        .IsRequired()
                        .HasColumnType("VARCHAR(100)")
                        .HasColumnName("PLUGIN_NAME")
                        .HasMaxLength(100);

                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER")
                        .HasColumnName("PRIORITY")
                        .HasDefaultValue(100);

                    b.Property<DateTime>("UpdatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.Property<string>("Version")
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("VERSION")
                        .HasMaxLength(50);

                    b.HasKey("Id");

                    b.HasIndex("PluginName")
                        .IsUnique()
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_NAME");

                    b.HasIndex("IsEnabled", "Priority")
                        .HasDatabaseName("IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY");

                    b.ToTable("KSEF_SCANNER_PLUGIN_CONFIG", (string)null);
                });

            modelBuilder.Entity("ElraRix.Data.KsefSellerConfiguration", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AdresKorespL1")
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_KORESP_L1")
                        .HasMaxLength(512);

                    b.Property<string>("AdresKorespL2")
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_KORESP_L2")
                        .HasMaxLength(512);

                    b.Property<string>("AdresL1")
                        .IsRequired()
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_L1")
                        .HasMaxLength(512);

                    b.Property<string>("AdresL2")
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("ADRES_L2")
                        .HasMaxLength(512);

                    b.Property<string>("BDO")
                        .HasColumnType("VARCHAR(9)")
                        .HasColumnName("BDO")
                        .HasMaxLength(9);

                    b.Property<DateTime>("CreatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

                    b.Property<string>("Email")
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("EMAIL")
                        .HasMaxLength(256);

                    b.Property<string>("Email2")
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("EMAIL2")
                        .HasMaxLength(256);

                    b.Property<string>("Email3")
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("EMAIL3")
                        .HasMaxLength(256);

                    b.Property<string>("GLN")
                        .HasColumnType("VARCHAR(13)")
                        .HasColumnName("GLN")
                        .HasMaxLength(13);

                    b.Property<string>("GLNKoresp")
                        .HasColumnType("VARCHAR(13)")
                        .HasColumnName("GLN_KORESP")
                        .HasMaxLength(13);

                    b.Property<bool>("IsActive")
                        .HasColumnType("BOOLEAN")
                        .HasColumnName("IS_ACTIVE")
                        .HasDefaultValue(false);

                    b.Property<string>("KRS")
                        .HasColumnType("VARCHAR(10)")
                        .HasColumnName("KRS")
                        .HasMaxLength(10);

                    b.Property<string>("KodKraju")
                        .IsRequired()
                        .HasColumnType("VARCHAR(2)")
                        .HasColumnName("KOD_KRAJU")
                        .HasMaxLength(2)
                        .HasDefaultValue("PL");

                    b.Property<string>("KodKrajuKoresp")
                        .HasColumnType("VARCHAR(2)")
                        .HasColumnName("KOD_KRAJU_KORESP")
                        .HasMaxLength(2);

                    b.Property<string>("Nazwa")
                        .IsRequired()
                        .HasColumnType("VARCHAR(512)")
                        .HasColumnName("NAZWA")
                        .HasMaxLength(512);

                    b.Property<string>("Nip")
                        .IsRequired()
                        .HasColumnType("VARCHAR(20)")
                        .HasColumnName("NIP")
                        .HasMaxLength(20);

                    b.Property<string>("NrEORI")
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("NR_EORI")
                        .HasMaxLength(256);

                    b.Property<string>("PelnaNazwa")
                        .HasColumnType("VARCHAR(256)")
                        .HasColumnName("PELNA_NAZWA")
                        .HasMaxLength(256);

                    b.Property<string>("PrefiksPodatnika")
                        .HasColumnType("VARCHAR(2)")
                        .HasColumnName("PREFIKS_PODATNIKA")
                        .HasMaxLength(2);

                    b.Property<string>("REGON")
                        .HasColumnType("VARCHAR(14)")
                        .HasColumnName("REGON")
                        .HasMaxLength(14);

                    b.Property<int?>("StatusInfoPodatnika")
                        .HasColumnType("INTEGER")
                        .HasColumnName("STATUS_INFO_PODATNIKA");

                    b.Property<string>("StopkaFaktury1")
                        .HasColumnType("VARCHAR(4000)")
                        .HasColumnName("STOPKA_FAKTURY_1")
                        .HasMaxLength(4000);

                    b.Property<string>("StopkaFaktury2")
                        .HasColumnType("VARCHAR(4000)")
                        .HasColumnName("STOPKA_FAKTURY_2")
                        .HasMaxLength(4000);

                    b.Property<string>("StopkaFaktury3")
                        .HasColumnType("VARCHAR(4000)")
                        .HasColumnName("STOPKA_FAKTURY_3")
                        .HasMaxLength(4000);

                    b.Property<string>("Telefon")
                        .HasColumnType("VARCHAR(16)")
                        .HasColumnName("TELEFON")
                        .HasMaxLength(16);

                    b.Property<string>("Telefon2")
                        .HasColumnType("VARCHAR(16)")
                        .HasColumnName("TELEFON2")
                        .HasMaxLength(16);

                    b.Property<string>("Telefon3")
                        .HasColumnType("VARCHAR(16)")
                        .HasColumnName("TELEFON3")
                        .HasMaxLength(16);

                    b.Property<DateTime>("UpdatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT");

                    b.HasKey("Id");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_IS_ACTIVE");

                    b.HasIndex("Nip")
                        .HasDatabaseName("IX_KSEF_SELLER_CONFIG_NIP");

                    b.ToTable("KSEF_SELLER_CONFIGURATION", (string)null);
                });

            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID")
                        .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AccessToken")
                        .IsRequired()
                        .HasColumnType("BLOB SUB_TYPE TEXT")
                        .HasColumnName("ACCESS_TOKEN");

                    b.Property<DateTime>("AccessTokenExpiresAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("ACCESS_TOKEN_EXPIRES_AT");

                    b.Property<DateTime>("CreatedAt")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT");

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
                        .HasColumnType("VARCHAR(128)")
                        .HasColumnName("SESSION_REFERENCE_NUMBER")
                        .HasMaxLength(128);

                    b.HasKey("Id");

                    b.HasIndex("CredentialsId")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_CREDENTIALS_ID");

                    b.HasIndex("IsActive")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_IS_ACTIVE");

                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    b.ToTable("KSEF_SESSION_TOKEN");
                });

            modelBuilder.Entity("ElraRix.Data.KsefBankAccount", b =>
                {
                    b.HasOne("ElraRix.Data.KsefSellerConfiguration", "SellerConfiguration")
                        .WithMany("BankAccounts")
                        .HasForeignKey("SellerConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("SellerConfiguration");
                });

            modelBuilder.Entity("ElraRix.Data.KsefSessionToken", b =>
                {
                    b.HasOne("ElraRix.Data.KsefAuthenticationCredentials", "Credentials")
                        .WithMany("SessionTokens")
                        .HasForeignKey("CredentialsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Credentials");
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
