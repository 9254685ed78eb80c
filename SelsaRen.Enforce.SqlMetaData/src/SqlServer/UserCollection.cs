/*
 * Builds a database's user list from the scripter's users, keeping only those that the SMO
 * database also lists by name. The constructor therefore queries the SMO user collection for every
 * scripter user. ActiveUser is a caller-managed slot.
 */
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access User metadata of the database object.
    /// </summary>
    public sealed class UserCollection : SqlObjectsBase<User>
    {
        private readonly Database parent;

        private User current;

        internal UserCollection(Database aDatabase)
        {
            this.parent = aDatabase;

            foreach (Sql2005User user in aDatabase.Scripter.Users)
            {
                // Scripter users with no SMO user of the same name are skipped, so every wrapped
                // user has a matching SMO entry.
                if (aDatabase.SmoDatabase.Users.Contains(user.Name))
                {
                        this.Add(new User(user, aDatabase));
                }
            }
        }

        /// <summary>
        /// Gets the parent collection.
        /// </summary>
        /// <value>
        /// The database.
        /// </value>
        public Database Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Never assigned by the collection; it stays null until a caller sets it.
        /// </summary>
        public User ActiveUser
        {
            get { return this.current; }
            set { this.current = value; }
        }
    }
}
