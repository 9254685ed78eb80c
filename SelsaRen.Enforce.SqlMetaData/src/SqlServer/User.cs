/*
 * Wraps one database user from the scripting metadata. ID, the system flag and the script come
 * from that metadata. Login and default schema are read from the SMO user, which is found on first
 * use and then cached.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a database user.
	/// </summary>
	public sealed class User : DatabaseSubObject, SqlMetaData.IScriptable
	{
		private readonly Sql2005User scripterUser;
		private Microsoft.SqlServer.Management.Smo.User smoUser;

		internal User(Sql2005User user, Database db) : base(db, user)
		{
			scripterUser = user;
		}

		public int ID
		{
			get { return scripterUser.Id; }
		}

		public bool IsSystemObject
		{
			get { return scripterUser.IsSystemObject; }
		}

		/// <summary>
		/// The login the user is mapped to.
		/// </summary>
		public string Login
		{
			get { return SmoUser.Login; }
		}

		public string DefaultSchema
		{
			get { return SmoUser.DefaultSchema; }
		}

		internal Microsoft.SqlServer.Management.Smo.User SmoUser
		{
			// Users are looked up by Name alone, with no schema, unlike procedures and functions;
			// a null result is not cached, so it is looked up again next time.
			get { return smoUser ?? (smoUser = Database.SmoDatabase.Users[Name]); }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.User; }
		}

		public string Script()
		{
			string sql;
			scripterUser.ScriptCreate(out sql);
			return sql;
		}
	}
}
