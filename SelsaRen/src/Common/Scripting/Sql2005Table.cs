/*
 * Builds an in-memory model of tables, table types, views and columns, with their constraints and
 * statistics, by reading SMO objects. It then writes the Transact-SQL for them into a
 * StringBuilder. Every constructor copies what it needs from SMO at once, so later scripting never
 * goes back to the server. Columns are read through ColumnsCollection.Read, which picks the SQL
 * Server 2008 column class from the database flag. Extended properties are registered on the
 * owning object through ReadExProperties as each part is read. Sql2005Table.Script writes CREATE
 * TABLE and calls ScriptBody. ScriptBody calls ColumnsCollection.Script and then each constraint's
 * ScriptConstraint, in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// A table with its triggers.
    /// </summary>
    public class SqlTable : SqlObject
    {
        /// <summary>
        /// Left internal so that the Sql2005Table and Sql2005View constructors can add triggers to
        /// it. Callers see it only through the non-generic Triggers property.
        /// </summary>
        internal readonly List<Sql2005Trigger> triggers = new List<Sql2005Trigger>();

        /// <summary>
        /// The class name is supplied by the subclass: Sql2005Table passes "TABLE" for a table and
        /// "TYPE" for a table type.
        /// </summary>
        internal SqlTable(string objectClassName, string name, string schemaName) : base(objectClassName, name, schemaName)
        {
        }

        public ICollection Triggers
        {
            get { return triggers; }
        }
    }

    /// <summary>
    /// A view with its triggers.
    /// </summary>
    public class SqlView : SqlObject
    {
        internal readonly List<Sql2005Trigger> triggers = new List<Sql2005Trigger>();

        /// <summary>
        /// A view always uses the class name "VIEW", and ReadExProperties and column reading use
        /// that name.
        /// </summary>
        internal SqlView(string name, string schemaName) : base("VIEW", name, schemaName)
        {
        }

        public ICollection Triggers
        {
            get { return triggers; }
        }
    }

    /// <summary>
    /// The columns of a table, view or function, in their order.
    /// </summary>
    public class ColumnsCollection : IEnumerable
    {
        /// <summary>
        /// Keeps the SMO enumeration order, which Script reproduces in the column list.
        /// </summary>
        internal readonly List<Sql2005Column> columns = new List<Sql2005Column>();

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        /// <summary>
        /// Called once by the owning constructor; calling it again would append duplicate columns.
        /// </summary>
        internal void Read(Sql2005Database db, SqlObject parent, Smo.ColumnCollection smoColumns)
        {
            foreach (Smo.Column c in smoColumns)
            {
                // A Sql2008Column is created only when the database reports IsSql2008, so the
                // SPARSE and COLUMN_SET options appear only there. Each column's extended
                // properties are filed under the parent's class and name with the level "COLUMN".
                // For a table type the class is "TYPE".
                columns.Add(db.IsSql2008 ? new Sql2008Column(db, parent, c) : new Sql2005Column(db, parent, c));
                parent.ReadExProperties(c, parent.ObjectClassName, parent.Name, "COLUMN", c.Name);
            }
        }

        /// <summary>
        /// Column definitions, one a line, as CREATE TABLE lists them.
        /// </summary>
        internal void Script(StringBuilder sb)
        {
            // Separators go before every column except the first, so no trailing comma appears.
            // For three columns the output is a tab and c1, then ",\r\n\t" and c2, then ",\r\n\t"
            // and c3. An empty collection writes nothing.
            for (int i = 0; i < columns.Count; i++)
            {
                sb.Append(i == 0 ? "\t" : ",\r\n\t");
                columns[i].Script(sb);
            }
        }
    }

    /// <summary>
    /// A user table (or the shape of a table type).
    /// </summary>
    public class Sql2005Table : SqlTable, ISql2005SchemaScopedObject
    {
        private readonly ColumnsCollection columns = new ColumnsCollection();
        private readonly List<SqlCheckConstraint> checks = new List<SqlCheckConstraint>();
        private readonly List<SqlForeignKey> foreignKeys = new List<SqlForeignKey>();
        private readonly List<SqlIndexedConstraint> primaryKeys = new List<SqlIndexedConstraint>();
        private readonly List<SqlIndexedConstraint> uniques = new List<SqlIndexedConstraint>();
        private readonly List<SqlIndexedConstraint> indexes = new List<SqlIndexedConstraint>();
        private readonly List<SqlIndexedConstraint> xmlIndexes = new List<SqlIndexedConstraint>();
        private readonly List<SqlStatistics> statistics = new List<SqlStatistics>();

        /// <summary>
        /// Columns and indexes are read for tables and table types alike. The base class name is
        /// "TABLE" only when the SMO object is an Smo.Table.
        /// </summary>
        internal Sql2005Table(Sql2005Database db, Smo.TableViewTableTypeBase t) : base(t is Smo.Table ? "TABLE" : "TYPE", t.Name, t.Schema)
        {
            columns.Read(db, this, t.Columns);
            // The four lists are passed in for Sql2005Index.Read to fill from the SMO indexes.
            Sql2005Index.Read(db, this, t.Indexes, primaryKeys, uniques, indexes, xmlIndexes);
            Smo.Table table = t as Smo.Table;
            // A table type reads only its check constraints and returns early. Its Id, dates, data
            // spaces, foreign keys, statistics, triggers and full-text index stay at their
            // defaults. No extended properties are read here for the type or its checks.
            if (table == null)
            {
                foreach (Smo.Check c in ((Smo.UserDefinedTableType)t).Checks)
                {
                    checks.Add(new SqlCheckConstraint(this, c));
                }
                return;
            }
            Id = table.ID;
            IsSystemObject = table.IsSystemObject;
            CreateDate = table.CreateDate;
            IsAnsiNullsOn = table.AnsiNullsStatus;
            IsQuotedIdentifierOn = table.QuotedIdentifierStatus;
            IsReplicated = table.Replicated;
            // A partition scheme takes precedence, so FileGroup stays null on a partitioned table.
            // Script relies on this to write only one ON clause.
            if (!string.IsNullOrEmpty(table.PartitionScheme))
            {
                PartitionScheme = db.FindDataSpace(table.PartitionScheme);
            }
            else
            {
                FileGroup = db.FindDataSpace(table.FileGroup);
            }
            // The text and image file group is looked up in every case. The FILESTREAM group is
            // looked up only on SQL Server 2008, so it is null on 2005.
            FileGroupImage = db.FindDataSpace(table.TextFileGroup);
            if (db.IsSql2008)
            {
                FileStreamGroup = db.FindDataSpace(table.FileStreamFileGroup);
            }
            // The table's own properties are read with no level-2 type or name. Checks and foreign
            // keys below are read at level "CONSTRAINT" under the table.
            ReadExProperties(table, "TABLE", Name, null, null);
            foreach (Smo.Check c in table.Checks)
            {
                checks.Add(new SqlCheckConstraint(this, c));
                ReadExProperties(c, "TABLE", Name, "CONSTRAINT", c.Name);
            }
            foreach (Smo.ForeignKey fk in table.ForeignKeys)
            {
                foreignKeys.Add(new SqlForeignKey(this, fk));
                ReadExProperties(fk, "TABLE", Name, "CONSTRAINT", fk.Name);
            }
            // Every SMO statistic is kept, including those made automatically or by indexes.
            // SqlStatistics.IsUserCreated tells them apart.
            foreach (Smo.Statistic s in table.Statistics)
            {
                statistics.Add(new SqlStatistics(this, s));
            }
            foreach (Smo.Trigger tr in table.Triggers)
            {
                triggers.Add(Sql2005Trigger.Create(db, this, tr));
            }
            // FulltextIndex stays null when the table has no full-text index.
            if (table.FullTextIndex != null)
            {
                FulltextIndex = new Sql2005FulltextIndex(db, this, table.FullTextIndex);
            }
        }

        /// <summary>
        /// These getters return the internal lists themselves, filled once by the constructor.
        /// </summary>
        public ColumnsCollection Columns { get { return columns; } }
        public ICollection Checks { get { return checks; } }
        public ICollection ForeignKeys { get { return foreignKeys; } }
        public ICollection PrimaryKeys { get { return primaryKeys; } }
        public ICollection Uniques { get { return uniques; } }

        /// <summary>
        /// Indexes that back no primary key or unique constraint and are no XML indexes.
        /// </summary>
        public ICollection Indexes { get { return indexes; } }
        public ICollection XmlIndexes { get { return xmlIndexes; } }
        public ICollection Statistics { get { return statistics; } }

        /// <summary>
        /// The full-text index (<see cref="Sql2005FulltextIndex"/>), or null.
        /// </summary>
        public object FulltextIndex { get; private set; }

        public DateTime CreateDate { get; private set; }
        public bool IsAnsiNullsOn { get; private set; }
        public bool IsQuotedIdentifierOn { get; private set; }
        public bool IsReplicated { get; private set; }

        /// <summary>
        /// The file group the table is on, null when it is partitioned.
        /// </summary>
        public Sql2005DataSpace FileGroup { get; private set; }
        public Sql2005DataSpace FileGroupImage { get; private set; }
        public Sql2005DataSpace FileStreamGroup { get; private set; }
        public Sql2005DataSpace PartitionScheme { get; private set; }

        /// <summary>
        /// CREATE TABLE with its columns and its primary key, unique, check and foreign key constraints.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            // Writes only the CREATE TABLE statement with its inline constraints and data space
            // clauses. Indexes, statistics, triggers, the full-text index and the FILESTREAM group
            // are not written by this method.
            sb.Append("CREATE TABLE ").Append(QualifiedName).Append("\r\n(\r\n");
            ScriptBody(sb);
            sb.Append("\r\n)");
            // For a table on a file group with a text group, the output ends with ") ON " plus the
            // group's name and " TEXTIMAGE_ON " plus the text group's name. With neither a scheme
            // nor a group set, no ON clause is written.
            if (PartitionScheme != null)
            {
                sb.Append(" ON ").Append(PartitionScheme.QualifiedName);
            }
            else if (FileGroup != null)
            {
                sb.Append(" ON ").Append(FileGroup.QualifiedName);
            }
            if (FileGroupImage != null)
            {
                sb.Append(" TEXTIMAGE_ON ").Append(FileGroupImage.QualifiedName);
            }
        }

        /// <summary>
        /// The column and constraint lines between the parentheses of CREATE TABLE or CREATE TYPE.
        /// </summary>
        internal void ScriptBody(StringBuilder sb)
        {
            // Constraints follow the columns in a fixed order: primary keys, unique constraints,
            // checks, then foreign keys. Each constraint gets the ",\r\n\t" separator in front,
            // because the column lines always come before it.
            columns.Script(sb);
            foreach (SqlIndexedConstraint c in primaryKeys)
            {
                sb.Append(",\r\n\t");
                c.ScriptConstraint(sb);
            }
            foreach (SqlIndexedConstraint c in uniques)
            {
                sb.Append(",\r\n\t");
                c.ScriptConstraint(sb);
            }
            foreach (SqlCheckConstraint c in checks)
            {
                sb.Append(",\r\n\t");
                c.ScriptConstraint(sb);
            }
            foreach (SqlForeignKey c in foreignKeys)
            {
                sb.Append(",\r\n\t");
                c.ScriptConstraint(sb);
            }
        }
    }

    /// <summary>
    /// A view.
    /// </summary>
    public class Sql2005View : SqlView, ISql2005SchemaScopedObject
    {
        private readonly ColumnsCollection columns = new ColumnsCollection();
        private readonly List<SqlIndexedConstraint> indexes = new List<SqlIndexedConstraint>();
        private readonly List<SqlStatistics> statistics = new List<SqlStatistics>();
        private readonly string definition;

        /// <summary>
        /// Properties come straight from the SMO view. The definition text is built from the header
        /// and body by Sql2005Module.Definition.
        /// </summary>
        internal Sql2005View(Sql2005Database db, Smo.View v) : base(v.Name, v.Schema)
        {
            Id = v.ID;
            IsSystemObject = v.IsSystemObject;
            CreateDate = v.CreateDate;
            IsAnsiNullsOn = v.AnsiNullsStatus;
            IsQuotedIdentifierOn = v.QuotedIdentifierStatus;
            IsEncripted = v.IsEncrypted;
            IsSchemaBound = v.IsSchemaBound;
            // The stored definition is what Script writes, so the view's text is scripted as SMO
            // reported it.
            definition = Sql2005Module.Definition(v.TextHeader, v.TextBody);
            ReadExProperties(v, "VIEW", Name, null, null);
            columns.Read(db, this, v.Columns);
            // The same list is passed for all four index categories, so a view's Indexes holds
            // every kind of index together.
            Sql2005Index.Read(db, this, v.Indexes, indexes, indexes, indexes, indexes);
            foreach (Smo.Statistic s in v.Statistics)
            {
                statistics.Add(new SqlStatistics(this, s));
            }
            foreach (Smo.Trigger tr in v.Triggers)
            {
                triggers.Add(Sql2005Trigger.Create(db, this, tr));
            }
        }

        public ColumnsCollection Columns { get { return columns; } }
        public ICollection Indexes { get { return indexes; } }
        public ICollection Statistics { get { return statistics; } }
        public DateTime CreateDate { get; private set; }
        public bool IsAnsiNullsOn { get; private set; }
        public bool IsQuotedIdentifierOn { get; private set; }
        public bool IsEncripted { get; private set; }
        public bool IsSchemaBound { get; private set; }

        /// <summary>
        /// Writes the stored definition unchanged. No CREATE clause is added here, so the text must
        /// already contain one.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            sb.Append(definition);
        }
    }

    /// <summary>
    /// A column of a table, view, table type or table-valued function.
    /// </summary>
    public class Sql2005Column : SqlSubObject, ISql2005TopObjectColumn
    {
        /// <summary>
        /// Copies the column's SMO properties. Type details come from Sql2005DataTypeInfo, and the
        /// bound default and rule are resolved in the database's own collections.
        /// </summary>
        internal Sql2005Column(Sql2005Database db, SqlObject parent, Smo.Column c) : base("COLUMN", c.Name, parent)
        {
            Collation = c.Collation;
            IsComputed = c.Computed;
            ComputedText = c.ComputedText;
            IsPersisted = c.IsPersisted;
            IsIdentity = c.Identity;
            // Seed and increment are read only for identity columns and stay 0 otherwise.
            if (IsIdentity)
            {
                IdentSeed = c.IdentitySeedAsDecimal;
                IdentIncr = c.IdentityIncrementAsDecimal;
            }
            InPrimaryKey = c.InPrimaryKey;
            IsNullable = c.Nullable;
            IsRowGuidCol = c.RowGuidCol;
            Sql2005DataTypeInfo type = new Sql2005DataTypeInfo(db, c.DataType);
            NativeTypeName = type.NativeTypeName;
            NativeTypeId = type.NativeTypeId;
            UserTypeName = type.UserTypeName;
            UserTypeId = type.UserTypeId;
            MaxLength = type.MaxLength;
            Precision = type.Precision;
            Scale = type.Scale;
            XmlCollectionId = type.XmlCollectionId;
            IsXmlDocument = type.IsXmlDocument;
            TypeText = type.Text;
            // A bound default is looked up by name and schema only when SMO names one; otherwise
            // Default stays null.
            if (!string.IsNullOrEmpty(c.Default))
            {
                Default = db.Find(db.Defaults, c.Default, c.DefaultSchema);
            }
            // RuleId is 0 when no rule is bound, or when the lookup result is not a Sql2005Rule.
            Sql2005Rule rule = string.IsNullOrEmpty(c.Rule) ? null : db.Find(db.Rules, c.Rule, c.RuleSchema) as Sql2005Rule;
            RuleId = rule == null ? 0 : rule.Id;
            if (c.DefaultConstraint != null)
            {
                DefaultConstraint = new SqlDefaultConstraint(parent, this, c.DefaultConstraint);
                // Default constraint properties are registered only when the parent is a table, so
                // constraints in table types get none.
                if (parent.ObjectClassName == "TABLE")
                {
                    parent.ReadExProperties(c.DefaultConstraint, "TABLE", parent.Name, "CONSTRAINT", c.DefaultConstraint.Name);
                }
            }
        }

        public string Collation { get; private set; }
        public bool IsComputed { get; private set; }
        public string ComputedText { get; private set; }
        public bool IsPersisted { get; private set; }
        public bool IsIdentity { get; private set; }
        public decimal IdentIncr { get; private set; }
        public decimal IdentSeed { get; private set; }
        public bool InPrimaryKey { get; private set; }
        public bool IsNullable { get; private set; }
        public bool IsRowGuidCol { get; private set; }
        public bool IsXmlDocument { get; private set; }
        public string NativeTypeName { get; private set; }
        public int NativeTypeId { get; private set; }

        /// <summary>
        /// The type's name as a bracketed identifier: "[sysname]", "[dbo].[MyType]"...
        /// </summary>
        public string UserTypeName { get; private set; }
        public int UserTypeId { get; private set; }

        /// <summary>
        /// Length in bytes, -1 for (max) types.
        /// </summary>
        public int MaxLength { get; private set; }
        public int Precision { get; private set; }
        public int Scale { get; private set; }
        public int XmlCollectionId { get; private set; }
        public int RuleId { get; private set; }

        /// <summary>
        /// The bound default (<see cref="SqlDefault"/>), or null.
        /// </summary>
        public object Default { get; private set; }
        public SqlDefaultConstraint DefaultConstraint { get; private set; }

        /// <summary>
        /// The type as a column definition writes it.
        /// </summary>
        internal string TypeText { get; private set; }

        /// <summary>
        /// A computed column is written as its name, "AS" and the expression, with " PERSISTED"
        /// when set, and the method returns early. No type, collation, nullability or default is
        /// written for it.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            sb.Append(QualifiedName).Append(' ');
            if (IsComputed)
            {
                sb.Append("AS ").Append(ComputedText);
                if (IsPersisted)
                {
                    sb.Append(" PERSISTED");
                }
                return;
            }
            // The order of the parts is type, collation, 2008 options, identity, ROWGUIDCOL,
            // nullability, then default. For example, an identity column with seed 1 and increment
            // 1 that is not nullable gives the name, the type text, " IDENTITY(1,1) NOT NULL".
            sb.Append(TypeText);
            if (!string.IsNullOrEmpty(Collation))
            {
                sb.Append(" COLLATE ").Append(Collation);
            }
            ScriptOptions(sb);
            if (IsIdentity)
            {
                sb.AppendFormat(" IDENTITY({0},{1})", IdentSeed, IdentIncr);
            }
            if (IsRowGuidCol)
            {
                sb.Append(" ROWGUIDCOL");
            }
            sb.Append(IsNullable ? " NULL" : " NOT NULL");
            if (DefaultConstraint != null)
            {
                // Inside a table type the default is unnamed (" DEFAULT " plus the body).
                // Otherwise it is written as " CONSTRAINT name DEFAULT body".
                sb.Append(InTableType ? string.Empty : " CONSTRAINT " + DefaultConstraint.QualifiedName).Append(" DEFAULT ").Append(DefaultConstraint.Body);
            }
        }

        /// <summary>
        /// Hook for options placed between collation and IDENTITY. It writes nothing for SQL Server
        /// 2005 columns.
        /// </summary>
        internal virtual void ScriptOptions(StringBuilder sb)
        {
        }
    }

    /// <summary>
    /// A column with the options of SQL Server 2008.
    /// </summary>
    public class Sql2008Column : Sql2005Column
    {
        internal Sql2008Column(Sql2005Database db, SqlObject parent, Smo.Column c) : base(db, parent, c)
        {
            IsSparse = c.IsSparse;
            IsColumnSet = c.IsColumnSet;
        }

        public bool IsColumnSet { get; private set; }
        public bool IsSparse { get; private set; }

        /// <summary>
        /// A sparse column gets " SPARSE", and a column set gets " COLUMN_SET FOR
        /// ALL_SPARSE_COLUMNS". Either can appear independently.
        /// </summary>
        internal override void ScriptOptions(StringBuilder sb)
        {
            if (IsSparse)
            {
                sb.Append(" SPARSE");
            }
            if (IsColumnSet)
            {
                sb.Append(" COLUMN_SET FOR ALL_SPARSE_COLUMNS");
            }
        }
    }

    /// <summary>
    /// A default constraint of a column.
    /// </summary>
    public class SqlDefaultConstraint : SqlSubObject
    {
        private readonly Sql2005Column column;

        /// <summary>
        /// The column is kept so that the standalone script can name it in the FOR clause.
        /// </summary>
        internal SqlDefaultConstraint(SqlObject table, Sql2005Column column, Smo.DefaultConstraint dc) : base("CONSTRAINT", dc.Name, table)
        {
            this.column = column;
            Id = dc.ID;
            Body = dc.Text;
        }

        public int Id { get; private set; }
        public string Body { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // Used when the default is scripted on its own, outside CREATE TABLE. Inside CREATE
            // TABLE, Sql2005Column.Script writes it inline instead.
            sb.AppendFormat("ALTER TABLE {0} ADD CONSTRAINT {1} DEFAULT {2} FOR {3}", ParentName, QualifiedName, Body, column.QualifiedName);
        }
    }

    /// <summary>
    /// A check constraint of a table.
    /// </summary>
    public class SqlCheckConstraint : SqlSubObject
    {
        internal SqlCheckConstraint(SqlObject table, Smo.Check c) : base("CONSTRAINT", c.Name, table)
        {
            Body = c.Text;
            // WithNoCheck and IsDisabled store the inverse of the SMO IsChecked and IsEnabled
            // flags.
            WithNoCheck = !c.IsChecked;
            IsDisabled = !c.IsEnabled;
            NotForReplication = c.NotForReplication;
        }

        public string Body { get; private set; }
        public bool WithNoCheck { get; private set; }
        public bool IsDisabled { get; private set; }
        public bool NotForReplication { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // IsDisabled is not written by either scripting method, so a disabled check is
            // scripted as enabled.
            sb.Append("ALTER TABLE ").Append(ParentName).Append(WithNoCheck ? " WITH NOCHECK" : " WITH CHECK").Append(" ADD ");
            ScriptConstraint(sb);
        }

        internal void ScriptConstraint(StringBuilder sb)
        {
            // In a table type the constraint name is left out. The body is wrapped in parentheses
            // unless it already starts with "(": "x > 0" becomes "(x > 0)", while "(x > 0)" is
            // kept as is.
            sb.Append(InTableType ? string.Empty : "CONSTRAINT " + QualifiedName + " ").Append("CHECK ");
            if (NotForReplication)
            {
                sb.Append("NOT FOR REPLICATION ");
            }
            sb.Append(Body.StartsWith("(") ? Body : "(" + Body + ")");
        }
    }

    /// <summary>
    /// A column of a foreign key or of statistics, by its place in the key.
    /// </summary>
    public class SqlReferenceColumn : SqlSubObject
    {
        /// <summary>
        /// The parent is typed as object; the foreign key and statistics classes pass themselves
        /// here.
        /// </summary>
        internal SqlReferenceColumn(object parent, string name, int keyNo) : base("COLUMN", name, parent)
        {
            KeyNo = keyNo;
        }

        public int KeyNo { get; private set; }
    }

    /// <summary>
    /// A foreign key of a table.
    /// </summary>
    public class SqlForeignKey : SqlSubObject
    {
        private readonly List<SqlReferenceColumn> fkColumns = new List<SqlReferenceColumn>();
        private readonly List<SqlReferenceColumn> refColumns = new List<SqlReferenceColumn>();
        private readonly string referencedTable;
        private readonly bool isChecked;
        private readonly bool notForReplication;
        private readonly Smo.ForeignKeyAction deleteAction;
        private readonly Smo.ForeignKeyAction updateAction;

        internal SqlForeignKey(SqlObject table, Smo.ForeignKey fk) : base("CONSTRAINT", fk.Name, table)
        {
            // Both lists are filled in step and numbered from 1. Columns A→X and B→Y give
            // fkColumns A=1, B=2 and refColumns X=1, Y=2, so ScriptNames pairs them by position.
            int keyNo = 0;
            foreach (Smo.ForeignKeyColumn c in fk.Columns)
            {
                keyNo++;
                fkColumns.Add(new SqlReferenceColumn(this, c.Name, keyNo));
                refColumns.Add(new SqlReferenceColumn(this, c.ReferencedColumn, keyNo));
            }
            // The referenced table is stored already quoted as schema.table, using SqlObject.Quote
            // for each part.
            referencedTable = SqlObject.Quote(fk.ReferencedTableSchema) + "." + SqlObject.Quote(fk.ReferencedTable);
            isChecked = fk.IsChecked;
            notForReplication = fk.NotForReplication;
            deleteAction = fk.DeleteAction;
            updateAction = fk.UpdateAction;
        }

        public ICollection FKColumns { get { return fkColumns; } }
        public ICollection RefColumns { get { return refColumns; } }

        internal override void Script(StringBuilder sb)
        {
            // isChecked gives WITH CHECK. This is the opposite polarity from
            // SqlCheckConstraint.WithNoCheck, but both produce the same clause for the same SMO
            // state.
            sb.Append("ALTER TABLE ").Append(ParentName).Append(isChecked ? " WITH CHECK" : " WITH NOCHECK").Append(" ADD ");
            ScriptConstraint(sb);
        }

        internal void ScriptConstraint(StringBuilder sb)
        {
            // The constraint name is always written here, whereas SqlCheckConstraint drops it for
            // table types.
            sb.Append("CONSTRAINT ").Append(QualifiedName).Append(" FOREIGN KEY (");
            Sql2005Index.ScriptNames(sb, fkColumns);
            sb.Append(") REFERENCES ").Append(referencedTable).Append(" (");
            Sql2005Index.ScriptNames(sb, refColumns);
            sb.Append(')');
            ScriptAction(sb, " ON DELETE ", deleteAction);
            ScriptAction(sb, " ON UPDATE ", updateAction);
            if (notForReplication)
            {
                sb.Append(" NOT FOR REPLICATION");
            }
        }

        /// <summary>
        /// Only Cascade, SetNull and SetDefault write a clause. Any other action writes nothing,
        /// which leaves SQL Server's default NO ACTION behaviour.
        /// </summary>
        private static void ScriptAction(StringBuilder sb, string on, Smo.ForeignKeyAction action)
        {
            switch (action)
            {
                case Smo.ForeignKeyAction.Cascade: sb.Append(on).Append("CASCADE"); break;
                case Smo.ForeignKeyAction.SetNull: sb.Append(on).Append("SET NULL"); break;
                case Smo.ForeignKeyAction.SetDefault: sb.Append(on).Append("SET DEFAULT"); break;
            }
        }
    }

    /// <summary>
    /// Statistics on columns of a table or view.
    /// </summary>
    public class SqlStatistics : SqlSubObject
    {
        private readonly List<SqlReferenceColumn> columns = new List<SqlReferenceColumn>();

        internal SqlStatistics(SqlObject parent, Smo.Statistic s) : base("STATISTICS", s.Name, parent)
        {
            Id = s.ID;
            // Counts as user-created only when SMO marks the statistics as neither auto-created
            // nor made by an index.
            IsUserCreated = !s.IsAutoCreated && !s.IsFromIndexCreation;
            FileGroupName = s.FileGroup;
            NoRecompute = s.NoAutomaticRecomputation;
            int keyNo = 0;
            foreach (Smo.StatisticColumn c in s.StatisticColumns)
            {
                // The prefix increment numbers the columns from 1 in SMO order.
                columns.Add(new SqlReferenceColumn(this, c.Name, ++keyNo));
            }
        }

        public int Id { get; private set; }
        public string FileGroupName { get; private set; }
        public bool NoRecompute { get; private set; }
        public ICollection Columns { get { return columns; } }

        /// <summary>
        /// Whether CREATE STATISTICS made the statistics, not an index or the server.
        /// </summary>
        internal bool IsUserCreated { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // Produces "CREATE STATISTICS name ON table (columns)" plus " WITH NORECOMPUTE" when
            // set. FileGroupName is kept but not written.
            sb.Append("CREATE STATISTICS ").Append(QualifiedName).Append(" ON ").Append(ParentName).Append(" (");
            Sql2005Index.ScriptNames(sb, columns);
            sb.Append(')');
            if (NoRecompute)
            {
                sb.Append(" WITH NORECOMPUTE");
            }
        }
    }
}
