using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This object encapsulates a Schema on a SQL database.
    /// </summary>
    public sealed class Schema : DatabaseSubObject, SqlMetaData.IScriptable
    {
        /// <summary>
        /// Scripter-side schema metadata backing the ID, owner, extended properties and the script.
        /// </summary>
        private readonly Sql2005Schema scripterSchema;
        private ExtendedPropertyCollection extendedProperties = null;

        internal Schema(Sql2005Schema schema, Database db)
            : base(db, schema)
        {
            scripterSchema = schema;
        }

        /// <summary>
        /// Created on first access and then reused, so repeated reads return the same collection
        /// instance.
        /// </summary>
        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if(this.extendedProperties == null)
                    this.extendedProperties = new ExtendedPropertyCollection(scripterSchema, this);
                return this.extendedProperties;
            }
        }

        /// <summary>
        /// Gets the ID of this Schema
        /// </summary>
        public int ID
        {
            get { return scripterSchema.Id; }
        }

        /// <summary>
        /// Gets the owner of this schema
        /// </summary>
        public string Owner
        {
            get { return scripterSchema.Owner; }
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Schema; }
        }

        /// <summary>
        /// <c>Script</c> returns the script for creating the current schema.
        /// </summary>
        /// <returns>The creation script.</returns>
        public string Script()
        {
            string result;
            scripterSchema.ScriptCreate(out result);
            return result;
        }
    }
}
