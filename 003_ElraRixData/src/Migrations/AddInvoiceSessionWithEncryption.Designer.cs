using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    partial class AddInvoiceSessionWithEncryption
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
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
        }
    }
}
