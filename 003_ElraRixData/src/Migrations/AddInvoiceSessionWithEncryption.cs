/*
 * Adds the KSEF_INVOICE_SESSION table and its indexes, plus a SENT_TIME index on the existing
 * KSEF_SALE table. Up creates the table first, because its indexes need the table to exist. Down
 * undoes both changes, so rolling back leaves KSEF_SALE without the new index.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(KsefDbContext))]
    [Migration("20251113204849_AddInvoiceSessionWithEncryption")]
    public partial class AddInvoiceSessionWithEncryption : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The server fills CREATED_AT, IS_ACTIVE (true) and INVOICES_COUNT (0) when an insert
            // omits them. SESSION_REFERENCE and ENCRYPTION_KEY are non-nullable and have no
            // default, so every insert must supply them.
            migrationBuilder.CreateTable(
                name: "KSEF_INVOICE_SESSION",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    SESSION_REFERENCE = table.Column<string>(type: "VARCHAR(128)", maxLength: 128, nullable: false),
                    ACCESS_TOKEN = table.Column<string>(type: "VARCHAR(2048)", maxLength: 2048, nullable: true),
                    ENCRYPTION_KEY = table.Column<string>(type: "VARCHAR(512)", maxLength: 512, nullable: false),
                    ENCRYPTION_METHOD = table.Column<string>(type: "VARCHAR(50)", maxLength: 50, nullable: true),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    CLOSED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: true),
                    INVOICES_COUNT = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 0),
                    NOTES = table.Column<string>(type: "VARCHAR(1000)", maxLength: 1000, nullable: true)
                },
                constraints: table =>
                {
                    // ID comes from the Firebird identity column set above, so inserts need not
                    // provide a key.
                    table.PrimaryKey("PK_KSEF_INVOICE_SESSION", x => x.ID);
                });

            // KSEF_SALE is not created here, so this index depends on that table already existing.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SALE_SENT_TIME",
                table: "KSEF_SALE",
                column: "SENT_TIME");

            migrationBuilder.CreateIndex(
                name: "IX_KSEF_INVOICE_SESSION_ACTIVE",
                table: "KSEF_INVOICE_SESSION",
                column: "IS_ACTIVE");

            migrationBuilder.CreateIndex(
                name: "IX_KSEF_INVOICE_SESSION_CREATED",
                table: "KSEF_INVOICE_SESSION",
                column: "CREATED_AT");

            // Being unique, a second row with an existing SESSION_REFERENCE is rejected by the
            // database.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_INVOICE_SESSION_REF",
                table: "KSEF_INVOICE_SESSION",
                column: "SESSION_REFERENCE",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its three indexes, so none of them needs its own
            // DropIndex.
            migrationBuilder.DropTable(
                name: "KSEF_INVOICE_SESSION");

            // KSEF_SALE survives the rollback, so its index must be dropped explicitly.
            migrationBuilder.DropIndex(
                name: "IX_KSEF_SALE_SENT_TIME",
                table: "KSEF_SALE");
        }
    }
}
