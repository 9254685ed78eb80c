/*
 * Wraps one synonym, combining scripter metadata given at construction with an SMO synonym that is
 * fetched lazily. The base server, database, schema, object and type, the last-modified date and
 * schema ownership come from SMO. The ID, the creation date and the CREATE script come from the
 * scripter synonym. The SMO object and the extended-property collection are each built on first
 * access and then reused.
 */
using System;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access to SMO synonym metadata
    /// </summary>
    public sealed class Synonym : SchemaSqlObject, IScriptable
    {
        private readonly Sql2005Synonym scripterSynonym;

        /// <summary>
        /// Null until SmoSynonym first runs; every SMO-backed property goes through that getter.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Synonym smoSynonym;

        private ExtendedPropertyCollection extendedProperties;

        internal Synonym(Sql2005Synonym s, Database db)
            : base(db, s)
        {
            scripterSynonym = s;
        }

        public string BaseDatabase
        {
            get { return SmoSynonym.BaseDatabase; }
        }

        public string BaseObject
        {
            get { return SmoSynonym.BaseObject; }
        }

        public string BaseSchema
        {
            get { return SmoSynonym.BaseSchema; }
        }

        public string BaseServer
        {
            get { return SmoSynonym.BaseServer; }
        }

        public SynonymBaseType BaseType
        {
            // Direct enum cast, so it relies on SynonymBaseType having the same numeric values as
            // SMO's base-type enum.
            get { return (SynonymBaseType)SmoSynonym.BaseType; }
        }

        public DateTime CreateDate
        {
            get { return scripterSynonym.CreateDate; }
        }

        public DateTime DateLastModified
        {
            get { return SmoSynonym.DateLastModified; }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                // The collection is built from the scripter synonym with this wrapper as owner,
                // once per instance.
                if (extendedProperties == null)
                {
                    extendedProperties = new ExtendedPropertyCollection(scripterSynonym, this);
                }
                return extendedProperties;
            }
        }

        public int ID
        {
            get { return scripterSynonym.Id; }
        }

        public bool IsSchemaOwned
        {
            get
            {
				// Servers older than SQL Server 2005 report false without querying SMO at all.
				if (!this.Parent.Parent.IsSql2005OrGreater)
				{
					return false;
				}
				
				return this.SmoSynonym.IsSchemaOwned;
            }
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Synonym; }
        }

        internal Microsoft.SqlServer.Management.Smo.Synonym SmoSynonym
        {
            get
            {
                if (smoSynonym == null)
                {
                    // Lookup uses both the name and the scripter's schema name, because synonyms
                    // with the same name can exist in different schemas.
                    smoSynonym = this.Database.SmoDatabase.Synonyms[this.Name, this.scripterSynonym.SchemaName];
                }
                return smoSynonym;
            }
        }

        public string Script()
        {
            // ScriptCreate fills the DDL through an out parameter, which is returned unchanged.
            string s;
            scripterSynonym.ScriptCreate(out s);
            return s;
        }
    }
}
