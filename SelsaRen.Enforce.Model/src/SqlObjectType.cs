using System;
using System.Data;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// A kind of object a rule checks. Its ID is the value of its scope.
    /// </summary>
    public partial class SqlObjectType : ModelObject
    {
        private SqlObjectTypeScope objectTypeValue;
        private EnforceRulePrincipals rules;

        internal SqlObjectType(SqlObjectTypeScope scope)
        {
            objectTypeValue = scope;
            id = (int)scope;
            name = scope.ToString();
        }

        public SqlObjectTypeScope ObjectTypeValue
        {
            get { return objectTypeValue; }
        }

        /// <summary>
        /// Rules of this object type, built on first read after UpdateRules.
        /// </summary>
        public EnforceRulePrincipals Rules
        {
            get
            {
                if (rules == null)
                {
                    rules = new EnforceRulePrincipals();
                    foreach (EnforceRulePrincipal rule in Controller.Instance.Rules)
                        if (rule.ObjectType == this)
                            rules.Add(rule);
                }
                return rules;
            }
        }

        public void UpdateRules()
        {
            rules = null;
        }

        internal override void Load(DataRow row)
        {
        }

        internal override void Save(DataSet ds)
        {
            DsRulebase.ObjectTypeDataTable table = ((DsRulebase)ds).ObjectType;
            DsRulebase.ObjectTypeRow row = table.FindByobjtype_id(id);
            if (row == null)
            {
                row = (DsRulebase.ObjectTypeRow)table.NewRow();
                row.objtype_id = id;
                row.objtype_name = name;
                table.Rows.Add(row);
            }
        }
    }

    /// <summary>
    /// The object types rules can check: every scope that has a rule type, and MultiObject.
    /// </summary>
    public class SqlObjectTypes : ModelCollection<string, SqlObjectType>
    {
        internal SqlObjectTypes()
        {
            foreach (SqlObjectTypeScope scope in Enum.GetValues(typeof(SqlObjectTypeScope)))
                if (!Contains(scope.ToString()) && (scope == SqlObjectTypeScope.MultiObject || EnforceApplicationObject.GetEnforceRuleTypeFor(scope) != null))
                    Add(new SqlObjectType(scope));
        }

        public SqlObjectType this[SqlObjectTypeScope scope]
        {
            get { return GetByID((int)scope); }
        }

        public override SqlObjectType NewItem
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null when no object type has the ID.
        /// </summary>
        public SqlObjectType GetByID(int anID)
        {
            foreach (SqlObjectType objectType in this)
                if (objectType.ID == anID)
                    return objectType;
            return null;
        }

        internal override void Load(DataSet ds)
        {
        }

        internal override void Save(DataSet ds)
        {
            foreach (SqlObjectType objectType in this)
                objectType.Save(ds);
        }
    }
}
