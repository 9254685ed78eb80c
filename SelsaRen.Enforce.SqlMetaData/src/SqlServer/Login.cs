using System;
using Microsoft.SqlServer.Management.Sdk.Sfc;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a Login object in SQL Server
	/// </summary>
	public sealed class Login : SqlServerSubObject, Enforce.SqlMetaData.IScriptable
    {
        private readonly Server server;
		private readonly Microsoft.SqlServer.Management.Smo.Login smoLogin;

        /// <summary>
        /// Creates new login instance
        /// </summary>
        /// <param name="aSmoLogin">Smo Login</param>
        /// <param name="aServer">Server</param>
        internal Login(Microsoft.SqlServer.Management.Smo.Login aSmoLogin, Server aServer)
            : base(aServer, aSmoLogin)
        {
            server = aServer;
			smoLogin = aSmoLogin;
        }

		/// <summary>
		/// Login AsymmetricKey Property
		/// </summary>
		public string AsymmetricKey
		{
			get { return SmoLogin.AsymmetricKey; }
		}

		/// <summary>
		/// Login Certificate  Property
		/// </summary>
		public string Certificate
		{
			get { return SmoLogin.Certificate; }
		}

		/// <summary>
		/// Login CreateDate property
		/// </summary>
		public DateTime CreateDate
		{
			get { return SmoLogin.CreateDate; }
		}

		/// <summary>
		/// Login Credential property
		/// </summary>
		public string Credential
		{
			get { return SmoLogin.Credential; }
		}

		/// <summary>
		/// Login DateLastModified property
		/// </summary>
		public DateTime DateLastModified
		{
			get { return SmoLogin.DateLastModified; }
		}

		/// <summary>
		/// Login DefaultDatabase 
		/// </summary>
		public string DefaultDatabase
		{
			get { return SmoLogin.DefaultDatabase; }
		}

		/// <summary>
		/// Login DenyWindowsLogin property
		/// </summary>
		public bool DenyWindowsLogin
		{
			get { return SmoLogin.DenyWindowsLogin; }
		}

		/// <summary>
		/// Login HasAccess property
		/// </summary>
		public bool HasAccess
		{
			get { return SmoLogin.HasAccess; }
		}

		/// <summary>
		/// Login ID property
		/// </summary>
		public int ID
		{
			get { return SmoLogin.ID; }
		}

		/// <summary>
		/// Login IsDisabled property
		/// </summary>
		public bool IsDisabled
		{
			get { return SmoLogin.IsDisabled; }
		}

		/// <summary>
		/// Login IsLocked property
		/// </summary>
		public bool IsLocked
		{
			get { return SmoLogin.IsLocked; }
		}

		/// <summary>
		/// Login IsPasswordExpired property
		/// </summary>
		public bool IsPasswordExpired
		{
			get { return SmoLogin.IsPasswordExpired; }
		}

		/// <summary>
		/// Login IsSystemObject property
		/// </summary>
		public bool IsSystemObject
		{
			get { return SmoLogin.IsSystemObject;}
		}

		/// <summary>
		/// Login Language property
		/// </summary>
		public string Language
		{
			get { return SmoLogin.Language; }
		}

		/// <summary>
		/// Login LanguageAlias property
		/// </summary>
		public string LanguageAlias
		{
			get { return SmoLogin.LanguageAlias; }
		}

		/// <summary>
		/// Login LoginType property
		/// </summary>
		public Enforce.SqlMetaData.LoginType LoginType
		{
			get { return (SqlMetaData.LoginType)SmoLogin.LoginType; }
		}

		/// <summary>
		/// Login MustChangePassword property
		/// </summary>
		public bool MustChangePassword
		{
			get { return SmoLogin.MustChangePassword; }
		}

		/// <summary>
		/// Parent server
		/// </summary>
		public Server Parent
		{
			get { return server; }
		}

		/// <summary>
		/// Login PasswordExpirationEnabled property
		/// </summary>
		public bool PasswordExpirationEnabled
		{
			get { return SmoLogin.PasswordExpirationEnabled; }
		}

		/// <summary>
		/// Login PasswordPolicyEnforced property
		/// </summary>
		public bool PasswordPolicyEnforced
		{
			get { return SmoLogin.PasswordPolicyEnforced; }
		}

		/// <summary>
		/// Sid
		/// </summary>
		public byte[] Sid
		{
			// Returns the array obtained from SMO; callers should not modify it.
			get { return SmoLogin.Sid;}
		}

		/// <summary>
		/// Gets database mapping for login
		/// </summary>
		public DatabaseMapping[] EnumDatabaseMappings()
		{
			// Each call queries SMO again and builds fresh wrappers, so results are not cached
			// between calls.
			return DatabaseMapping.CreateFromSmo(SmoLogin.EnumDatabaseMappings());
		}

		/// <summary>
		/// Gets the WindowsLoginAccessType
		/// </summary>
		public Enforce.SqlMetaData.WindowsLoginAccessType WindowsLoginAccessType
		{
			get { return (SqlMetaData.WindowsLoginAccessType)SmoLogin.WindowsLoginAccessType; }
		}

        public override Enforce.SqlMetaData.SqlObjectTypeScope SqlObjectType 
        {
            get { return SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope.Login; }
        }
        protected override Enforce.SqlMetaData.RuledObjectBase ParentSqlObject 
        {
            get { return Parent; }
        }
        internal Microsoft.SqlServer.Management.Smo.Login SmoLogin
        {
            get { return smoLogin; }
        }

        /// <summary>
        /// Gets script of the login
        /// </summary>
        /// <returns>Script of the login</returns>
        public string Script()
        {
            return Enforce.SqlMetaData.RuledObjectBase.GetSqlScript(SmoLogin);
        }
	}
}
