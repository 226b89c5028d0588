using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ElraRix.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(KsefDbContext))]
    [Migration("20251127185809_AddEmailModule")]
    public partial class AddEmailModule : Migration
    {
    }
}
