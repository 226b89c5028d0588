/*
 * Creates the credentials table and the session-token table that depends on it, then adds indexes
 * to both; Down removes the two tables again. Up must create KSEF_AUTH_CREDENTIALS before
 * KSEF_SESSION_TOKEN, because the token table's foreign key points at it. The designer's target
 * model also lists configuration and sale tables, which these two methods do not create or drop.
 */
#nullable disable
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddKsefAuthentication : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is a Firebird identity column, so inserts leave it out and the database assigns
            // it. PROFILE_NAME is the only required text column here; the token, certificate, key
            // and password columns may all be null. A new row defaults to inactive (IS_ACTIVE
            // false), and both timestamps default to the server's CURRENT_TIMESTAMP.
            migrationBuilder.CreateTable(
                name: "KSEF_AUTH_CREDENTIALS",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    PROFILE_NAME = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: false),
                    AUTH_TYPE = table.Column<int>(type: "INTEGER", nullable: false),
                    KSEF_TOKEN = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    CERTIFICATE = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    PRIVATE_KEY = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    PRIVATE_KEY_PASSWORD = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    REMEMBER_CREDENTIALS = table.Column<bool>(type: "BOOLEAN", nullable: false),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    UPDATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KSEF_AUTH_CREDENTIALS", x => x.ID);
                });

            // Both token texts and both expiry times are required. A new token row defaults to
            // active, the opposite of the credentials table's default.
            migrationBuilder.CreateTable(
                name: "KSEF_SESSION_TOKEN",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    CREDENTIALS_ID = table.Column<int>(type: "INTEGER", nullable: false),
                    SESSION_REFERENCE_NUMBER = table.Column<string>(type: "VARCHAR(128)", maxLength: 128, nullable: true),
                    ACCESS_TOKEN = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: false),
                    ACCESS_TOKEN_EXPIRES_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false),
                    REFRESH_TOKEN = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: false),
                    REFRESH_TOKEN_EXPIRES_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    LAST_REFRESHED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KSEF_SESSION_TOKEN", x => x.ID);
                    // The name is cut to 31 characters and ends in a tilde, matching the
                    // 31-character identifier limit in the designer model:
                    // "FK_KSEF_SESSION_TOKEN_KSEF_AUT~" counts exactly 31. Cascade means that
                    // deleting a credentials row also deletes all of its session tokens.
                    table.ForeignKey(
                        name: "FK_KSEF_SESSION_TOKEN_KSEF_AUT~",
                        column: x => x.CREDENTIALS_ID,
                        principalTable: "KSEF_AUTH_CREDENTIALS",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_KSEF_AUTH_CREDENTIALS_IS_ACTIVE",
                table: "KSEF_AUTH_CREDENTIALS",
                column: "IS_ACTIVE");

            // This index is not unique, so the schema allows two credentials rows with the same
            // profile name.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_AUTH_CREDENTIALS_PROFILE_NAME",
                table: "KSEF_AUTH_CREDENTIALS",
                column: "PROFILE_NAME");

            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SESSION_TOKEN_CREDENTIALS_ID",
                table: "KSEF_SESSION_TOKEN",
                column: "CREDENTIALS_ID");

            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SESSION_TOKEN_IS_ACTIVE",
                table: "KSEF_SESSION_TOKEN",
                column: "IS_ACTIVE");

            // Indexing the refresh expiry lets queries filter or sort tokens by that time without
            // scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SESSION_TOKEN_REFRESH_EXPIRES_AT",
                table: "KSEF_SESSION_TOKEN",
                column: "REFRESH_TOKEN_EXPIRES_AT");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Session tokens are dropped first. Dropping the credentials table while this table's
            // foreign key still references it would fail.
            migrationBuilder.DropTable(
                name: "KSEF_SESSION_TOKEN");

            migrationBuilder.DropTable(
                name: "KSEF_AUTH_CREDENTIALS");
        }
    }
}
