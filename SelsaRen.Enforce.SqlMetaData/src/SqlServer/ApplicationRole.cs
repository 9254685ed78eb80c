using System;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a SQL Server database application role.
    /// </summary>
    public sealed class ApplicationRole : DatabaseSubObject, SqlMetaData.IScriptable
    {
        /// <summary>
        /// Initializes a new instance of the ApplicationRole class
        /// </summary>
        /// <param name="r">The ScripterRole object that contains the metadata.</param>
        /// <param name="db">The database that owns this ApplicationRole</param>
        internal ApplicationRole(Sql2005Role r, Database db)
            : base(db, r)
        {
            // The scripter role is the source for most properties. SMO is used only for
            // DateLastModified, which the scripter object does not expose here.
            scripterRole = r;
        }

        /// <summary>
        /// The date and time the role was created.
        /// </summary>
        public DateTime CreateDate
        {
            get { return scripterRole.CreateDate; }
        }

        /// <summary>
        /// The date the role was last modified.
        /// </summary>
        public DateTime DateLastModified
        {
            // This goes through the lazy SmoRole lookup, so the first read may fetch the SMO
            // application role by name.
            get { return SmoRole.DateLastModified; }
        }

        /// <summary>
        /// Gets the default schema name for the application role.
        /// </summary>
        public string DefaultSchema
        {
            get { return scripterRole.DefaultSchemaName; }
        }

        /// <summary>
        /// The collection of extended properties for this Application Role.
        /// </summary>
        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                // The collection is built on first access and then reused, so later reads return
                // the same instance.
                if (extendedProperties == null)
                    extendedProperties = 
                        new ExtendedPropertyCollection(scripterRole, this);
                return extendedProperties;
            }
        }

        /// <summary>
        /// An integer value that identifies this ApplicationRole.
        /// </summary>
        public int ID
        {
            get { return scripterRole.Id; }
        }

        /// <summary>
        /// Retrieves the Parent property that is defined by the base DatbaseSubObject.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            // The role hangs directly off its database, so the database is the parent used by the
            // base class.
            get { return this.Database; }
        }

        /// <summary>
        /// The type of this SQL Server object as defined by the SqlServerType enumeration.
        /// </summary>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.ApplicationRole; }
        }

        private Microsoft.SqlServer.Management.Smo.ApplicationRole SmoRole
        {
            get
            {
                // The lookup is by Name in the SMO database's ApplicationRoles. The result is
                // cached only if it is not null, so a failed lookup is retried on every access.
                if (smoRole == null)
                    smoRole = this.Database.SmoDatabase.ApplicationRoles[this.Name];
                return smoRole;
            }
        }

        /// <summary>
        /// Generates a script that creates this ApplicationRole.
        /// </summary>
        /// <returns>Returns a SQL script that creates the ApplicationRole.</returns>
        public string Script()
        {
            string sql;
            // The scripter fills sql through the out parameter. Whatever it produces is returned
            // unchanged.
            scripterRole.ScriptCreate(out sql);
            return sql;
        }

        private readonly Sql2005Role scripterRole;
        private Microsoft.SqlServer.Management.Smo.ApplicationRole smoRole;
        private ExtendedPropertyCollection extendedProperties;
    }
}
