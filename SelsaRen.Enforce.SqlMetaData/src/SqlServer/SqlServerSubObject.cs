/*
 * Base for named SQL Server objects. It fixes a plain name and a qualified name once, in the
 * constructor, and hands the server to RuledObjectBase. The qualified name either comes ready-made
 * from the source (an explicit string, a scripter ISqlObject, a Database, or SMO's ToString) or is
 * built from the plain name by MakeIdentifier. ToString returns the qualified name and Key
 * defaults to the plain name. GetDisplayName rebuilds its text from the plain name.
 */
using SelsaRen.Common;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce;
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;
using System.Text;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// base class for almost all SQL Server specific classes, besides Server and Database
	/// </summary>
	public abstract class SqlServerSubObject : SelsaRen.Enforce.SqlMetaData.RuledObjectBase
    {
		private readonly string name;
		private readonly string qualifiedName;

		/// <summary>
		/// Builds the qualified name from the bare name by calling MakeIdentifier with true as its
		/// third argument, whereas GetDisplayName uses the two-argument form.
		/// </summary>
		public SqlServerSubObject(Server server, string n) : base(server)
		{
			name = n;
			StringBuilder sb = new StringBuilder();
            MakeIdentifier(sb, name, true);
            qualifiedName = sb.ToString(); 
		}
		internal SqlServerSubObject(Server server, string n, string qn) : base(server)
		{
			name = n;
			qualifiedName = qn;
		}
		internal SqlServerSubObject(Server server, SelsaRen.Common.Scripting.ISqlObject obj) : base(server)
		{
			name = obj.Name;
			qualifiedName = obj.QualifiedName;
		}
		/// <summary>
		/// A Database used as a sub-object takes its name and qualified name from itself and its
		/// server from db.Server.
		/// </summary>
		internal SqlServerSubObject(Database db) : base(db.Server)
		{
			name = db.Name;
			qualifiedName = db.QualifiedName;
		}
		internal SqlServerSubObject(Server server, SelsaRen.Common.Scripting.SqlSubObject obj) : base(server)
		{
			name = obj.Name;
			StringBuilder sb = new StringBuilder();
			MakeIdentifier(sb, name, true);
			qualifiedName = sb.ToString();
		}
		internal SqlServerSubObject(Server server, Microsoft.SqlServer.Management.Smo.NamedSmoObject obj) : base(server)
		{
			name = obj.Name;
			qualifiedName = obj.ToString();
		}
		#region internal fields and properties
		/// <summary>
		/// Subclasses may override Key; by default it equals Name.
		/// </summary>
		internal virtual string Key
		{ get { return Name; }}
		#endregion

		#region Public Properties
		public string Name
		{
			get
			{ return name; }
		}
		public string QualifiedName
		{
			get { return qualifiedName; }
		}
		#endregion

		public override string ToString()
		{
			return qualifiedName;
		}
        /// <summary>
        /// The display text is rebuilt from the plain name on each call and does not reuse
        /// qualifiedName.
        /// </summary>
        internal override void GetDisplayName(StringBuilder sb)
        {
            MakeIdentifier(sb, name);
        }
    }
}
