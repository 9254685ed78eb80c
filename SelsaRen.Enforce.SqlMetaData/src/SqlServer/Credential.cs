using System;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a Transact-SQL Credential object.
    /// </summary>
    public sealed class Credential : SqlServerSubObject, SqlMetaData.IScriptable
    {
        /// <summary>
        /// Initializes a new instance of the Credential class.
        /// </summary>
        /// <param name="c">A ScripterCredential object the contains the credential metadata.</param>
        /// <param name="server">The parent Server object.</param>
        internal Credential(Sql2005Credential c, Server server)
            : base(server, c)
        {
            // Exactly one of scripterCredential and smoCredential is set per constructor. Every
            // getter checks scripterCredential for null to decide which source to read.
            this.scripterCredential = c;
            this.server = server;
        }

        /// <summary>
        /// Initializes a new instance of the Credential class.
        /// </summary>
        /// <param name="c">A Smo.Credential otect that wraps the credential object.</param>
        /// <param name="server">The parent Server object.</param>
        /// <remarks>
        /// This contstructor is used when SQL Server version 2000 is used.
        /// </remarks>
        internal Credential(Microsoft.SqlServer.Management.Smo.Credential c, Server server)
            : base(server, c)
        {
            // Here scripterCredential stays null, so the getters fall back to SMO and Script
            // builds its statement by hand.
            this.smoCredential = c;
            this.server = server;
        }

        /// <summary>
        /// The date and time the Credential was created.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                if (scripterCredential == null)
                    return SmoCredential.CreateDate;
                return scripterCredential.CreateDate;
            }
        }

        /// <summary>
        /// The date the Credential was last modified.
        /// </summary>
        public DateTime DateLastModified
        {
            // This always uses SMO, even when a scripter credential exists, which triggers the
            // lazy lookup by Name.
            get { return SmoCredential.DateLastModified; }
        }

        /// <summary>
        /// An integer value that identifies this Credential.
        /// </summary>
        public int ID
        {
            get
            {
                if (scripterCredential == null)
                    return SmoCredential.ID;
                return scripterCredential.Id;
            }
        }

        /// <summary>
        /// The identity the Credential represents.
        /// </summary>
        public string Identity
        {
            get 
            {
                if (scripterCredential == null)
                    return SmoCredential.Identity;
                return scripterCredential.Identity; 
            }
        }

        /// <summary>
        /// The type of the mapped credential.
        /// </summary>
        public string MappedClassType
        {
            get
            {
                // Servers older than 2008 return an empty string. On 2008 or later, this uses the
                // scripter value only when it is a Sql2008Credential, and otherwise falls back to
                // SMO.
                if (!server.IsSql2008OrGreater)
                    return string.Empty;
                Sql2008Credential cred = scripterCredential as Sql2008Credential;
                if (cred == null)
                    return SmoCredential.MappedClassType.ToString();
                return cred.MappedClassType;
            }
        }

        /// <summary>
        /// Gets the parent Server object.
        /// </summary>
        public Server Parent
        {
            get { return this.server; }
        }

        /// <summary>
        /// Gets the name of the cryptographic provider.
        /// </summary>
        public string ProviderName
        {
            get
            {
                // This follows the same version rule and fallback order as MappedClassType.
                if (!server.IsSql2008OrGreater)
                    return string.Empty;
                Sql2008Credential cred = scripterCredential as Sql2008Credential;
                if (cred == null)
                    return SmoCredential.ProviderName;
                return cred.ProviderName;
            }
        }

        /// <summary>
        /// Retrieves the Key property that is defined by the base SqlServerSubObject.
        /// </summary>
        internal override string Key
        {
            // The credential is keyed by its name alone.
            get { return this.Name; }
        }

        /// <summary>
        /// Retrieves the Parent property that is defined by the base SqlServerSubObject.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            get { return server; }
        }

        /// <summary>
        /// The type of this SQL Server object as defined by the SqlServerType enumeration.
        /// </summary>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Credential; }
        }

        private Microsoft.SqlServer.Management.Smo.Credential SmoCredential
        {
            get
            {
                // The credential is looked up by Name on the server's SMO Credentials. The SMO
                // constructor pre-fills this field, so no lookup happens in that case.
                if (smoCredential == null)
                    smoCredential = this.server.SmoServer.Credentials[this.Name];
                return smoCredential;
            }
        }

        /// <summary>
        /// Generates a script that creates this Credential.
        /// </summary>
        /// <returns>Returns a SQL script that creates the Credential.</returns>
        public string Script()
        {
            string sql;
            if (scripterCredential == null)
            {
                // "]" is doubled inside the bracketed name and "'" is doubled inside the quoted
                // identity, so both stay valid T-SQL literals. Example: a name of a]b is written
                // as [a]]b]. The batch ends with a newline and GO.
                sql = string.Format("CREATE CREDENTIAL [{0}] WITH IDENTITY = '{1}'{2}GO",
                    SmoCredential.Name.Replace("]", "]]"),
                    SmoCredential.Identity.Replace("'", "''"), Environment.NewLine);
            }
            else
                scripterCredential.ScriptCreate(out sql);

            return sql;
        }

        private readonly Sql2005Credential scripterCredential;
        private Microsoft.SqlServer.Management.Smo.Credential smoCredential;
        private readonly Server server;
    }
}
