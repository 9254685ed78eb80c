using System;
using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Common;
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This object encapsulates a SqlAssembly on a SQL database.
    /// </summary>
    public sealed class SqlAssembly : DatabaseSubObject, SqlMetaData.IScriptable
    {
        /// <summary>
        /// Scripter-side assembly metadata; SMO is consulted only for security level, culture,
        /// public key and version.
        /// </summary>
        private readonly Sql2005Assembly scripterAssembly;
        private Microsoft.SqlServer.Management.Smo.SqlAssembly smoSqlAssembly;
        private ExtendedPropertyCollection extendedProperties;

        internal SqlAssembly(Sql2005Assembly asm, Database db)
            : base(db, asm)
        {
            scripterAssembly = asm;
        }
        
        /// <summary>
        /// Gets the assembly security level of this assembly
        /// </summary>
        public AssemblySecurityLevel AssemblySecurityLevel
        {
            get { return SmoSqlAssembly.AssemblySecurityLevel; }
        }

        /// <summary>
        /// Gets the creation date and time of this SqlAssembly object.
        /// </summary>
        public DateTime CreateDate
        {
            get { return scripterAssembly.CreateDate; }
        }

        /// <summary>
        /// Gets the culture of this SqlAssembly object.
        /// </summary>
        public String Culture
        {
            get { return SmoSqlAssembly.Culture; }
        }

        /// <summary>
        /// Built once on first access and reused afterwards.
        /// </summary>
        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (this.extendedProperties == null)
                    this.extendedProperties = new ExtendedPropertyCollection(scripterAssembly, this);
                return this.extendedProperties;
            }
        }

        /// <summary>
        /// Gets the id of this SqlAssembly
        /// </summary>
        public int ID
        {
            get { return scripterAssembly.Id; }
        }

        /// <summary>
        /// Gets a boolean value indicating if the assembly was specified AS VISIBLE in CREATE ASSEMBLY T-SQL statement indicating if assembly/class is visible for registration. If this property is true then registration of assembly/class is visible and can be registered. 
        /// </summary>
        public bool IsVisible
        {
            get { return this.scripterAssembly.IsVisible; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether that database object is a system object or created by user.
        /// </summary>
        public bool IsSystemObject
        {
            get
            {
                return this.scripterAssembly.IsSystemObject;
            }
        }

        /// <summary>
        /// Gets the owner of the SqlAssembly object.
        /// </summary>
        public string Owner
        {
            get { return scripterAssembly.OwningPrincipalName; }
        }

        /// <summary>
        /// Gets the public Key of the Sql Assembly object.
        /// </summary>
        public byte[] PublicKey
        {
            get { return SmoSqlAssembly.PublicKey; }
        }

        /// <summary>
        /// Gets the array of file objects registered in the assembly.
        /// </summary>
        public string[] SqlAssemblyFiles
        {
            get
            {
                List<string> result = new List<string>();
                foreach (Sql2005AssemblyFile file in scripterAssembly.Files)
                {
                    result.Add(file.Name);
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Gets the version of this SqlAssembly.
        /// </summary>
        public Version Version
        {
            get { return SmoSqlAssembly.Version; }
        }

        /// <summary>
        /// Looks the assembly up by name in the SMO database on first access and caches it.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.SqlAssembly SmoSqlAssembly
        {
            get
            {
                if (smoSqlAssembly == null)
                    smoSqlAssembly = Database.SmoDatabase.Assemblies[scripterAssembly.Name];
                return smoSqlAssembly;
            }
        }

        /// <summary>
        /// Gets the type of the SQL object.
        /// </summary>
        /// <value>The type of the SQL object.</value>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Assembly; }
        }

        /// <summary>
        /// <c>Script</c> returns the script for creating the current assembly.
        /// </summary>
        /// <returns>The creation script.</returns>
        public string Script()
        {
            string result;
            scripterAssembly.ScriptCreate(out result);
            return result;
        }
    }
}
