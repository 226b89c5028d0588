/*
 * Builds the Firebird schema for an email module through Entity Framework Core's migration API: a
 * table of SMTP and OAuth2 sender settings, a queue of outgoing messages with retry state, and an
 * archive of messages with their final outcome. The queue and the archive each point to a settings
 * row through a nullable CONFIGURATION_ID. Its foreign key is set to null when that settings row
 * is deleted, so messages outlive their settings. Up creates the tables in dependency order and
 * only then adds the indexes, each of which needs its table to exist already.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddEmailModule : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Created first because EMAIL_ARCHIVE and EMAIL_QUEUE both hold foreign keys to this
            // table. Creating them earlier would fail on the missing principal table.
            // TIMEOUT_SECONDS falls back to 30 and IS_ACTIVE to false, so a new
            // configuration is inactive until it is switched on.
            migrationBuilder.CreateTable(
                name: "EMAIL_CONFIGURATION",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    NAME = table.Column<string>(type: "VARCHAR(200)", maxLength: 200, nullable: false),
                    DESCRIPTION = table.Column<string>(type: "VARCHAR(1000)", maxLength: 1000, nullable: true),
                    SMTP_HOST = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    SMTP_PORT = table.Column<int>(type: "INTEGER", nullable: false),
                    AUTH_TYPE = table.Column<int>(type: "INTEGER", nullable: false),
                    ENCRYPTION_TYPE = table.Column<int>(type: "INTEGER", nullable: false),
                    USERNAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    PASSWORD = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    OAUTH2_CLIENT_ID = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    OAUTH2_CLIENT_SECRET = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    OAUTH2_REFRESH_TOKEN = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    OAUTH2_ACCESS_TOKEN = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    OAUTH2_TOKEN_EXPIRES_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    DEFAULT_FROM_EMAIL = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    DEFAULT_FROM_NAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    TIMEOUT_SECONDS = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 30),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    UPDATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP")
                },
                constraints: table =>
                {
                    // ID is filled by a Firebird identity column, so inserts need not supply it.
                    // This key is the principal column that both foreign keys below point at, so
                    // it must exist before either of them is declared.
                    table.PrimaryKey("PK_EMAIL_CONFIGURATION", x => x.ID);
                });

            // Holds the same sender, recipient, subject, body and attachment columns as
            // EMAIL_QUEUE. FINAL_STATUS and ERROR_MESSAGE take the place of STATUS and LAST_ERROR,
            // and there are no priority or scheduling columns. The bodies and ATTACHMENTS_JSON are
            // BLOB SUB_TYPE TEXT, so they have no length cap, unlike the VARCHAR columns.
            // CREATED_AT has no default here, so each insert must supply it, while ARCHIVED_AT
            // falls back to the server's time at insert.
            migrationBuilder.CreateTable(
                name: "EMAIL_ARCHIVE",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    FROM_EMAIL = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    FROM_NAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    TO_EMAIL = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: false),
                    CC_EMAIL = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    BCC_EMAIL = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    SUBJECT = table.Column<string>(type: "VARCHAR(1000)", maxLength: 1000, nullable: false),
                    BODY_TEXT = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    BODY_HTML = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    ATTACHMENTS_JSON = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    FINAL_STATUS = table.Column<int>(type: "INTEGER", nullable: false),
                    RETRY_COUNT = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 0),
                    ERROR_MESSAGE = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    CONFIGURATION_ID = table.Column<int>(type: "INTEGER", nullable: true),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false),
                    SENT_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    ARCHIVED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP")
                },
                constraints: table =>
                {
                    // Primary key on the identity ID column, which the database generates just as
                    // it does in EMAIL_CONFIGURATION.
                    table.PrimaryKey("PK_EMAIL_ARCHIVE", x => x.ID);
                    // SetNull means that deleting a configuration keeps its archived messages but
                    // clears their CONFIGURATION_ID, which works only because that column is
                    // nullable. The constraint name is used exactly as written, trailing tilde
                    // included, so any later step that drops or renames this key must use the same
                    // string.
                    table.ForeignKey(
                        name: "FK_EMAIL_ARCHIVE_EMAIL_CONFIGU~",
                        column: x => x.CONFIGURATION_ID,
                        principalTable: "EMAIL_CONFIGURATION",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.SetNull);
                });

            // RETRY_COUNT starts at 0 and MAX_RETRIES defaults to 10 per message. NEXT_RETRY_AT
            // stays null until a retry is scheduled.
            migrationBuilder.CreateTable(
                name: "EMAIL_QUEUE",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    FROM_EMAIL = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: false),
                    FROM_NAME = table.Column<string>(type: "VARCHAR(500)", maxLength: 500, nullable: true),
                    TO_EMAIL = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: false),
                    CC_EMAIL = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    BCC_EMAIL = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    SUBJECT = table.Column<string>(type: "VARCHAR(1000)", maxLength: 1000, nullable: false),
                    BODY_TEXT = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    BODY_HTML = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    PRIORITY = table.Column<int>(type: "INTEGER", nullable: false),
                    ATTACHMENTS_JSON = table.Column<string>(type: "BLOB SUB_TYPE TEXT", nullable: true),
                    STATUS = table.Column<int>(type: "INTEGER", nullable: false),
                    RETRY_COUNT = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 0),
                    MAX_RETRIES = table.Column<int>(type: "INTEGER", nullable: false, defaultValue: 10),
                    LAST_ERROR = table.Column<string>(type: "VARCHAR(2000)", maxLength: 2000, nullable: true),
                    CONFIGURATION_ID = table.Column<int>(type: "INTEGER", nullable: true),
                    SCHEDULED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    LAST_ATTEMPT_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    SENT_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true),
                    NEXT_RETRY_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: true)
                },
                constraints: table =>
                {
                    // Primary key on the queue's database-generated ID.
                    table.PrimaryKey("PK_EMAIL_QUEUE", x => x.ID);
                    // As with the archive's key, SetNull leaves queued messages in place when
                    // their configuration is deleted and clears their CONFIGURATION_ID. Queue rows
                    // can therefore exist with no configuration at all.
                    table.ForeignKey(
                        name: "FK_EMAIL_QUEUE_EMAIL_CONFIGURA~",
                        column: x => x.CONFIGURATION_ID,
                        principalTable: "EMAIL_CONFIGURATION",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.SetNull);
                });

            // Non-unique index on ARCHIVED_AT, so queries that filter or sort archive rows by the
            // time they were archived can avoid scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_ARCHIVE_ARCHIVED_AT",
                table: "EMAIL_ARCHIVE",
                column: "ARCHIVED_AT");

            // Index on CONFIGURATION_ID so that archived messages can be found per configuration.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_ARCHIVE_CONFIG_ID",
                table: "EMAIL_ARCHIVE",
                column: "CONFIGURATION_ID");

            // Index on FINAL_STATUS for selecting archived messages by outcome. The column has no
            // default, so every archived row carries a status set at insert.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_ARCHIVE_STATUS",
                table: "EMAIL_ARCHIVE",
                column: "FINAL_STATUS");

            // Index on IS_ACTIVE for picking out the active configurations. Because the column
            // defaults to false, rows inserted without the flag fall among the inactive ones.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_CONFIG_IS_ACTIVE",
                table: "EMAIL_CONFIGURATION",
                column: "IS_ACTIVE");

            // The index is not unique, so the database accepts two configurations with the same
            // NAME; the index only speeds up lookups by name.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_CONFIG_NAME",
                table: "EMAIL_CONFIGURATION",
                column: "NAME");

            // Index on CONFIGURATION_ID for finding queued messages per configuration.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_QUEUE_CONFIG_ID",
                table: "EMAIL_QUEUE",
                column: "CONFIGURATION_ID");

            // Index on CREATED_AT, which the database fills at insert when the column is omitted,
            // for ordering queued messages or selecting them by age.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_QUEUE_CREATED_AT",
                table: "EMAIL_QUEUE",
                column: "CREATED_AT");

            // Composite index in the order STATUS, PRIORITY, NEXT_RETRY_AT. A query can use it for
            // an equality on STATUS alone, on STATUS and PRIORITY, or on all three, and for
            // ordering within those prefixes. A filter on PRIORITY or NEXT_RETRY_AT without STATUS
            // cannot use it through its leading column. Reordering the columns changes which
            // queries it serves.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_QUEUE_SEND_ORDER",
                table: "EMAIL_QUEUE",
                columns: new[] { "STATUS", "PRIORITY", "NEXT_RETRY_AT" });

            // Single-column index on STATUS for selecting queued messages by their state.
            migrationBuilder.CreateIndex(
                name: "IX_EMAIL_QUEUE_STATUS",
                table: "EMAIL_QUEUE",
                column: "STATUS");
        }
    }
}
