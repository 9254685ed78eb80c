/*
 * Reads the indexes of a table or view from SMO and scripts them. Sql2005Index.Read wraps each SMO
 * index as a SqlIndexedConstraint, sorts it into one of the caller's four lists (primary keys,
 * uniques, XML indexes, other indexes) and records its extended properties under the parent
 * object. SqlIndexedConstraint scripts keys as ALTER TABLE ... ADD, XML and plain indexes as
 * CREATE statements, and shares its column and option text with ScriptConstraint for CREATE TABLE.
 * Sql2005FulltextIndex finds its key index by name among the table's lists, so the table's indexes
 * must already be read when it is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// Sorts the indexes of a table or view by kind and writes lists of names.
    /// </summary>
    internal static class Sql2005Index
    {
        internal static void Read(Sql2005Database db, SqlObject parent, Smo.IndexCollection smoIndexes,
            List<SqlIndexedConstraint> primaryKeys, List<SqlIndexedConstraint> uniques, List<SqlIndexedConstraint> indexes,
            List<SqlIndexedConstraint> xmlIndexes)
        {
            foreach (Smo.Index i in smoIndexes)
            {
                SqlIndexedConstraint c = new SqlIndexedConstraint(parent, i, db.IsSql2008);
                // Key type is tested before IsXmlIndex; anything that is neither a key nor XML,
                // including a unique index that backs no constraint, goes to the general list.
                if (i.IndexKeyType == Smo.IndexKeyType.DriPrimaryKey)
                {
                    primaryKeys.Add(c);
                }
                else if (i.IndexKeyType == Smo.IndexKeyType.DriUniqueKey)
                {
                    uniques.Add(c);
                }
                else if (i.IsXmlIndex)
                {
                    xmlIndexes.Add(c);
                }
                else
                {
                    indexes.Add(c);
                }
                // Extended properties of an index sit at level 2 under the parent: type INDEX for
                // a plain index, CONSTRAINT for a primary or unique key.
                parent.ReadExProperties(i, parent.ObjectClassName, parent.Name,
                    i.IndexKeyType == Smo.IndexKeyType.None ? "INDEX" : "CONSTRAINT", i.Name);
            }
        }

        /// <summary>
        /// Writes each item's QualifiedName with ", " between them and no surrounding brackets;
        /// every item must implement ISqlObject or the cast throws, and an empty sequence writes
        /// nothing.
        /// </summary>
        internal static void ScriptNames(StringBuilder sb, IEnumerable names)
        {
            string separator = string.Empty;
            foreach (ISqlObject o in names)
            {
                sb.Append(separator).Append(o.QualifiedName);
                separator = ", ";
            }
        }
    }

    /// <summary>
    /// An index, or the primary key or unique constraint it backs.
    /// </summary>
    public class SqlIndexedConstraint : SqlSubObject, ISql2005IndexedConstraint
    {
        private readonly List<Sql2005IndexColumn> columns = new List<Sql2005IndexColumn>();
        private readonly Smo.IndexKeyType keyType;
        private readonly bool isXmlIndex;
        private readonly string parentXmlIndex;
        private readonly Smo.SecondaryXmlIndexType secondaryXmlIndexType;
        private readonly string filterDefinition;

        /// <summary>
        /// The sub-object type is INDEX for a plain index and CONSTRAINT for a key, matching the
        /// level-2 type used for its extended properties.
        /// </summary>
        internal SqlIndexedConstraint(SqlObject parent, Smo.Index i, bool isSql2008)
            : base(i.IndexKeyType == Smo.IndexKeyType.None ? "INDEX" : "CONSTRAINT", i.Name, parent)
        {
            Id = i.ID;
            keyType = i.IndexKeyType;
            IsClustered = i.IsClustered;
            IsUnique = i.IsUnique;
            IsDisabled = i.IsDisabled;
            FillFactor = i.FillFactor;
            FileGroupName = i.FileGroup;
            // SMO reports disallow flags; they are inverted so true means that lock kind is
            // allowed.
            AllowPageLocks = !i.DisallowPageLocks;
            AllowRowLocks = !i.DisallowRowLocks;
            isXmlIndex = i.IsXmlIndex;
            // The parent and secondary type are read only for XML indexes; other indexes keep the
            // defaults.
            if (isXmlIndex)
            {
                parentXmlIndex = i.ParentXmlIndex;
                secondaryXmlIndexType = i.SecondaryXmlIndexType;
            }
            // Filters are read only on SQL Server 2008 and never for XML indexes; otherwise
            // filterDefinition stays null and no WHERE clause is scripted.
            if (isSql2008 && !isXmlIndex)
            {
                filterDefinition = i.FilterDefinition;
            }
            // Key columns are numbered from 1 in SMO order, while included columns get 0 without
            // using up a number: key A, included B, key C give 1, 0, 2.
            int keyNo = 0;
            foreach (Smo.IndexedColumn c in i.IndexedColumns)
            {
                columns.Add(new Sql2005IndexColumn(this, c, c.IsIncluded ? 0 : ++keyNo));
            }
        }

        public int Id { get; private set; }
        public bool IsClustered { get; private set; }
        public bool IsUnique { get; private set; }
        public bool IsDisabled { get; private set; }
        public int FillFactor { get; private set; }
        public string FileGroupName { get; private set; }
        public bool AllowPageLocks { get; private set; }
        public bool AllowRowLocks { get; private set; }

        /// <summary>
        /// Key and included columns (<see cref="Sql2005IndexColumn"/>).
        /// </summary>
        public ICollection Columns { get { return columns; } }

        /// <summary>
        /// ALTER TABLE ... ADD CONSTRAINT for a key, else CREATE INDEX.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            // Primary keys and unique constraints are added to the table through ALTER TABLE
            // instead of being created as indexes.
            if (keyType != Smo.IndexKeyType.None)
            {
                sb.Append("ALTER TABLE ").Append(ParentName).Append(" ADD ");
                ScriptConstraint(sb);
                return;
            }
            if (isXmlIndex)
            {
                // An XML index without a parent XML index is primary; a secondary one names its
                // parent and its kind, upper-cased from the SMO enum, such as PATH, VALUE or
                // PROPERTY.
                sb.Append(string.IsNullOrEmpty(parentXmlIndex) ? "CREATE PRIMARY XML INDEX " : "CREATE XML INDEX ")
                    .Append(QualifiedName).Append(" ON ").Append(ParentName).Append(" (");
                Sql2005Index.ScriptNames(sb, columns);
                sb.Append(')');
                if (!string.IsNullOrEmpty(parentXmlIndex))
                {
                    sb.Append(" USING XML INDEX ").Append(SqlObject.Quote(parentXmlIndex)).Append(" FOR ")
                        .Append(secondaryXmlIndexType.ToString().ToUpperInvariant());
                }
                return;
            }
            sb.Append(IsUnique ? "CREATE UNIQUE " : "CREATE ").Append(IsClustered ? "CLUSTERED" : "NONCLUSTERED")
                .Append(" INDEX ").Append(QualifiedName).Append(" ON ").Append(ParentName);
            ScriptColumnsAndOptions(sb);
        }

        /// <summary>
        /// The PRIMARY KEY or UNIQUE constraint as CREATE TABLE lists it.
        /// </summary>
        internal void ScriptConstraint(StringBuilder sb)
        {
            // Inside a table type the constraint is unnamed, so the CONSTRAINT name prefix is
            // omitted.
            sb.Append(InTableType ? string.Empty : "CONSTRAINT " + QualifiedName + " ")
                .Append(keyType == Smo.IndexKeyType.DriPrimaryKey ? "PRIMARY KEY " : "UNIQUE ")
                .Append(IsClustered ? "CLUSTERED" : "NONCLUSTERED");
            ScriptColumnsAndOptions(sb);
        }

        private void ScriptColumnsAndOptions(StringBuilder sb)
        {
            // Key columns go in the first parenthesised list with an explicit direction, included
            // columns only in INCLUDE; key A descending and included B give (A DESC) INCLUDE (B),
            // with names as QualifiedName writes them.
            string separator = " (";
            foreach (Sql2005IndexColumn c in columns)
            {
                if (!c.IsIncludedColumn)
                {
                    sb.Append(separator).Append(c.QualifiedName).Append(c.IsDescending ? " DESC" : " ASC");
                    separator = ", ";
                }
            }
            sb.Append(')');
            separator = " INCLUDE (";
            foreach (Sql2005IndexColumn c in columns)
            {
                if (c.IsIncludedColumn)
                {
                    sb.Append(separator).Append(c.QualifiedName);
                    separator = ", ";
                }
            }
            // The separator becomes ", " only after the first included column, so it shows whether
            // INCLUDE was opened and needs closing.
            if (separator == ", ")
            {
                sb.Append(')');
            }
            // Set only for filtered SQL Server 2008 indexes; the definition is appended as SMO
            // gives it.
            if (!string.IsNullOrEmpty(filterDefinition))
            {
                sb.Append(" WHERE ").Append(filterDefinition);
            }
            List<string> options = new List<string>();
            // A fill factor of 0 means none was set, so it is left out.
            if (FillFactor > 0)
            {
                options.Add("FILLFACTOR = " + FillFactor);
            }
            if (!AllowRowLocks)
            {
                options.Add("ALLOW_ROW_LOCKS = OFF");
            }
            if (!AllowPageLocks)
            {
                options.Add("ALLOW_PAGE_LOCKS = OFF");
            }
            if (options.Count > 0)
            {
                sb.Append(" WITH (").Append(string.Join(", ", options.ToArray())).Append(')');
            }
            // Table types take no file group, so the ON clause is skipped there.
            if (!string.IsNullOrEmpty(FileGroupName) && !InTableType)
            {
                sb.Append(" ON ").Append(SqlObject.Quote(FileGroupName));
            }
        }
    }

    /// <summary>
    /// A column of an index.
    /// </summary>
    public class Sql2005IndexColumn : SqlSubObject
    {
        internal Sql2005IndexColumn(SqlIndexedConstraint index, Smo.IndexedColumn c, int keyNo) : base("COLUMN", c.Name, index)
        {
            IsDescending = c.Descending;
            IsIncludedColumn = c.IsIncluded;
            KeyNo = keyNo;
        }

        public bool IsDescending { get; private set; }
        public bool IsIncludedColumn { get; private set; }

        /// <summary>
        /// Place in the key from 1, 0 for an included column.
        /// </summary>
        public int KeyNo { get; private set; }
    }

    /// <summary>
    /// The full-text index of a table.
    /// </summary>
    public class Sql2005FulltextIndex : SqlSubObject
    {
        private readonly List<Sql2005FulltextIndexColumn> columns = new List<Sql2005FulltextIndexColumn>();

        /// <summary>
        /// The catalog name serves as the sub-object name of the full-text index.
        /// </summary>
        internal Sql2005FulltextIndex(Sql2005Database db, Sql2005Table table, Smo.FullTextIndex i) : base("FULLTEXT INDEX", i.CatalogName, table)
        {
            // Null when the catalog is not among the database's full-text catalogs; Script then
            // omits the ON clause.
            FulltextCatalog = db.Find(db.FulltextCatalogs, i.CatalogName, null) as Sql2005FulltextCatalog;
            FileGroupName = i.FilegroupName;
            IsDisabled = !i.IsEnabled;
            // Any other ChangeTracking value leaves the state null, which Script writes as OFF.
            switch (i.ChangeTracking)
            {
                case Smo.ChangeTracking.Automatic: ChangeTrackingState = "A"; break;
                case Smo.ChangeTracking.Manual: ChangeTrackingState = "M"; break;
                case Smo.ChangeTracking.Off: ChangeTrackingState = "O"; break;
            }
            // Searches primary keys, then uniques, then plain indexes for the named key index; the
            // ?? keeps an earlier match past non-matching items, and a later match replaces it.
            // With no match UniqueIndex stays null and KEY INDEX is written with no name.
            foreach (object o in table.PrimaryKeys)
            {
                UniqueIndex = Unique(o, i.UniqueIndexName) ?? UniqueIndex;
            }
            foreach (object o in table.Uniques)
            {
                UniqueIndex = Unique(o, i.UniqueIndexName) ?? UniqueIndex;
            }
            foreach (object o in table.Indexes)
            {
                UniqueIndex = Unique(o, i.UniqueIndexName) ?? UniqueIndex;
            }
            foreach (Smo.FullTextIndexColumn c in i.IndexedColumns)
            {
                columns.Add(new Sql2005FulltextIndexColumn(this, c));
            }
        }

        public Sql2005FulltextCatalog FulltextCatalog { get; private set; }
        public string FileGroupName { get; private set; }
        public bool IsDisabled { get; private set; }

        /// <summary>
        /// "A" (automatic), "M" (manual) or "O" (off).
        /// </summary>
        public string ChangeTrackingState { get; private set; }
        public SqlIndexedConstraint UniqueIndex { get; private set; }
        public ICollection Columns { get { return columns; } }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE FULLTEXT INDEX ON ").Append(ParentName);
            string separator = " (";
            foreach (Sql2005FulltextIndexColumn c in columns)
            {
                sb.Append(separator).Append(c.QualifiedName);
                if (!string.IsNullOrEmpty(c.TypeColumnName))
                {
                    sb.Append(" TYPE COLUMN ").Append(SqlObject.Quote(c.TypeColumnName));
                }
                separator = ", ";
            }
            // The list is opened only by the first column, so with no columns neither parenthesis
            // is written.
            if (columns.Count > 0)
            {
                sb.Append(')');
            }
            sb.Append(" KEY INDEX ").Append(UniqueIndex == null ? string.Empty : UniqueIndex.QualifiedName);
            if (FulltextCatalog != null)
            {
                sb.Append(" ON ").Append(FulltextCatalog.QualifiedName);
            }
            // Any state other than A or M, including null, is written as OFF.
            sb.Append(" WITH CHANGE_TRACKING ").Append(ChangeTrackingState == "A" ? "AUTO" : ChangeTrackingState == "M" ? "MANUAL" : "OFF");
        }

        private static SqlIndexedConstraint Unique(object o, string name)
        {
            // Every element of the table's index lists must be a SqlIndexedConstraint, or the cast
            // throws.
            SqlIndexedConstraint c = (SqlIndexedConstraint)o;
            return c.Name == name ? c : null;
        }
    }

    /// <summary>
    /// A column of a full-text index.
    /// </summary>
    public class Sql2005FulltextIndexColumn : SqlSubObject
    {
        internal Sql2005FulltextIndexColumn(Sql2005FulltextIndex index, Smo.FullTextIndexColumn c) : base("COLUMN", c.Name, index)
        {
            // Null or empty when the column has no paired type column; the index's Script then
            // writes no TYPE COLUMN clause.
            TypeColumnName = c.TypeColumnName;
        }

        public string TypeColumnName { get; private set; }
    }
}
