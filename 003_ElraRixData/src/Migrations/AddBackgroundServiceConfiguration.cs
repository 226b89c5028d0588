/*
 * Creates the BACKGROUND_SERVICE_CONFIG table, which holds interval settings in seconds plus a
 * modification timestamp. Down drops the table again, undoing Up.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddBackgroundServiceConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every interval column is non-null with a database default, so a row inserted without
            // them gets 300, 120, 60, 300 and 60 seconds in column order. ID is declared without
            // an identity strategy, so each insert must give its own key.
            migrationBuilder.CreateTable(
                name: "BACKGROUND_SERVICE_CONFIG",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false),
                    SCANNER_INTERVAL_SECONDS = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 300),
                    SENDER_SEND_INTERVAL_SECONDS = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 120),
                    SENDER_CHECK_INTERVAL_SECONDS = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 60),
                    SENDER_UPO_INTERVAL_SECONDS = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 300),
                    EMAIL_SEND_INTERVAL_SECONDS = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 60),
                    MODIFIED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP")
                },
                constraints: table =>
                {
                    // ID alone forms the primary key, so each ID value can appear in only one row.
                    table.PrimaryKey("PK_BACKGROUND_SERVICE_CONFIG", x => x.ID);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards any stored interval rows.
            migrationBuilder.DropTable(
                name: "BACKGROUND_SERVICE_CONFIG");
        }
    }
}
