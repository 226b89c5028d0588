/*
 * Adds the seller configuration table and its bank account table to the Firebird schema, indexes
 * both, and removes them again in Down. Up creates KSEF_SELLER_CONFIGURATION before
 * KSEF_BANK_ACCOUNT, because the bank account foreign key points at the seller ID column. The
 * columns mirror the KsefSellerConfiguration and KsefBankAccount models: required strings become
 * NOT NULL, MaxLength values become VARCHAR sizes, and enum properties are stored as nullable
 * INTEGER. Deleting a seller row cascades to its bank accounts.
 */
using System;
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddSellerConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ID is a Firebird identity column, so the database assigns the key on insert. The
            // KOD_KRAJU default of "PL" matches the entity initializer. The CURRENT_TIMESTAMP and
            // false defaults apply only to rows inserted without those columns.
            migrationBuilder.CreateTable(
                name: "KSEF_SELLER_CONFIGURATION",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    NIP = table.Column<string>(type: "VARCHAR(20)", maxLength: 20, nullable: false),
                    NAZWA = table.Column<string>(type: "VARCHAR(512)", maxLength: 512, nullable: false),
                    PREFIKS_PODATNIKA = table.Column<string>(type: "VARCHAR(2)", maxLength: 2, nullable: true),
                    NR_EORI = table.Column<string>(type: "VARCHAR(256)", maxLength: 256, nullable: true),
                    KOD_KRAJU = table.Column<string>(type: "VARCHAR(2)", maxLength: 2, nullable: false, defaultValue: "PL"),
                    ADRES_L1 = table.Column<string>(type: "VARCHAR(512)", maxLength: 512, nullable: false),
                    ADRES_L2 = table.Column<string>(type: "VARCHAR(512)", maxLength: 512, nullable: true),
                    GLN = table.Column<string>(type: "VARCHAR(13)", maxLength: 13, nullable: true),
                    KOD_KRAJU_KORESP = table.Column<string>(type: "VARCHAR(2)", maxLength: 2, nullable: true),
                    ADRES_KORESP_L1 = table.Column<string>(type: "VARCHAR(512)", maxLength: 512, nullable: true),
                    ADRES_KORESP_L2 = table.Column<string>(type: "VARCHAR(512)", maxLength: 512, nullable: true),
                    GLN_KORESP = table.Column<string>(type: "VARCHAR(13)", maxLength: 13, nullable: true),
                    EMAIL = table.Column<string>(type: "VARCHAR(256)", maxLength: 256, nullable: true),
                    TELEFON = table.Column<string>(type: "VARCHAR(16)", maxLength: 16, nullable: true),
                    EMAIL2 = table.Column<string>(type: "VARCHAR(256)", maxLength: 256, nullable: true),
                    TELEFON2 = table.Column<string>(type: "VARCHAR(16)", maxLength: 16, nullable: true),
                    EMAIL3 = table.Column<string>(type: "VARCHAR(256)", maxLength: 256, nullable: true),
                    TELEFON3 = table.Column<string>(type: "VARCHAR(16)", maxLength: 16, nullable: true),
                    STATUS_INFO_PODATNIKA = table.Column<int>(type: "INTEGER", nullable: true),
                    PELNA_NAZWA = table.Column<string>(type: "VARCHAR(256)", maxLength: 256, nullable: true),
                    KRS = table.Column<string>(type: "VARCHAR(10)", maxLength: 10, nullable: true),
                    REGON = table.Column<string>(type: "VARCHAR(14)", maxLength: 14, nullable: true),
                    BDO = table.Column<string>(type: "VARCHAR(9)", maxLength: 9, nullable: true),
                    STOPKA_FAKTURY_1 = table.Column<string>(type: "VARCHAR(4000)", maxLength: 4000, nullable: true),
                    STOPKA_FAKTURY_2 = table.Column<string>(type: "VARCHAR(4000)", maxLength: 4000, nullable: true),
                    STOPKA_FAKTURY_3 = table.Column<string>(type: "VARCHAR(4000)", maxLength: 4000, nullable: true),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    UPDATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP"),
                    IS_ACTIVE = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false)
                },
                constraints: table =>
                {
                    // The constraint name follows the PK_<table> pattern, so a later migration can
                    // refer to it when changing the key.
                    table.PrimaryKey("PK_KSEF_SELLER_CONFIGURATION", x => x.ID);
                });

            // NR_RB is capped at 34 characters, matching the entity's account-number limit.
            // RACHUNEK_WLASNY_BANKU stores the BankOwnAccountType enum as an integer and stays
            // null when no value is chosen.
            migrationBuilder.CreateTable(
                name: "KSEF_BANK_ACCOUNT",
                columns: table => new
                {
                    ID = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Fb:ValueGenerationStrategy", FbValueGenerationStrategy.IdentityColumn),
                    SELLER_CONFIGURATION_ID = table.Column<int>(type: "INTEGER", nullable: false),
                    NR_RB = table.Column<string>(type: "VARCHAR(34)", maxLength: 34, nullable: false),
                    SWIFT = table.Column<string>(type: "VARCHAR(11)", maxLength: 11, nullable: true),
                    RACHUNEK_WLASNY_BANKU = table.Column<int>(type: "INTEGER", nullable: true),
                    NAZWA_BANKU = table.Column<string>(type: "VARCHAR(256)", maxLength: 256, nullable: true),
                    OPIS_RACHUNKU = table.Column<string>(type: "VARCHAR(256)", maxLength: 256, nullable: true),
                    IS_DEFAULT = table.Column<bool>(type: "BOOLEAN", nullable: false, defaultValue: false),
                    CREATED_AT = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP")
                },
                constraints: table =>
                {
                    // Each account gets its own identity key, so one seller can own any number of
                    // account rows.
                    table.PrimaryKey("PK_KSEF_BANK_ACCOUNT", x => x.ID);
                    // The constraint name is cut to 31 characters and ends in "~", which fits the
                    // 31-character identifier limit declared in the model snapshot. Cascade means
                    // that deleting a seller configuration also deletes every bank account that
                    // references it.
                    table.ForeignKey(
                        name: "FK_KSEF_BANK_ACCOUNT_KSEF_SELL~",
                        column: x => x.SELLER_CONFIGURATION_ID,
                        principalTable: "KSEF_SELLER_CONFIGURATION",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // The composite index covers lookups of a seller's default account by seller ID and
            // IS_DEFAULT. It is not unique, so the database does not stop a seller from having
            // more than one default account.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_BANK_ACCOUNT_DEFAULT",
                table: "KSEF_BANK_ACCOUNT",
                columns: new[] { "SELLER_CONFIGURATION_ID", "IS_DEFAULT" });

            // This index on the foreign key alone speeds up loading all accounts of one seller and
            // the cascade delete check. Its name matches HasDatabaseName in the model snapshot.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_BANK_ACCOUNT_SELLER_ID",
                table: "KSEF_BANK_ACCOUNT",
                column: "SELLER_CONFIGURATION_ID");

            // Supports queries that pick the active seller configuration by IS_ACTIVE.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SELLER_CONFIG_IS_ACTIVE",
                table: "KSEF_SELLER_CONFIGURATION",
                column: "IS_ACTIVE");

            // The NIP index is not unique, so several configuration rows may hold the same NIP.
            migrationBuilder.CreateIndex(
                name: "IX_KSEF_SELLER_CONFIG_NIP",
                table: "KSEF_SELLER_CONFIGURATION",
                column: "NIP");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The bank account table is dropped first, because its foreign key would block
            // dropping the seller table while it still exists.
            migrationBuilder.DropTable(
                name: "KSEF_BANK_ACCOUNT");

            // Dropping the seller table last removes the table that the bank account table
            // depended on.
            migrationBuilder.DropTable(
                name: "KSEF_SELLER_CONFIGURATION");
        }
    }
}
