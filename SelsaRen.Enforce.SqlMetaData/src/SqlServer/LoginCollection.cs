/*
 * Wraps every SMO login on a server as a Login, all created up front in the constructor; Parent
 * returns that server.
 */
namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Collection of Login objects
	/// </summary>
	public sealed class LoginCollection : SqlObjectsBase<Login>
    {
		private readonly Server parent;

		internal LoginCollection(Server aServer)
		{
			this.parent = aServer;
			foreach(Microsoft.SqlServer.Management.Smo.Login smoLogin in aServer.SmoServer.Logins)
			{
				this.Add(new Login(smoLogin, aServer));
			}
		}

		public Server Parent
		{
			get { return this.parent; }
		}
	}
}
