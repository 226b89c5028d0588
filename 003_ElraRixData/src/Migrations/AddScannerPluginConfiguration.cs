/*
 * Applying this migration creates the KSEF_SCANNER_PLUGIN_CONFIG table, then its primary key and
 * two indexes; reverting it drops the table. Up must create the table before the indexes, because
 * each CreateIndex names that table.
 */
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddScannerPluginConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is a Firebird identity column, so the database assigns it. An insert that omits
            // IS_ENABLED gets false, one that omits PRIORITY gets 100, and both timestamps get
            // CURRENT_TIMESTAMP; these defaults apply only at insert.
            migrationBuilder.CreateTable(
                name: "KSEF_SCANNER_PLUGIN_CONFIG",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    PLUGIN_NAME = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: false),
                    ASSEMBLY_PATH = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    CLASS_NAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    CONFIGURATION_JSON = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    IS_ENABLED = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false),
                    PRIORITY = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 100),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    UPDATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KSEF_SCANNER_PLUGIN_CONFIG", x => x.ID);
                });

            // Column order matters here: the index leads with IS_ENABLED, so it can serve filters
            // on IS_ENABLED alone or with PRIORITY, but not on PRIORITY alone.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_PLUGIN_CONFIG_ENABLED_PRIORITY",
                table: "KSEF_SCANNER_PLUGIN_CONFIG",
                columns: new[] { "IS_ENABLED", "PRIORITY" });

            // Being unique, this index makes any insert or update that repeats an existing
            // PLUGIN_NAME fail.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_PLUGIN_CONFIG_NAME",
                table: "KSEF_SCANNER_PLUGIN_CONFIG",
                column: "PLUGIN_NAME",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its primary key and both indexes, so no separate
            // DropIndex calls are needed.
            migrationBuilder.DropTable(
                name: "KSEF_SCANNER_PLUGIN_CONFIG");
        }
    }
}
