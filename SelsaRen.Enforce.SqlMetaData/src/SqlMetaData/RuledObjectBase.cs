using System.Text;
using SelsaRen.Enforce.SqlServer;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// Base of every server object a rule can be checked against: the server itself and all
    /// objects below it.
    /// </summary>
    public abstract partial class RuledObjectBase : IRuledObjectBase
    {
        private readonly Server server;

        /// <summary>
        /// The server passes null: it is its own server.
        /// </summary>
        protected RuledObjectBase(Server server)
        {
            this.server = server;
        }

        /// <summary>
        /// The server the object belongs to.
        /// </summary>
        public Server Server
        {
            get { return server ?? (Server)this; }
        }

        public abstract SqlObjectTypeScope SqlObjectType { get; }

        /// <summary>
        /// The object this one belongs to; null for the server.
        /// </summary>
        protected abstract RuledObjectBase ParentSqlObject { get; }

        public IRuledObjectBase GetParent()
        {
            return ParentSqlObject;
        }

        /// <summary>
        /// Appends the object's own name, without its parents, as shown to the user.
        /// </summary>
        internal virtual void GetDisplayName(StringBuilder sb)
        {
            sb.Append(ToString());
        }

        /// <summary>
        /// Appends the name as an identifier, in brackets only where it needs them.
        /// </summary>
        public static void MakeIdentifier(StringBuilder sb, string name)
        {
            MakeIdentifier(sb, name, false);
        }

        /// <summary>
        /// Appends the name as an identifier; quote puts it in brackets even where it needs none.
        /// A closing bracket in the name is doubled.
        /// </summary>
        public static void MakeIdentifier(StringBuilder sb, string name, bool quote)
        {
            if (!quote && IsRegularIdentifier(name))
            {
                sb.Append(name);
                return;
            }
            sb.Append('[').Append(name.Replace("]", "]]")).Append(']');
        }

        private static bool IsRegularIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]) || name[0] == '$')
                return false;
            foreach (char c in name)
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '@' && c != '#' && c != '$')
                    return false;
            return true;
        }
    }
}
