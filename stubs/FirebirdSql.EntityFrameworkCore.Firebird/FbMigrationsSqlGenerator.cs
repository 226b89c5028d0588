// Stand-in for FirebirdSql.EntityFrameworkCore.Firebird (the EF Core Firebird provider, not served by the
// package registry): turns the Firebird column types of the migrations into ones SQLite can create.
using FirebirdSql.EntityFrameworkCore.Firebird.Metadata;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Update;

namespace FirebirdSql.EntityFrameworkCore.Firebird.Migrations
{
    /// <summary>
    /// SQLite migrations SQL with two Firebird column forms rewritten: CHAR(16) CHARACTER SET OCTETS
    /// (a Guid kept as 16 bytes) becomes BLOB, and a Firebird identity column becomes an INTEGER
    /// autoincrement key, the only SQLite column that numbers itself.
    /// </summary>
    public class FbMigrationsSqlGenerator : SqliteMigrationsSqlGenerator
    {
        private const string FbValueGenerationStrategyAnnotation = "Fb:ValueGenerationStrategy";
        private const string SqliteAutoincrementAnnotation = "Sqlite:Autoincrement";

        /// <summary>
        /// Creates the generator over the SQLite provider's dependencies.
        /// </summary>
        public FbMigrationsSqlGenerator(MigrationsSqlGeneratorDependencies dependencies, IRelationalAnnotationProvider migrationsAnnotations)
            : base(dependencies, migrationsAnnotations)
        {
        }

        /// <inheritdoc />
        public override IReadOnlyList<MigrationCommand> Generate(IReadOnlyList<MigrationOperation> operations, IModel? model = null, MigrationsSqlGenerationOptions options = MigrationsSqlGenerationOptions.Default)
        {
            foreach (var operation in operations)
            {
                IEnumerable<ColumnOperation> columns = operation switch
                {
                    CreateTableOperation createTable => createTable.Columns,
                    AddColumnOperation addColumn => [addColumn],
                    _ => []
                };
                foreach (var column in columns)
                    MapColumn(column);
            }

            return base.Generate(operations, model, options);
        }

        private static void MapColumn(ColumnOperation column)
        {
            if (string.Equals(column.ColumnType, "CHAR(16) CHARACTER SET OCTETS", StringComparison.OrdinalIgnoreCase))
                column.ColumnType = "BLOB";

            if (column[FbValueGenerationStrategyAnnotation] is FbValueGenerationStrategy.IdentityColumn)
            {
                column.ColumnType = "INTEGER";
                column[SqliteAutoincrementAnnotation] = true;
            }
        }
    }
}
