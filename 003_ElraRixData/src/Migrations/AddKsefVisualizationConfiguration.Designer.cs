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
    [Migration("20251126132028_AddKsefVisualizationConfiguration")]
    partial class AddKsefVisualizationConfiguration
    {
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
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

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
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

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
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<bool>("IsDefault")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_DEFAULT");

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

                    b.Property<int?>("RachunekWlasnyBanku")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RACHUNEK_WLASNY_BANKU");

                    b.Property<string>("SWIFT")
                        .HasMaxLength(11)
                        .HasColumnType("VARCHAR(11)")
                        .HasColumnName("SWIFT");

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

                    b.Property<bool>("IsAcknowledged")
                        .HasColumnType("BOOLEAN")
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACKNOWLEDGED");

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

                    b.Property<int>("InvoicesCount")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(0)
                        .HasColumnName("INVOICES_COUNT");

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

                    b.Property<int>("Priority")
                        .HasColumnType("INTEGER")
                        .HasDefaultValue(100)
                        .HasColumnName("PRIORITY");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("UPDATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("Version")
                        .HasMaxLength(50)
                        .HasColumnType("VARCHAR(50)")
                        .HasColumnName("VERSION");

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
                        .HasDefaultValue(false)
                        .HasColumnName("IS_ACTIVE");

                    b.Property<string>("KRS")
                        .HasMaxLength(10)
                        .HasColumnType("VARCHAR(10)")
                        .HasColumnName("KRS");

                    b.Property<string>("KodKraju")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnType("VARCHAR(2)")
                        .HasDefaultValue("PL")
                        .HasColumnName("KOD_KRAJU");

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
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<int>("CredentialsId")
                        .HasColumnType("INTEGER")
                        .HasColumnName("CREDENTIALS_ID");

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

                    b.HasIndex("RefreshTokenExpiresAt")
                        .HasDatabaseName("IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT");

                    b.ToTable("KSEF_SESSION_TOKEN");
                });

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
                        .HasDefaultValue(false)
                        .HasColumnName("AUTO_GENERATE");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("CREATED_AT")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<string>("FileNameTemplate")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("VARCHAR(500)")
                        .HasDefaultValue("{ksef_number}.html")
                        .HasColumnName("FILE_NAME_TEMPLATE");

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
