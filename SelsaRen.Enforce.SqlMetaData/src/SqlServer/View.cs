/*
 * Represents one view by mixing scripter-layer metadata with an SMO view. The SMO view is fetched
 * lazily by name and schema from the parent's SMO database. Settings such as ANSI nulls, schema
 * binding and encryption come from the scripter view, while trigger flags, indexing and text come
 * from SMO. On servers before SQL 2005, DateLastModified and ReturnsViewMetadata return fixed
 * values without reaching SMO. The permission methods forward SMO's enumeration results to
 * ObjectPermissionInfo.CreateFromSmo. The overrides supply TableViewBase with the SMO view and
 * with trigger and statistic collections owned by this view.
 */
using System;
using Smo = Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using AS = SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class View : TableViewBase
    {
        private Smo.View smoView = null;
        private readonly AS.Sql2005View scripterView;

        internal View(AS.Sql2005View view, Database db) : base(view, db)
        {
            scripterView = view;
        }

        public bool AnsiNullsStatus { get { return scripterView.IsAnsiNullsOn; } }
        public DateTime CreateDate { get { return scripterView.CreateDate; } }

        public DateTime DateLastModified
        {
            get
            {
                // DateTime.MinValue stands in for the date on servers older than SQL 2005, where
                // SMO is not consulted.
                if (!Parent.Parent.IsSql2005OrGreater) { return DateTime.MinValue; }
                return SmoView.DateLastModified;
            }
        }

        public bool HasAfterTrigger { get { return SmoView.HasAfterTrigger; } }
        public bool HasColumnSpecification { get { return SmoView.HasColumnSpecification; } }
        public bool HasDeleteTrigger { get { return SmoView.HasDeleteTrigger; } }
        public bool HasIndex { get { return SmoView.HasIndex; } }
        public bool HasInsertTrigger { get { return SmoView.HasInsertTrigger; } }
        public bool HasInsteadOfTrigger { get { return SmoView.HasInsteadOfTrigger; } }
        public bool HasUpdateTrigger { get { return SmoView.HasUpdateTrigger; } }
        public int ID { get { return scripterView.Id; } }
        public bool IsEncrypted { get { return scripterView.IsEncripted; } }
        public bool IsIndexable { get { return SmoView.IsIndexable; } }
        public bool IsSchemaBound { get { return scripterView.IsSchemaBound; } }
        public bool QuotedIdentifierStatus { get { return scripterView.IsQuotedIdentifierOn; } }

        public bool ReturnsViewMetadata
        {
            get
            {
                // Returns false before SQL 2005 instead of reading SMO.
                if (!Parent.Parent.IsSql2005OrGreater) { return false; }
                return SmoView.ReturnsViewMetadata;
            }
        }

        public string TextBody { get { return SmoView.TextBody; } }
        public string TextHeader { get { return SmoView.TextHeader; } }
        public bool TextMode { get { return SmoView.TextMode; } }

        /// <summary>
        /// The overloads differ only in whether a grantee name is passed to SMO and whether a
        /// permission set is forwarded; null is passed when no set is given.
        /// </summary>
        public ObjectPermissionInfo[] EnumColumnPermissions()
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumColumnPermissions(), null);
        }

        public ObjectPermissionInfo[] EnumColumnPermissions(ObjectPermissionSet permissions)
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumColumnPermissions(), permissions);
        }

        public ObjectPermissionInfo[] EnumColumnPermissions(string granteeName)
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumColumnPermissions(granteeName), null);
        }

        public ObjectPermissionInfo[] EnumColumnPermissions(string granteeName, ObjectPermissionSet permissions)
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumColumnPermissions(granteeName), permissions);
        }

        public ObjectPermissionInfo[] EnumObjectPermissions()
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumObjectPermissions(), null);
        }

        public ObjectPermissionInfo[] EnumObjectPermissions(string granteeName)
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumObjectPermissions(granteeName), null);
        }

        public ObjectPermissionInfo[] EnumObjectPermissions(ObjectPermissionSet permissions)
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumObjectPermissions(), permissions);
        }

        public ObjectPermissionInfo[] EnumObjectPermissions(string granteeName, ObjectPermissionSet permissions)
        {
            return ObjectPermissionInfo.CreateFromSmo(SmoView.EnumObjectPermissions(granteeName), permissions);
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }

        /// <summary>
        /// Hands the SMO view to base-class code typed as Smo.TableViewBase.
        /// </summary>
        internal override Smo.TableViewBase SmoTableViewBase { get { return SmoView; } }

        internal Smo.View SmoView
        {
            get
            {
                //uninitialized?
                if (smoView == null)
                {
                    //retrieve from SMO
                    smoView = Parent.SmoDatabase.Views[Name, scripterView.SchemaName];
                }
                return smoView;
            }
        }

        /// <summary>
        /// Both collections receive this view as their owner.
        /// </summary>
        internal override TriggerCollection CreateTriggers()
        {
            return new TriggerCollection(this);
        }

        internal override StatisticCollection CreateStatistics()
        {
            return new StatisticCollection(this);
        }

        public override SqlMetaData.SqlObjectTypeScope SqlObjectType
        {
            get { return SqlMetaData.SqlObjectTypeScope.View; }
        }

        internal AS.Sql2005View ScripterView { get { return scripterView; } }
    }
}
