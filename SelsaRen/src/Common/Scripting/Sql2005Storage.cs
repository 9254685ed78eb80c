/*
 * Models where a database stores data and how it is partitioned. File groups and partition schemes
 * share the Sql2005DataSpace base so a lookup by name can return either, while partition
 * functions, full-text catalogs and stoplists are plain SqlObject values. Each constructor copies
 * SMO properties once; a partition scheme resolves its function and file groups through the
 * database at construction, so those must be loaded first. Script methods append one CREATE or
 * ALTER DATABASE statement to the caller's StringBuilder, and file groups let the SQL Server 2008
 * subclass add clauses through the ScriptOptions hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// Where data is stored: a file group or a partition scheme.
    /// </summary>
    public class Sql2005DataSpace : SqlObject
    {
        /// <summary>
        /// Holds no state of its own; it gives file groups and partition schemes a common type for
        /// data space lookups.
        /// </summary>
        internal Sql2005DataSpace(string objectClassName, string name) : base(objectClassName, name, null)
        {
        }
    }

    /// <summary>
    /// A file group.
    /// </summary>
    public class Sql2005FileGroup : Sql2005DataSpace
    {
        private readonly string database;

        internal Sql2005FileGroup(Smo.FileGroup fg) : base("FILEGROUP", fg.Name)
        {
            // The owning database name is kept because a file group is added with ALTER DATABASE
            // rather than created on its own.
            database = fg.Parent.Name;
            Id = fg.ID;
            IsReadOnly = fg.ReadOnly;
            ReadExProperties(fg, null, null, null, null);
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// ALTER DATABASE ... ADD FILEGROUP; none for the primary file group, which every database has.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            // Id 1 identifies the primary file group, for which the builder is left unchanged.
            if (Id != 1)
            {
                sb.Append("ALTER DATABASE ").Append(Quote(database)).Append(" ADD FILEGROUP ").Append(QualifiedName);
                ScriptOptions(sb);
            }
        }

        /// <summary>
        /// Hook called right after the ADD FILEGROUP clause; empty here and overridden for SQL
        /// Server 2008.
        /// </summary>
        internal virtual void ScriptOptions(StringBuilder sb)
        {
        }
    }

    /// <summary>
    /// A file group of SQL Server 2008, which may hold FILESTREAM data.
    /// </summary>
    public class Sql2008FileGroup : Sql2005FileGroup
    {
        internal Sql2008FileGroup(Smo.FileGroup fg) : base(fg)
        {
            IsFileStream = fg.IsFileStream;
        }

        public bool IsFileStream { get; private set; }

        internal override void ScriptOptions(StringBuilder sb)
        {
            // Only FILESTREAM file groups get a clause, so an ordinary 2008 file group scripts
            // exactly as in 2005.
            if (IsFileStream)
            {
                sb.Append(" CONTAINS FILESTREAM");
            }
        }
    }

    /// <summary>
    /// A boundary value of a partition function.
    /// </summary>
    public class Sql2005PartitionFunctionValue
    {
        internal Sql2005PartitionFunctionValue(object value)
        {
            BoundaryValue = value;
        }

        /// <summary>
        /// Holds the raw SMO value, whose runtime type decides how the partition function's Script
        /// formats it.
        /// </summary>
        public object BoundaryValue { get; private set; }
    }

    /// <summary>
    /// A partition function.
    /// </summary>
    public class Sql2005PartitionFunction : SqlObject
    {
        /// <summary>
        /// Kept in the order SMO reports them, which is the order they are scripted.
        /// </summary>
        private readonly List<Sql2005PartitionFunctionValue> boundaryValues = new List<Sql2005PartitionFunctionValue>();

        internal Sql2005PartitionFunction(Smo.PartitionFunction f) : base("PARTITION FUNCTION", f.Name, null)
        {
            Id = f.ID;
            CreateDate = f.CreateDate;
            Fanout = f.NumberOfPartitions;
            // Any range type other than Right is scripted as LEFT.
            BoundaryValueOnRight = f.RangeType == Smo.RangeType.Right;
            foreach (object value in f.RangeValues)
            {
                boundaryValues.Add(new Sql2005PartitionFunctionValue(value));
            }
            // Each iteration overwrites the type fields, so if SMO reports more than one parameter
            // the last one wins; with none they keep their defaults.
            foreach (Smo.PartitionFunctionParameter p in f.PartitionFunctionParameters)
            {
                SystemTypeName = p.Name;
                CollationName = p.Collation;
                ParameterId = p.ID;
                MaxLength = p.Length;
                TypePrecision = p.NumericPrecision;
                TypeScale = p.NumericScale;
            }
            ReadExProperties(f, null, null, null, null);
        }

        public DateTime CreateDate { get; private set; }
        public int Fanout { get; private set; }
        public bool BoundaryValueOnRight { get; private set; }
        public ICollection BoundaryValues { get { return boundaryValues; } }
        public string SystemTypeName { get; private set; }
        public string CollationName { get; private set; }
        public int ParameterId { get; private set; }
        public int MaxLength { get; private set; }
        public int TypePrecision { get; private set; }
        public int TypeScale { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // Example: with a type text of int, RANGE RIGHT and boundaries 10 and 20, this writes
            // CREATE PARTITION FUNCTION name (int) AS RANGE RIGHT FOR VALUES (10, 20).
            sb.Append("CREATE PARTITION FUNCTION ").Append(QualifiedName).Append(" (")
                .Append(Sql2005DataTypeInfo.TypeText(SystemTypeName, MaxLength, TypePrecision, TypeScale))
                .Append(") AS RANGE ").Append(BoundaryValueOnRight ? "RIGHT" : "LEFT").Append(" FOR VALUES (");
            for (int i = 0; i < boundaryValues.Count; i++)
            {
                object value = boundaryValues[i].BoundaryValue;
                // Strings, dates and GUIDs are quoted through Literal; other values use the
                // invariant culture, so 1.5 is written with a dot on any locale. An empty list
                // yields FOR VALUES ().
                sb.Append(i == 0 ? string.Empty : ", ")
                    .Append(value is string || value is DateTime || value is Guid ? Literal(value) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            sb.Append(')');
        }
    }

    /// <summary>
    /// A partition scheme: the file groups that the partitions of a function go to.
    /// </summary>
    public class Sql2005PartitionScheme : Sql2005DataSpace
    {
        private readonly List<Sql2005FileGroup> fileGroups = new List<Sql2005FileGroup>();

        internal Sql2005PartitionScheme(Sql2005Database db, Smo.PartitionScheme s) : base("PARTITION SCHEME", s.Name)
        {
            Id = s.ID;
            // Looked up by name among the database's partition functions; if not found it stays
            // null and Script writes an empty function name.
            PartitionFunction = db.Find(db.PartitionFunctions, s.PartitionFunction, null);
            foreach (string name in s.FileGroups)
            {
                // Names that are missing, or that name a partition scheme rather than a file
                // group, are dropped, so the scripted list can be shorter than SMO's.
                Sql2005FileGroup fg = db.FindDataSpace(name) as Sql2005FileGroup;
                if (fg != null)
                {
                    fileGroups.Add(fg);
                }
            }
            ReadExProperties(s, null, null, null, null);
        }

        public ICollection FileGroups { get { return fileGroups; } }
        public SqlObject PartitionFunction { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE PARTITION SCHEME ").Append(QualifiedName).Append(" AS PARTITION ")
                .Append(PartitionFunction == null ? string.Empty : PartitionFunction.QualifiedName).Append(" TO (");
            // Writes the file group names comma-separated in SMO's order, which is the order
            // partitions are assigned to them.
            Sql2005Index.ScriptNames(sb, fileGroups);
            sb.Append(')');
        }
    }

    /// <summary>
    /// A full-text catalog.
    /// </summary>
    public class Sql2005FulltextCatalog : SqlObject
    {
        internal Sql2005FulltextCatalog(Smo.FullTextCatalog c) : base("FULLTEXT CATALOG", c.Name, null)
        {
            Id = c.ID;
            Owner = c.Owner;
            FileGroupName = c.FileGroup;
            IsAccentSensitivityOn = c.IsAccentSensitive;
            IsDefault = c.IsDefault;
        }

        public string Owner { get; private set; }
        public string FileGroupName { get; private set; }
        public bool IsAccentSensitivityOn { get; private set; }
        public bool IsDefault { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // Clauses follow the order file group, accent sensitivity, AS DEFAULT, AUTHORIZATION;
            // accent sensitivity is always written, as ON or OFF.
            sb.Append("CREATE FULLTEXT CATALOG ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(FileGroupName))
            {
                sb.Append(" ON FILEGROUP ").Append(Quote(FileGroupName));
            }
            sb.Append(" WITH ACCENT_SENSITIVITY = ").Append(IsAccentSensitivityOn ? "ON" : "OFF");
            if (IsDefault)
            {
                sb.Append(" AS DEFAULT");
            }
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
        }
    }

    /// <summary>
    /// A full-text stoplist (SQL Server 2008).
    /// </summary>
    public class Sql2008FullTextStopList : SqlObject
    {
        internal Sql2008FullTextStopList(Smo.FullTextStopList s) : base("FULLTEXT STOPLIST", s.Name, null)
        {
            Id = s.ID;
            Owner = s.Owner;
        }

        public string Owner { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE FULLTEXT STOPLIST ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
        }
    }
}
