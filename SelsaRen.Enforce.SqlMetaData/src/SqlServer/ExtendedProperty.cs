/*
 * Represents one extended property attached to a rule-checked object. It keeps the scripter
 * property for its value and CREATE script, and the owning object as parent.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class ExtendedProperty : SqlServerSubObject, IScriptable
    {
        private readonly SqlExProperty scripterProperty;
        private readonly RuledObjectBase parent;

        internal ExtendedProperty(SqlExProperty ep, RuledObjectBase parent)
            : base(parent.Server, ep)
        {
            scripterProperty = ep;
            // Parent is stored separately because the base only receives the parent's server.
            this.parent = parent;
        }

        #region Public members

        public RuledObjectBase Parent
        {
            get { return parent; }
        }

        public object Value
        {
            get { return scripterProperty.Value; }
        }

        /// <summary>
        /// ScriptCreate fills result through its out parameter, and that text is returned
        /// unchanged.
        /// </summary>
        public string Script()
        {
            string result;

            scripterProperty.ScriptCreate(out result);

            return result;
        }

        #endregion

        protected override RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        #region Public members

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.ExtendedProperty; }
        }

        #endregion
    }
}
