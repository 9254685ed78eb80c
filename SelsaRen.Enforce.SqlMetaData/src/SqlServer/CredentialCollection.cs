using System;
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a collection of database server credentials.
	/// </summary>
	public sealed class CredentialCollection: SqlObjectsBase<Credential>
	{
		private readonly Server parent;

		#region Construction

		/// <summary>
		/// Create a collection of database server credentials.
		/// </summary>
		/// <param name="s">Parent server.</param>
		internal CredentialCollection(Server s)
		{
			parent = s;

			// Version.CompareTo returns -1 only when the server version is below 9.0; such servers
			// leave the collection empty instead of enumerating SMO credentials.
			if (s.SmoServer.Information.Version.CompareTo(new Version(9, 0)) == -1) return;	//Credentials not supported in this version
			// Each SMO credential is wrapped with the owning server, so a credential's parent is
			// the same Server as this collection's.
			foreach(Microsoft.SqlServer.Management.Smo.Credential c in s.SmoServer.Credentials)
				Add(new Credential(c, s));
		}

		#endregion

		#region Properties
		/// <summary>
		/// Returns the server to which this collection belongs to.
		/// </summary>
		public Server Parent { get { return parent; } }
		#endregion
	}
}
