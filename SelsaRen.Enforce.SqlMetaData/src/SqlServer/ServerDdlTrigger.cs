/*
 * Wraps SMO's server-level DDL triggers. Each property reads straight from the SMO trigger on
 * every access, with nothing cached, and Script hands the SMO object to GetSqlScript. The
 * collection enumerates SmoServer.Triggers once, when it is built, and wraps each trigger with the
 * server as its parent, in SMO's order.
 */
using System;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a server DDL trigger (CREATE TRIGGER ... ON ALL SERVER), read through SMO.
	/// </summary>
	public sealed class ServerDdlTrigger : SqlServerSubObject, SqlMetaData.IScriptable
	{
		private readonly Microsoft.SqlServer.Management.Smo.ServerDdlTrigger smoTrigger;

		internal ServerDdlTrigger(Microsoft.SqlServer.Management.Smo.ServerDdlTrigger t, Server server) : base(server, t)
		{
			smoTrigger = t;
		}

		public bool AnsiNullsStatus
		{
			get { return smoTrigger.AnsiNullsStatus; }
		}

		public int ID
		{
			get { return smoTrigger.ID; }
		}

		public ImplementationType ImplementationType
		{
			// The cast keeps SMO's number, and the local enum declares TransactSql = 1 and SqlClr
			// = 2 to match it.
			get { return (ImplementationType)smoTrigger.ImplementationType; }
		}

		public bool IsEnabled
		{
			get { return smoTrigger.IsEnabled; }
		}

		public bool IsEncrypted
		{
			get { return smoTrigger.IsEncrypted; }
		}

		public bool IsSystemObject
		{
			get { return smoTrigger.IsSystemObject; }
		}

		public bool QuotedIdentifierStatus
		{
			get { return smoTrigger.QuotedIdentifierStatus; }
		}

		/// <summary>
		/// The statements that define the trigger.
		/// </summary>
		public string Text
		{
			get { return smoTrigger.Text; }
		}

		public string TextBody
		{
			get { return smoTrigger.TextBody; }
		}

		public string TextHeader
		{
			get { return smoTrigger.TextHeader; }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.ServerDdlTrigger; }
		}

		protected override RuledObjectBase ParentSqlObject
		{
			// The server is the parent for rules, matching the Server passed to the base
			// constructor.
			get { return Server; }
		}

		public string Script()
		{
			return GetSqlScript(smoTrigger);
		}
	}

	/// <summary>
	/// The server's DDL triggers.
	/// </summary>
	public sealed class ServerDdlTriggerCollection : SqlObjectsBase<ServerDdlTrigger>
	{
		internal ServerDdlTriggerCollection(Server aServer)
		{
			// This loop runs in the constructor, so the whole list is read through the server's
			// separate SMO connection when Server.Triggers is first read.
			foreach (Microsoft.SqlServer.Management.Smo.ServerDdlTrigger t in aServer.SmoServer.Triggers)
				Add(new ServerDdlTrigger(t, aServer));
		}
	}
}
