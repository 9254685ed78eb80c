/*
 * Wraps one trigger of a table or view and answers property queries from two sources. Flags, names
 * and the create date come from the scripter trigger held for the object's lifetime. Ordering,
 * text, implementation and execution details come from an SMO trigger that SmoTrigger fetches from
 * the parent table's or view's SMO trigger list on first use. Date and execution-context values
 * are first gated on a server-version flag found two Parent steps above the owning table or view.
 * Script hands the scripter trigger to the shared DDL helper.
 */
using System;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access to SMO trigger metadata
    /// </summary>
    public sealed class Trigger : DatabaseSubObject, IScriptable
    {
        /// <summary>
        /// Source of every scripter-backed property, read through ScripterTrigger; these reads do
        /// not go through SmoTrigger.
        /// </summary>
        private readonly Sql2005Trigger scripterTrigger;

        /// <summary>
        /// Resolved lazily through SmoTrigger from the parent's SMO table or view.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Trigger smoTrigger;

        /// <summary>
        /// The owning table or view, used for the SMO lookup, for the version checks and as the
        /// rule parent.
        /// </summary>
        private readonly TableViewBase parent;

        private ExtendedPropertyCollection extendedProperties;

        /// <summary>
        /// The base constructor reads aParent.Database, so a null parent throws before any field is
        /// set.
        /// </summary>
        internal Trigger(Sql2005Trigger scripterTrigger, TableViewBase aParent) 
            : base(aParent.Database, scripterTrigger)
        {
            this.parent = aParent;
            this.scripterTrigger = scripterTrigger;
        }

        internal Microsoft.SqlServer.Management.Smo.Trigger SmoTrigger
        {
            get
            {
                // The trigger is found by name only within its parent's trigger list; if nothing
                // matches, the field stays null and every later access repeats the lookup.
                if (smoTrigger == null)
                {
                    // Any parent that is not a Table is cast to View, so only those two parent
                    // types are supported.
                    if (this.Parent is Table)
                    {
                        smoTrigger = ((Table)this.Parent).SmoTable.Triggers[ScripterTrigger.Name];
                    }
                    else
                    {
                        smoTrigger = ((View)Parent).SmoView.Triggers[ScripterTrigger.Name];
                    }
                }
                return smoTrigger;
            }
        }

        public bool AnsiNullsStatus
        {
            get { return ScripterTrigger.IsAnsiNullsOn; }
        }

        public string AssemblyName
        {
            get
            {
                // The CLR-only properties return an empty string for T-SQL triggers instead of
                // null.
                var trigger = ScripterTrigger as Sql2005CLRTrigger;
                return trigger != null ? trigger.AssemblyName : string.Empty;
            }
        }

        public string ClassName
        {
            get
            {
                var trigger = ScripterTrigger as Sql2005CLRTrigger;
                return trigger != null ? trigger.AssemblyClass : string.Empty;
            }
        }

        public DateTime CreateDate
        {
            get { return ScripterTrigger.CreateDate; }
        }

        public DateTime DateLastModified
        {
			get
			{
				// Servers older than SQL Server 2005 return DateTime.MinValue instead of querying
				// SMO.
				if (!this.parent.Parent.Parent.IsSql2005OrGreater)
				{
					return DateTime.MinValue;
				}
				return SmoTrigger.DateLastModified;
			}
        }

        public bool Delete
        {
            get { return ScripterTrigger.IsDelete; }
        }

        public TriggerExecOrder DeleteOrder
        {
            // The cast converts the SMO value by its underlying number, so DeleteOrder,
            // InsertOrder and UpdateOrder depend on the two enums sharing numeric values; a number
            // with no matching member passes through unnamed.
            get { return (TriggerExecOrder)SmoTrigger.DeleteOrder; }
        }

        public ExecutionContext ExecutionContext
        {
            get
            {
				// Servers older than SQL Server 2005 report Caller, and the principal below is
				// empty, without touching SMO.
				if (!this.parent.Parent.Parent.IsSql2005OrGreater)
				{
					return ExecutionContext.Caller;
				}
                // On newer servers the SMO value is cast by number onto the local ExecutionContext
                // enum.
                return (ExecutionContext)SmoTrigger.ExecutionContext;
            }
        }

        public string ExecutionContextPrincipal
        {
            get
            {
				if (!this.parent.Parent.Parent.IsSql2005OrGreater)
				{
					return string.Empty;
				}
                return SmoTrigger.ExecutionContextPrincipal;
            }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (extendedProperties == null)
                {
                    // Built from this trigger on first access and then reused for the object's
                    // lifetime.
                    extendedProperties = new ExtendedPropertyCollection(this);
                }
                return extendedProperties;
            }
        }

        public int ID
        {
            get { return ScripterTrigger.Id; }
        }

        public ImplementationType ImplementationType
        {
            // Reading this forces the SMO lookup; the cast works by number, as for the order
            // properties.
            get { return (ImplementationType)SmoTrigger.ImplementationType; }
        }

        public bool Insert
        {
            get { return ScripterTrigger.IsInsert; }
        }

        public TriggerExecOrder InsertOrder
        {
            get { return (TriggerExecOrder)SmoTrigger.InsertOrder; }
        }

        public bool InsteadOf
        {
            get { return ScripterTrigger.IsInsteadOfTrigger; }
        }

        public bool IsEnabled
        {
            get { return ScripterTrigger.IsEnabled; }
        }

        public bool IsEncrypted
        {
            get { return ScripterTrigger.IsEncripted; }
        }

        public bool IsSystemObject
        {
            get { return ScripterTrigger.IsSystemObject; }
        }

        public string MethodName
        {
            get
            {
                var trigger = ScripterTrigger as Sql2005CLRTrigger;
                return trigger != null ? trigger.AssemblyMethod : string.Empty;
            }
        }

        public bool NotForReplication
        {
            // Read from SMO, so it forces the lazy lookup, unlike the Insert, Update and Delete
            // flags, which come from the scripter.
            get { return SmoTrigger.NotForReplication; }
        }

        public TableViewBase Parent
        {
            get { return parent; }
        }

        public bool QuotedIdentifierStatus
        {
            get { return ScripterTrigger.IsQuotedIdentifierOn; }
        }

        /// <summary>
        /// The rule parent of a trigger is its table or view, not the database.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }

        public TriggerExecOrder UpdateOrder
        {
            get { return (TriggerExecOrder)SmoTrigger.UpdateOrder; }
        }

        public string TextBody
        {
            // TextBody, TextHeader and TextMode all come from the SMO trigger, so each first
            // access can hit the live server.
            get { return SmoTrigger.TextBody; }
        }

        public string TextHeader
        {
            get { return SmoTrigger.TextHeader; }
        }

        public bool TextMode
        {
            get { return SmoTrigger.TextMode; }
        }

        public bool Update
        {
            get { return ScripterTrigger.IsUpdate; }
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Trigger; }
        }

        /// <summary>
        /// The single accessor through which every scripter-backed property and Script reach the
        /// scripter trigger.
        /// </summary>
        internal Sql2005Trigger ScripterTrigger
        {
            get { return scripterTrigger; }
        }

        /// <summary>
        /// Script text comes from the shared DDL helper applied to the scripter trigger.
        /// </summary>
        public string Script()
        {
            return GetDdlScript(ScripterTrigger);
        }
    }
}
