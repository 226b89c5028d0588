// Stand-in for FirebirdSql.EntityFrameworkCore.Firebird (the EF Core Firebird provider, not served by the
// package registry): the value generation strategies the migrations name under "Fb:ValueGenerationStrategy".
namespace FirebirdSql.EntityFrameworkCore.Firebird.Metadata
{
    /// <summary>
    /// How a Firebird key column gets its values.
    /// </summary>
    public enum FbValueGenerationStrategy
    {
        None,
        SequenceTrigger,
        IdentityColumn
    }
}
