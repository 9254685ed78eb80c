namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a server role.
	/// </summary>
	public sealed class ServerRole : SqlServerSubObject
    {
        private readonly Server server;

		private readonly Microsoft.SqlServer.Management.Smo.ServerRole smoServerRole;

        /// <summary>
        /// Creates new server role instance
        /// </summary>
        /// <param name="aSmoServerRole">Server role</param>
        /// <param name="aServer">Server</param>
        internal ServerRole(Microsoft.SqlServer.Management.Smo.ServerRole aSmoServerRole, Server aServer)
            : base(aServer, aSmoServerRole)
        {
            server = aServer;
			smoServerRole = aSmoServerRole;
        }

		/// <summary>
		/// ServerRole ID property
		/// </summary>
		public int ID
		{
			// Servers older than SQL Server 2005 report 0 instead of reading the SMO ID, so
			// callers cannot tell that case apart from a real ID of 0.
			get { return server.IsSql2005OrGreater ? SmoServerRole.ID : 0; }
		}

        /// <summary>
        /// The role name serves as the lookup key, so two roles on the same server must never share
        /// a name.
        /// </summary>
        internal override string Key
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Gets the type of this object
        /// </summary>
        public override Enforce.SqlMetaData.SqlObjectTypeScope SqlObjectType 
        {
            get { return SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope.ServerRole; }
        }

        /// <summary>
		/// Gets parent server
		/// </summary>
		public Server Parent
		{
			get { return server; }
		}
        protected override Enforce.SqlMetaData.RuledObjectBase ParentSqlObject 
        {
            get { return Parent; }
        }
        /// <summary>
        /// The SMO role is exposed only inside the assembly, so outside callers see just the
        /// wrapped properties.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.ServerRole SmoServerRole
        {
            get { return smoServerRole; }
        }

	}
}
