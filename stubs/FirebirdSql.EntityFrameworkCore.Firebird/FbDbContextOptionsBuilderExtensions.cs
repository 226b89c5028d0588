// Stand-in for FirebirdSql.EntityFrameworkCore.Firebird (the EF Core Firebird provider, not served by the
// package registry): UseFirebird opens EF Core SQLite on the database file the Firebird connection string names.
using System.Data.Common;
using FirebirdSql.EntityFrameworkCore.Firebird.Migrations;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Microsoft.EntityFrameworkCore
{
    /// <summary>
    /// Registers the database provider on a context's options.
    /// </summary>
    public static class FbDbContextOptionsBuilderExtensions
    {
        /// <summary>
        /// Uses the database file given by Database= in the Firebird connection string. The other
        /// keywords (User, Password, DataSource, Port, Charset, ...) belong to a Firebird server and are not used.
        /// </summary>
        public static DbContextOptionsBuilder UseFirebird(this DbContextOptionsBuilder optionsBuilder, string connectionString)
        {
            var firebird = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var database = firebird.TryGetValue("Database", out var value) ? Convert.ToString(value) : null;
            if (string.IsNullOrWhiteSpace(database))
                throw new ArgumentException("Connection string has no Database= path.", nameof(connectionString));

            optionsBuilder.UseSqlite($"Data Source={database}");
            return optionsBuilder.ReplaceService<IMigrationsSqlGenerator, FbMigrationsSqlGenerator>();
        }
    }
}
