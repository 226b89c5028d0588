/*
 * Adds, and on rollback removes, a Firebird table for stored invoice processing errors, along with
 * three single-column indexes. Up creates the table before its indexes, because each CreateIndex
 * needs the table to exist. Down only drops the table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddInvoiceProcessingErrors : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is generated by the database as an identity column. ERROR_TIME defaults to
            // CURRENT_TIMESTAMP and IS_ACKNOWLEDGED defaults to false, so an insert may omit them.
            // The text BLOB columns for the message and details have no length cap, unlike the
            // VARCHAR columns.
            migrationBuilder.CreateTable(
                name: "KSEF_INVOICE_PROCESSING_ERROR",
                columns: table => new
                {
                    ID = table.Column<long>(type: "BIGINT", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    SOURCE_TYPE = table.Column<string>(type: "VARCHAR(50)", maxLength: 50, nullable: false),
                    FILE_NAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    FILE_PATH = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    ERROR_MESSAGE = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: false),
                    ERROR_DETAILS = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    ERROR_TIME = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    SEVERITY = table.Column<string>(type: "VARCHAR(20)", maxLength: 20, nullable: true),
                    IS_ACKNOWLEDGED = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false),
                    ACKNOWLEDGED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    NOTES = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true)
                },
                constraints: table =>
                {
                    // The primary key sits on the generated ID alone, so rows with identical error
                    // content are still stored separately.
                    table.PrimaryKey("PK_KSEF_INVOICE_PROCESSING_ERR~", x => x.ID);
                });

            // Each index covers one column. A filter on IS_ACKNOWLEDGED alone can use this one,
            // but no composite index serves filters that combine columns.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_PROC_ERROR_ACKNOWLEDGED",
                table: "KSEF_INVOICE_PROCESSING_ERROR",
                column: "IS_ACKNOWLEDGED");

            // This index covers SOURCE_TYPE.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_PROC_ERROR_SOURCE",
                table: "KSEF_INVOICE_PROCESSING_ERROR",
                column: "SOURCE_TYPE");

            // This index covers ERROR_TIME.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_PROC_ERROR_TIME",
                table: "KSEF_INVOICE_PROCESSING_ERROR",
                column: "ERROR_TIME");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its primary key and indexes, so no DropIndex calls
            // are needed. Every stored error row is lost.
            migrationBuilder.DropTable(
                name: "KSEF_INVOICE_PROCESSING_ERROR");
        }
    }
}
