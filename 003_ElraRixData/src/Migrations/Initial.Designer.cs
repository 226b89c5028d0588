using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using ElraRix.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    [DbContext(typeof(KsefDbContext))]
    [Migration("20251113181052_Initial")]
    partial class Initial
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn)
                .HasAnnotation("ProductVersion", "9.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 31);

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

                    b.ToTable("KSEF_CONFIGURATION", (string)null);
                });

            modelBuilder.Entity("ElraRix.Data.KsefSale", b =>
                {
                    b.Property<Guid>("IdKsefSale")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("CHAR(16) CHARACTER SET OCTETS")
                        .HasColumnName("ID_KSEF_SALE");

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

                    b.HasKey("IdKsefSale");

                    b.HasIndex("CreateTime")
                        .HasDatabaseName("IX_KSEF_SALE_CREATE_TIME");

                    b.HasIndex("InvoiceNumber")
                        .HasDatabaseName("IX_KSEF_SALE_INVOICE_NUMBER");

                    b.HasIndex("ProcessingStatus")
                        .HasDatabaseName("IX_KSEF_SALE_PROCESSING_STATUS");

                    b.ToTable("KSEF_SALE", (string)null);
                });
#pragma warning restore 612, 618
        }
    }
}
