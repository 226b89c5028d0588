/*
 * Adds a table of offline certificate profiles to the Firebird database and removes it on
 * rollback. Up creates the table with an identity key and timestamps defaulting to
 * CURRENT_TIMESTAMP, then builds three indexes on it. Down drops the table. The columns and index
 * names here must stay in step with the model the designer part of this class builds.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddKsefOfflineCertificateConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only ID, PROFILE_NAME, CREATED_AT, UPDATED_AT and IS_ACTIVE are non-null.
            // CERTIFICATE and PRIVATE_KEY are text blobs, so they have no length cap. IS_ACTIVE
            // defaults to false, so new rows are inactive unless the insert sets it.
            migrationBuilder.CreateTable(
                name: "KSEF_OFFLINE_CERTIFICATE_CONFIG",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    PROFILE_NAME = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: false),
                    DESCRIPTION = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    CERTIFICATE = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    PRIVATE_KEY = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    PRIVATE_KEY_PASSWORD = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    CERTIFICATE_SUBJECT = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    CERTIFICATE_THUMBPRINT = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: true),
                    VALID_FROM = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    VALID_TO = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    ISSUER = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    SERIAL_NUMBER = table.Column<string>(type: "VARCHAR(100)", maxLength: 100, nullable: true),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    UPDATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false)
                },
                constraints: table =>
                {
                    // The key name is exactly 31 characters, the identifier limit set in the
                    // model, so any rename must stay within it.
                    table.PrimaryKey("PK_KSEF_OFFLINE_CERTIFICATE_CO~", x => x.ID);
                });

            // None of the three indexes is unique, so several rows may share the same flag,
            // thumbprint or expiry.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_OFFLINE_CERT_IS_ACTIVE",
                table: "KSEF_OFFLINE_CERTIFICATE_CONFIG",
                column: "IS_ACTIVE");

            // Because this index is not unique, one certificate may be stored under more than one
            // profile.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_OFFLINE_CERT_THUMBPRINT",
                table: "KSEF_OFFLINE_CERTIFICATE_CONFIG",
                column: "CERTIFICATE_THUMBPRINT");

            // VALID_TO is nullable, so this index also holds entries for rows with no expiry.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_OFFLINE_CERT_VALID_TO",
                table: "KSEF_OFFLINE_CERTIFICATE_CONFIG",
                column: "VALID_TO");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes every stored certificate and key, and its indexes go with
            // it.
            migrationBuilder.DropTable(
                name: "KSEF_OFFLINE_CERTIFICATE_CONFIG");
        }
    }
}
