/*
 * Wraps one user-defined data type, mixing scripter metadata with a lazily fetched SMO object.
 * Length, nullability, scale, collation, the native type and the script come from the scripter
 * type. AllowIdentity, VariableLength and IsSchemaOwned come from SMO. Precision is worked out
 * once at construction. The bound default and rule are found by scanning the database's Default
 * and Rule collections for a matching id and caching the match. DefaultSchema and RuleSchema fall
 * back to an empty string when nothing is bound.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access to SMO user defined data type metadata
    /// </summary>
    public sealed class UserDefinedDataType : SchemaSqlObject, IScriptable
    {
        private Microsoft.SqlServer.Management.Smo.UserDefinedDataType smoDT;

        private readonly Sql2005Type scripterDT;

        /// <summary>
        /// Fixed at construction from the native type and the stored precision, so NumericPrecision
        /// never recomputes it.
        /// </summary>
        private readonly int precision;

        private Default boundDefault;

        private ExtendedPropertyCollection extendedProperties;

        private Rule rule;

        internal UserDefinedDataType(Sql2005Type obj, Database db)
            : base(db, obj)
        {
            this.scripterDT = obj;
            // DataType.GetPrecisionFromDataType derives the value from both inputs rather than
            // copying the raw precision.
            this.precision = DataType.GetPrecisionFromDataType(obj.NativeType, obj.Precision);
        }

        public bool AllowIdentity
        {
            get { return SmoDT.AllowIdentity; }
        }

        public string Collation
        {
            get { return this.ScripterDataType.CollationName; }
        }

        public Default Default
        {
            get
            {
                // The scan runs only when the scripter reports a bound default and none is cached
                // yet. If no Default's id matches, the field stays null and the scan repeats on
                // the next access.
                if (this.scripterDT.BoundDefault != null && boundDefault == null)
                {
                    foreach (Default d in this.Database.Defaults)
                    {
                        // Matching uses the scripter's BoundDefaultId value, while Rule below
                        // compares against BoundRule.Id.
                        if (d.ScripterDefault.Id == scripterDT.BoundDefaultId)
                        {
                            boundDefault = d;
                            break;
                        }
                    }
                }
                return boundDefault;
            }
        }

        public string DefaultSchema
        {
            get
            {
                // Reads the Default property, which may trigger the scan above, and returns an
                // empty string rather than null when nothing is bound.
                if (Default == null)
                {
                    return string.Empty;
                }
                return Default.Schema;
            }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (extendedProperties == null)
                {
                    extendedProperties = new ExtendedPropertyCollection(this.scripterDT, this);
                }
                return extendedProperties;
            }
        }

        public int ID
        {
            get { return this.scripterDT.Id; }
        }

        public bool IsSchemaOwned
        {
            get
            {
				if (!this.Parent.Parent.IsSql2005OrGreater)
				{
					return false;
				}
                return SmoDT.IsSchemaOwned;
            }
        }

        public int Length
        {
            get
            {
                // A negative MaxLength such as -1 is passed through unchanged. Otherwise the
                // scripter's character-type length is returned, which can differ from the raw
                // MaxLength.
                if (scripterDT.MaxLength < 0)
                {
                    return scripterDT.MaxLength;
                }
                
                return scripterDT.GetCharTypeLength;
            }
        }

        public int MaxLength
        {
            get { return scripterDT.MaxLength; }
        }

        public bool Nullable
        {
            get { return scripterDT.AllowNulls; }
        }

        public int NumericPrecision
        {
            get { return this.precision; }
        }

        public int NumericScale
        {
            get { return scripterDT.Scale; }
        }

        public Rule Rule
        {
            get
            {
                // Same lazy pattern as Default: it scans Database.Rules only when a rule is bound
                // and none is cached yet, and it keeps rescanning while no match is found.
                if (this.scripterDT.BoundRule != null && rule == null)
                {
                    foreach (Rule r in this.Database.Rules)
                    {
                        if (r.ScripterRule.Id == scripterDT.BoundRule.Id)
                        {
                            rule = r;
                            break;
                        }
                    }
                }
                return rule;
            }
        }
        
        public string RuleSchema
        {
            get
            {
                // Returns an empty string instead of null when no rule is bound.
                if (Rule == null)
                {
                    return string.Empty;
                }
                return Rule.Schema;
            }
        }
        
        public string SystemType
        {
            get { return scripterDT.NativeType; }
        }

        public bool VariableLength
        {
            get { return SmoDT.VariableLength; }
        }

        /// <summary>
        /// Uses the scripter's qualified name, so same-named types in different schemas get
        /// different keys.
        /// </summary>
        internal override string Key
        {
            get { return this.scripterDT.QualifiedName; }
        }

        /// <summary>
        /// Overrides the base parent so rule-related lookups resolve against the database rather
        /// than a schema.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            get { return this.Database; }
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.UserDefinedDataType; }
        }

        internal Microsoft.SqlServer.Management.Smo.UserDefinedDataType SmoDT
        {
            get
            {
                if (smoDT == null)
                {
                    // The SMO lookup is keyed by both name and schema and is cached after the
                    // first successful fetch.
                    smoDT = this.Database.SmoDatabase.UserDefinedDataTypes[this.ScripterDataType.Name, this.ScripterDataType.SchemaName];
                }
                return smoDT;
            }
        }

        internal Sql2005Type ScripterDataType
        {
            get { return scripterDT; }
        }

        public string Script()
        {
            // Uses the inherited GetDdlScript on the scripter type rather than calling its
            // ScriptCreate directly.
            return GetDdlScript(scripterDT);
        }
    }
}
