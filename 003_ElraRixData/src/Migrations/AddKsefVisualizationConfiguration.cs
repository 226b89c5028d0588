/*
 * Adds a Firebird table that holds visualization settings, and removes it again on rollback. Up
 * creates the table with a 16-byte binary GUID key and an index on IS_ACTIVE. Down drops the
 * table. The partial designer class describes the same columns in its model snapshot.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddKsefVisualizationConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // These defaults live in the database, so an insert that omits them gets AUTO_GENERATE
            // false, INCLUDE_QR_CODE true, IS_ACTIVE false, "{ksef_number}.html" as the template
            // and current timestamps. ID has no database default, so EF supplies the GUID when it
            // adds a row.
            migrationBuilder.CreateTable(
                name: "KSEF_VISUALIZATION_CONFIG",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "CHAR(16) CHARACTER SET OCTETS", nullable: false),
                    AUTO_GENERATE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false),
                    OUTPUT_FOLDER = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: false),
                    FILE_NAME_TEMPLATE = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false, defaultValue: "{ksef_number}.html"),
                    INCLUDE_QR_CODE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: true),
                    APP_NAME = table.Column<string>(type: "VARCHAR(200)", maxLength: 200, nullable: true),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    UPDATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false),
                    NOTES = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KSEF_VISUALIZATION_CONFIG", x => x.ID);
                });

            // The index is not unique, so any number of rows may be flagged active at once.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_VISUALIZATION_CONFIG_IS_ACTIVE",
                table: "KSEF_VISUALIZATION_CONFIG",
                column: "IS_ACTIVE");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards its rows and its index, so no settings survive a
            // rollback.
            migrationBuilder.DropTable(
                name: "KSEF_VISUALIZATION_CONFIG");
        }
    }
}
