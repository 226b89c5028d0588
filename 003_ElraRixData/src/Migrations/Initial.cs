/*
 * Up builds a Firebird schema of two standalone tables, KSEF_CONFIGURATION and KSEF_SALE, each
 * with a named primary key, and then adds four single-column, non-unique indexes; Down removes
 * both tables. The paired designer file's BuildTargetModel describes the same columns, types and
 * index names, so the two files must change together. Every identifier is upper-case and fits the
 * 31-character limit set in that model.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is filled by a Firebird identity column. IS_ACTIVE defaults to false, and both
            // timestamps take CURRENT_TIMESTAMP only when a row is inserted; an UPDATE leaves
            // UPDATED_AT unchanged unless the caller sets it.
            migrationBuilder.CreateTable(
                name: "KSEF_CONFIGURATION",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FirebirdSql.EntityFrameworkCore.Firebird.Metadata.FbValueGenerationStrategy.IdentityColumn),
                    NIP = table.Column<string>(type: "VARCHAR(20)", maxLength: 20, nullable: true),
                    INTERNAL_ID = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: true),
                    ENVIRONMENT = table.Column<int>(type: "INTEGER", nullable: false),
                    CONTEXT_TYPE = table.Column<int>(type: "INTEGER", nullable: false),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    UPDATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP")
                },
                constraints: table =>
                {
                    // The constraint name is given explicitly, so the key is not named by the
                    // database.
                    table.PrimaryKey("PK_KSEF_CONFIGURATION", x => x.ID);
                });

            // The Guid key is stored as 16 raw bytes with no database default, so each inserted
            // row needs its key set before insert. KSEF_XML and KSEF_UPO are text blobs with no
            // length cap, and PROCESSING_STATUS is the only non-null integer, defaulting to 0.
            migrationBuilder.CreateTable(
                name: "KSEF_SALE",
                columns: table => new
                {
                    ID_KSEF_SALE = table.Column<Guid>(type: "CHAR(16) CHARACTER SET OCTETS", nullable: false),
                    INVOICE_NUMBER = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: true),
                    KSEF_STATUS = table.Column<short>(type: "SMALLINT", nullable: true),
                    KSEF_INVOICE_HASH = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: true),
                    KSEF_NUMBER = table.Column<string>(type: "VARCHAR(50)", maxLength: 50, nullable: true),
                    KSEF_SESSION_REF_NUMBER = table.Column<string>(type: "VARCHAR(128)", maxLength: 128, nullable: true),
                    KSEF_REF_NUMBER = table.Column<string>(type: "VARCHAR(128)", maxLength: 128, nullable: true),
                    KSEF_PERMANENTSTORAGE_DATE = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    KSEF_INVOICING_DATE = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    KSEF_ACQUISITION_DATE = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    KSEF_XML = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    KSEF_UPO = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    KSEF_UPO_URL = table.Column<string>(type: "VARCHAR(2048)", maxLength: 2048, nullable: true),
                    PROCESSING_STATUS = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 0),
                    KSEF_INVOICING_MODE = table.Column<string>(type: "VARCHAR(20)", maxLength: 20, nullable: true),
                    CREATE_TIME = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    BUYER_VAT_ID = table.Column<string>(type: "VARCHAR(50)", maxLength: 50, nullable: true),
                    BUYER_NAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true)
                },
                constraints: table =>
                {
                    // The key consists of the single binary Guid column, so equal Guids collide
                    // regardless of the other columns.
                    table.PrimaryKey("PK_KSEF_SALE", x => x.ID_KSEF_SALE);
                });

            // The name is exactly 31 characters: IX_ (3), KSEF_ (5), CONFIGURATION_ (14), IS_ (3)
            // and ACTIVE (6). Any longer name would exceed that limit.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_CONFIGURATION_IS_ACTIVE",
                table: "KSEF_CONFIGURATION",
                column: "IS_ACTIVE");

            // Creation time gets its own index, separate from the other columns.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SALE_CREATE_TIME",
                table: "KSEF_SALE",
                column: "CREATE_TIME");

            // This index is not unique, so the same invoice number may appear in more than one
            // row.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SALE_INVOICE_NUMBER",
                table: "KSEF_SALE",
                column: "INVOICE_NUMBER");

            // The name is 30 characters, one below the limit.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SALE_PROCESSING_STATUS",
                table: "KSEF_SALE",
                column: "PROCESSING_STATUS");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table has a foreign key to the other, so the drop order is free. Each
            // table's indexes are removed along with it.
            migrationBuilder.DropTable(
                name: "KSEF_CONFIGURATION");

            // This drop undoes the second CreateTable, which returns the database to its state
            // before Up.
            migrationBuilder.DropTable(
                name: "KSEF_SALE");
        }
    }
}
