/*
 * Defines the typed data set that holds one rulebase in memory. Each typed table creates its own
 * row class through NewRowFromBuilder, and the rows read columns through TypedRow.Get, which
 * substitutes column defaults for nulls. Rule rows reach their lookup rows through the three
 * relations, which are added after all tables are registered so their key columns exist. The
 * settings properties on the data set all go through a single Rulebase row, which is created on
 * first access.
 */
using System;
using System.Data;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// Typed data set of a rulebase: the tables Rule, Category, Severity and ObjectType, the
    /// relations from the three lookups to Rule, and one Rulebase row with the version, author and
    /// fail threshold. GetXml and ReadXml carry all of it, so an .axrb file and a rules export
    /// round-trip.
    /// </summary>
    public partial class DsRulebase : DataSet
    {
        /// <summary>
        /// The table fields are created with the instance, so the constructor only registers them,
        /// and the Rule, Category, Severity and ObjectType properties return these same objects for
        /// the data set's lifetime.
        /// </summary>
        private readonly RuleDataTable tableRule = new RuleDataTable();
        private readonly CategoryDataTable tableCategory = new CategoryDataTable();
        private readonly SeverityDataTable tableSeverity = new SeverityDataTable();
        private readonly ObjectTypeDataTable tableObjectType = new ObjectTypeDataTable();
        /// <summary>
        /// The settings table has no typed row class; its columns are added in the constructor and
        /// are read only through RulebaseRow and Get&lt;T&gt;.
        /// </summary>
        private readonly DataTable tableRulebase = new DataTable("Rulebase");

        public DsRulebase()
        {
            DataSetName = "DsRulebase";
            Namespace = "http://tempuri.org/DsRulebase.xsd";
            Tables.Add(tableRule);
            Tables.Add(tableCategory);
            Tables.Add(tableSeverity);
            Tables.Add(tableObjectType);
            // Each default is what a freshly created settings row holds: version 1.0.0, auto
            // increment on, empty author fields and a fail threshold of 10.
            Column(tableRulebase, "version_major", typeof(int), 1);
            Column(tableRulebase, "version_minor", typeof(int), 0);
            Column(tableRulebase, "version_revision", typeof(int), 0);
            Column(tableRulebase, "version_autoinc", typeof(bool), true);
            Column(tableRulebase, "author_name", typeof(string), string.Empty);
            Column(tableRulebase, "author_company", typeof(string), string.Empty);
            Column(tableRulebase, "author_legal", typeof(string), string.Empty);
            Column(tableRulebase, "fail_threshold", typeof(long), 10L);
            Tables.Add(tableRulebase);
            // Relations only: a rule row may point at a lookup row that is not there (yet).
            Relations.Add(new DataRelation("Category_Rule", tableCategory.category_idColumn, tableRule.rule_categoryColumn, false));
            Relations.Add(new DataRelation("Severity_Rule", tableSeverity.severity_idColumn, tableRule.rule_severityColumn, false));
            Relations.Add(new DataRelation("ObjectType_Rule", tableObjectType.objtype_idColumn, tableRule.rule_objtypeColumn, false));
        }

        /// <summary>
        /// Copy and Clone build the typed tables anew.
        /// </summary>
        public override DataSet Clone()
        {
            // The constructor builds the whole schema, so the new instance has the tables, keys
            // and relations but no rows in any table, the settings table included.
            return new DsRulebase();
        }

        /// <summary>
        /// Column adds a typed column and sets the value a new row starts with; a DBNull.Value
        /// default leaves the column null until it is set, which typed rows then report through
        /// StrongTypingException or the Is...Null methods.
        /// </summary>
        internal static DataColumn Column(DataTable table, string name, Type type, object defaultValue)
        {
            DataColumn column = table.Columns.Add(name, type);
            column.DefaultValue = defaultValue;
            return column;
        }

        /// <summary>
        /// Key makes an int column the single primary key, which enables Rows.Find and rejects
        /// duplicate or null keys on add. With autoIncrement the table numbers new rows 1, 2, 3 and
        /// so on; without it the caller must set the key before adding the row.
        /// </summary>
        internal static DataColumn Key(DataTable table, string name, bool autoIncrement)
        {
            DataColumn column = table.Columns.Add(name, typeof(int));
            column.AutoIncrement = autoIncrement;
            column.AutoIncrementSeed = 1;
            column.AllowDBNull = false;
            table.PrimaryKey = new DataColumn[] { column };
            return column;
        }

        public RuleDataTable Rule
        {
            get { return tableRule; }
        }

        public CategoryDataTable Category
        {
            get { return tableCategory; }
        }

        public SeverityDataTable Severity
        {
            get { return tableSeverity; }
        }

        public ObjectTypeDataTable ObjectType
        {
            get { return tableObjectType; }
        }

        /// <summary>
        /// True while the data set holds changes not yet accepted.
        /// </summary>
        public bool IsDirty
        {
            // HasChanges counts added, modified and deleted rows in every table since the last
            // AcceptChanges; the first read or write of a setting adds the settings row, and that
            // addition counts too.
            get { return HasChanges(); }
        }

        private DataRow RulebaseRow
        {
            get
            {
                // Adding the row on first use lets every setting property work on an empty data
                // set; when a loaded file brings several Rulebase rows, only the first is read or
                // written.
                if (tableRulebase.Rows.Count == 0)
                    tableRulebase.Rows.Add(tableRulebase.NewRow());
                return tableRulebase.Rows[0];
            }
        }

        private T Get<T>(string column)
        {
            object value = RulebaseRow[column];
            // The cast unboxes, so T must be the exact column type: int for the version columns,
            // bool for auto increment, string for the author fields and long for fail_threshold.
            return value == DBNull.Value ? (T)tableRulebase.Columns[column].DefaultValue : (T)value;
        }

        public ushort VersionMajor
        {
            // The value is stored as int and narrowed on read; the setter widens any ushort, so
            // values written here round-trip, while a larger number in a loaded file wraps, for
            // example 70000 reading as 4464 in an unchecked context.
            get { return (ushort)Get<int>("version_major"); }
            set { RulebaseRow["version_major"] = (int)value; }
        }

        public ushort VersionMinor
        {
            get { return (ushort)Get<int>("version_minor"); }
            set { RulebaseRow["version_minor"] = (int)value; }
        }

        public ushort VersionRevision
        {
            get { return (ushort)Get<int>("version_revision"); }
            set { RulebaseRow["version_revision"] = (int)value; }
        }

        public bool VersionAutoInc
        {
            get { return Get<bool>("version_autoinc"); }
            set { RulebaseRow["version_autoinc"] = value; }
        }

        public string AuthorName
        {
            get { return Get<string>("author_name"); }
            set { RulebaseRow["author_name"] = value; }
        }

        public string AuthorCompany
        {
            get { return Get<string>("author_company"); }
            set { RulebaseRow["author_company"] = value; }
        }

        public string AuthorLegal
        {
            get { return Get<string>("author_legal"); }
            set { RulebaseRow["author_legal"] = value; }
        }

        /// <summary>
        /// A database whose total violation impact is above this fails.
        /// </summary>
        public uint FailThreshold
        {
            // The long column holds the full uint range, so any value set here reads back
            // unchanged.
            get { return (uint)Get<long>("fail_threshold"); }
            set { RulebaseRow["fail_threshold"] = (long)value; }
        }

        /// <summary>
        /// Base of the typed tables: enumeration, count and index over typed rows.
        /// </summary>
        public abstract class TypedTable<TRow> : DataTable, System.Collections.IEnumerable where TRow : DataRow
        {
            /// <summary>
            /// The name passed in becomes the table name, which the relations use and the data
            /// set's XML uses as the element name for each row.
            /// </summary>
            protected TypedTable(string name) : base(name)
            {
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public TRow this[int index]
            {
                get { return (TRow)Rows[index]; }
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                // Enumeration yields the row objects created by NewRowFromBuilder, so a foreach
                // can declare the typed row class directly.
                return Rows.GetEnumerator();
            }

            protected override Type GetRowType()
            {
                // GetRowType reports which row class the table builds; each derived table's
                // NewRowFromBuilder override creates the matching instance.
                return typeof(TRow);
            }

            protected TRow FindByKey(int key)
            {
                // Rows.Find searches the primary key set by Key and returns null when no row
                // matches, so each FindBy method returns null for an unknown id.
                return (TRow)Rows.Find(key);
            }
        }

        public class RuleDataTable : TypedTable<RuleRow>
        {
            internal DataColumn rule_idColumn, rule_objtypeColumn, rule_severityColumn, rule_categoryColumn;

            public RuleDataTable() : base("Rule")
            {
                // The three lookup columns are kept in fields because the data set's relations are
                // built on them after this table is constructed.
                rule_idColumn = Key(this, "rule_id", true);
                Column(this, "rule_idprefix", typeof(string), string.Empty);
                // DBNull defaults make rule_guid, the three lookup links and the two dates start
                // empty, which is why RuleRow offers Is...Null checks for exactly these columns.
                Column(this, "rule_guid", typeof(Guid), DBNull.Value);
                Column(this, "rule_name", typeof(string), string.Empty);
                rule_objtypeColumn = Column(this, "rule_objtype", typeof(int), DBNull.Value);
                Column(this, "rule_multi", typeof(string), string.Empty);
                rule_severityColumn = Column(this, "rule_severity", typeof(int), DBNull.Value);
                Column(this, "rule_impact", typeof(int), 0);
                rule_categoryColumn = Column(this, "rule_category", typeof(int), DBNull.Value);
                Column(this, "rule_active", typeof(bool), true);
                Column(this, "rule_desc", typeof(string), string.Empty);
                Column(this, "rule_advice", typeof(string), string.Empty);
                Column(this, "rule_script", typeof(string), string.Empty);
                Column(this, "rule_script_lang", typeof(int), 0);
                Column(this, "rule_date_created", typeof(DateTime), DBNull.Value);
                Column(this, "rule_date_updated", typeof(DateTime), DBNull.Value);
                // Adds nine bool columns, rule_sql7 through rule_sqlvNext, each on by default. The
                // names are built from these strings and must match the rule_sql properties of
                // RuleRow, which read and write by column name.
                foreach (string version in new string[] { "7", "2000", "2005", "2008", "2008R2", "2012", "2014", "2016", "vNext" })
                    Column(this, "rule_sql" + version, typeof(bool), true);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // With this override every row the table creates is a RuleRow, so the casts in
                // NewRuleRow, the indexer and FindByKey hold.
                return new RuleRow(builder);
            }

            public RuleRow NewRuleRow()
            {
                return (RuleRow)NewRow();
            }

            public void AddRuleRow(RuleRow row)
            {
                // Adding the row marks it Added, so IsDirty turns true until the changes are
                // accepted.
                Rows.Add(row);
            }

            public RuleRow FindByrule_id(int rule_id)
            {
                return FindByKey(rule_id);
            }
        }

        public class CategoryDataTable : TypedTable<CategoryRow>
        {
            internal DataColumn category_idColumn;

            public CategoryDataTable() : base("Category")
            {
                // category_id is numbered by the table and exposed read-only on the row, so ids
                // come from the table rather than from callers.
                category_idColumn = Key(this, "category_id", true);
                Column(this, "category_name", typeof(string), string.Empty);
                Column(this, "category_desc", typeof(string), string.Empty);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CategoryRow(builder);
            }

            public CategoryRow FindBycategory_id(int category_id)
            {
                return FindByKey(category_id);
            }
        }

        public class SeverityDataTable : TypedTable<SeverityRow>
        {
            internal DataColumn severity_idColumn;

            public SeverityDataTable() : base("Severity")
            {
                // Severities, like categories, get table-numbered keys; the other columns default
                // to zero, empty text and stopping disabled.
                severity_idColumn = Key(this, "severity_id", true);
                Column(this, "severity_name", typeof(string), string.Empty);
                Column(this, "severity_image_index", typeof(int), 0);
                Column(this, "severity_desc", typeof(string), string.Empty);
                Column(this, "severity_impact", typeof(int), 0);
                Column(this, "severity_stop_count", typeof(int), 0);
                Column(this, "severity_stop_enabled", typeof(bool), false);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SeverityRow(builder);
            }

            public SeverityRow FindByseverity_id(int severity_id)
            {
                return FindByKey(severity_id);
            }
        }

        public class ObjectTypeDataTable : TypedTable<ObjectTypeRow>
        {
            internal DataColumn objtype_idColumn;

            public ObjectTypeDataTable() : base("ObjectType")
            {
                // Object type keys are not numbered by the table: the caller sets objtype_id
                // before adding the row, and a duplicate id makes the add throw a
                // ConstraintException from the primary key.
                objtype_idColumn = Key(this, "objtype_id", false);
                Column(this, "objtype_name", typeof(string), string.Empty);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ObjectTypeRow(builder);
            }

            public ObjectTypeRow FindByobjtype_id(int objtype_id)
            {
                return FindByKey(objtype_id);
            }
        }

        /// <summary>
        /// Base of the typed rows: a null value reads as the column default, or throws when the
        /// column has none, as a typed data set does.
        /// </summary>
        public abstract class TypedRow : DataRow
        {
            protected TypedRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Example: a null rule_impact reads as its default 0, while a null rule_category has
            /// DBNull as its default and throws; rule_id gets no default from Key, so a null there
            /// throws as well.
            /// </summary>
            protected T Get<T>(string column)
            {
                object value = this[column];
                if (value == DBNull.Value)
                    value = Table.Columns[column].DefaultValue;
                if (value == DBNull.Value)
                    throw new StrongTypingException("The value for column '" + column + "' is DBNull.", null);
                // The cast unboxes, so T must equal the column's data type.
                return (T)value;
            }

            protected DataRow[] Children(string relation)
            {
                // GetChildRows follows the named relation from this lookup row to every Rule row
                // whose link column holds its key; with no matching rules the array is empty.
                return GetChildRows(relation);
            }
        }

        public class RuleRow : TypedRow
        {
            internal RuleRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The getters go through Get&lt;T&gt;, so the properties over DBNull-default columns,
            /// rule_guid, rule_objtype, rule_severity, rule_category and the two dates, throw while
            /// the column is null; check the matching Is...Null method first.
            /// </summary>
            public int rule_id { get { return Get<int>("rule_id"); } set { this["rule_id"] = value; } }
            public string rule_idprefix { get { return Get<string>("rule_idprefix"); } set { this["rule_idprefix"] = value; } }
            public Guid rule_guid { get { return Get<Guid>("rule_guid"); } set { this["rule_guid"] = value; } }
            public string rule_name { get { return Get<string>("rule_name"); } set { this["rule_name"] = value; } }
            public int rule_objtype { get { return Get<int>("rule_objtype"); } set { this["rule_objtype"] = value; } }
            public string rule_multi { get { return Get<string>("rule_multi"); } set { this["rule_multi"] = value; } }
            public int rule_severity { get { return Get<int>("rule_severity"); } set { this["rule_severity"] = value; } }
            public int rule_impact { get { return Get<int>("rule_impact"); } set { this["rule_impact"] = value; } }
            public int rule_category { get { return Get<int>("rule_category"); } set { this["rule_category"] = value; } }
            public bool rule_active { get { return Get<bool>("rule_active"); } set { this["rule_active"] = value; } }
            public string rule_desc { get { return Get<string>("rule_desc"); } set { this["rule_desc"] = value; } }
            public string rule_advice { get { return Get<string>("rule_advice"); } set { this["rule_advice"] = value; } }
            public string rule_script { get { return Get<string>("rule_script"); } set { this["rule_script"] = value; } }
            public int rule_script_lang { get { return Get<int>("rule_script_lang"); } set { this["rule_script_lang"] = value; } }
            public DateTime rule_date_created { get { return Get<DateTime>("rule_date_created"); } set { this["rule_date_created"] = value; } }
            public DateTime rule_date_updated { get { return Get<DateTime>("rule_date_updated"); } set { this["rule_date_updated"] = value; } }
            public bool rule_sql7 { get { return Get<bool>("rule_sql7"); } set { this["rule_sql7"] = value; } }
            public bool rule_sql2000 { get { return Get<bool>("rule_sql2000"); } set { this["rule_sql2000"] = value; } }
            public bool rule_sql2005 { get { return Get<bool>("rule_sql2005"); } set { this["rule_sql2005"] = value; } }
            public bool rule_sql2008 { get { return Get<bool>("rule_sql2008"); } set { this["rule_sql2008"] = value; } }
            public bool rule_sql2008R2 { get { return Get<bool>("rule_sql2008R2"); } set { this["rule_sql2008R2"] = value; } }
            public bool rule_sql2012 { get { return Get<bool>("rule_sql2012"); } set { this["rule_sql2012"] = value; } }
            public bool rule_sql2014 { get { return Get<bool>("rule_sql2014"); } set { this["rule_sql2014"] = value; } }
            public bool rule_sql2016 { get { return Get<bool>("rule_sql2016"); } set { this["rule_sql2016"] = value; } }
            public bool rule_sqlvNext { get { return Get<bool>("rule_sqlvNext"); } set { this["rule_sqlvNext"] = value; } }

            public CategoryRow CategoryRow
            {
                // GetParentRow returns null when rule_category is null or no Category row has that
                // id, which the relation permits because it was created without constraints.
                get { return (CategoryRow)GetParentRow("Category_Rule"); }
            }

            public SeverityRow SeverityRow
            {
                get { return (SeverityRow)GetParentRow("Severity_Rule"); }
            }

            /// <summary>
            /// These pair with the columns whose default is DBNull; each Set...Null clears a lookup
            /// link so the rule no longer points at a category, severity or object type.
            /// </summary>
            public bool Isrule_guidNull() { return IsNull("rule_guid"); }
            public bool Isrule_objtypeNull() { return IsNull("rule_objtype"); }
            public void Setrule_objtypeNull() { this["rule_objtype"] = DBNull.Value; }
            public bool Isrule_severityNull() { return IsNull("rule_severity"); }
            public void Setrule_severityNull() { this["rule_severity"] = DBNull.Value; }
            public bool Isrule_categoryNull() { return IsNull("rule_category"); }
            public void Setrule_categoryNull() { this["rule_category"] = DBNull.Value; }
            public bool Isrule_date_createdNull() { return IsNull("rule_date_created"); }
            public bool Isrule_date_updatedNull() { return IsNull("rule_date_updated"); }
        }

        public class CategoryRow : TypedRow
        {
            internal CategoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// No setter here, because the key is assigned by the table's numbering when the row is
            /// created.
            /// </summary>
            public int category_id { get { return Get<int>("category_id"); } }
            public string category_name { get { return Get<string>("category_name"); } set { this["category_name"] = value; } }
            public string category_desc { get { return Get<string>("category_desc"); } set { this["category_desc"] = value; } }

            public DataRow[] GetRuleRows()
            {
                return Children("Category_Rule");
            }
        }

        public class SeverityRow : TypedRow
        {
            internal SeverityRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int severity_id { get { return Get<int>("severity_id"); } }
            public string severity_name { get { return Get<string>("severity_name"); } set { this["severity_name"] = value; } }
            public int severity_image_index { get { return Get<int>("severity_image_index"); } set { this["severity_image_index"] = value; } }
            public string severity_desc { get { return Get<string>("severity_desc"); } set { this["severity_desc"] = value; } }
            public int severity_impact { get { return Get<int>("severity_impact"); } set { this["severity_impact"] = value; } }
            public int severity_stop_count { get { return Get<int>("severity_stop_count"); } set { this["severity_stop_count"] = value; } }
            public bool severity_stop_enabled { get { return Get<bool>("severity_stop_enabled"); } set { this["severity_stop_enabled"] = value; } }

            public DataRow[] GetRuleRows()
            {
                return Children("Severity_Rule");
            }
        }

        public class ObjectTypeRow : TypedRow
        {
            internal ObjectTypeRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Unlike the other keys, objtype_id has a setter, because its table does not number
            /// rows.
            /// </summary>
            public int objtype_id { get { return Get<int>("objtype_id"); } set { this["objtype_id"] = value; } }
            public string objtype_name { get { return Get<string>("objtype_name"); } set { this["objtype_name"] = value; } }

            public DataRow[] GetRuleRows()
            {
                return Children("ObjectType_Rule");
            }
        }
    }
}
