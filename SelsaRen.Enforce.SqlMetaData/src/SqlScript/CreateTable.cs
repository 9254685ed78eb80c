/*
 * Describes a CREATE TABLE statement, deriving its scope from the name's prefix and its clustering
 * from the optional CLUSTERED/NONCLUSTERED token; each value is recomputed on access.
 */
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public sealed class CreateTable : CreateColumned
  {
    /// <summary>
    /// Obtains the table's scope - LOCAL,  GLOBAL or Regular
    /// </summary>
    public TableScope Scope => LazyLoadedTableScope();

    /// <summary>
    /// Obtains the table's name
    /// </summary>
    public string Name => objectName;

    /// <summary>
    /// Obtains the table clustering kind - CLUSTERED/NONCLUSTERED
    /// </summary>
    public ClusteringKind ClusteringKind => LazyLoadedClusteringKind();

    internal override string el_specific_part_name => "table";

    public CreateTable(StatementBuilder builder) : base(builder)
    {
    }

    private ClusteringKind LazyLoadedClusteringKind()
    {
      // Lower-cased so the match ignores case; an absent token gives an empty string and falls to
      // NotSpecified.
      var kind = Stick.Text(".//clustered_or_nonclustered_tag_opt").ToLower();
      switch (kind)
      {
        case "clustered":
          return ClusteringKind.Clustered;

        case "nonclustered":
          return ClusteringKind.NonClustered;

        default:
          return ClusteringKind.NotSpecified;
      }
    }

    private TableScope LazyLoadedTableScope()
    {
      var name = objectName;
      // The double-hash test comes first because "##t" also starts with "#" and would otherwise be
      // reported as a local temporary table.
      if (name.StartsWith("##"))
      {
        return TableScope.GlobalTemporary;
      }
      if (name.StartsWith("#"))
      {
        return TableScope.Temporary;
      }
      else
      {
        return TableScope.Regular;
      }
    }
  }
}
