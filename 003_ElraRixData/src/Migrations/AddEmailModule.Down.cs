/*
 * Rolls back the migration by dropping the EMAIL_ARCHIVE, EMAIL_QUEUE and EMAIL_CONFIGURATION
 * tables in that order, which also discards every row they hold.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddEmailModule : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable("EMAIL_ARCHIVE");
            migrationBuilder.DropTable("EMAIL_QUEUE");
            migrationBuilder.DropTable("EMAIL_CONFIGURATION");
        }
    }
}
