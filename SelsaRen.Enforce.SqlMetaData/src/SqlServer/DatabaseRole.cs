using System;
using System.Collections.Generic;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

using SqlObjectTypeScope = SelsaRen.Enforce.SqlMetaData.SqlObjectTypeScope;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class DatabaseRole : DatabaseSubObject, IScriptable
    {
        private Microsoft.SqlServer.Management.Smo.DatabaseRole smoRole;
        private readonly Sql2005Role scripterRole;
        private ExtendedPropertyCollection extendedProperties;

        #region Constructors
        internal DatabaseRole(Sql2005Role role, Database db) : base(db, role)
        {
            this.scripterRole = role;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Returns the date on which the database role was created.
        /// The datetime of the creation of the database role.
        /// </summary>
        public DateTime CreateDate
        {
            get { return this.scripterRole.CreateDate; }
        }

        /// <summary>
        /// Tells the date when the database role was last modified.
        /// The datetime of the last modification of the database role.
        /// </summary>
        public DateTime DateLastModified
        {
            get { return this.SmoRole.DateLastModified; }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (this.extendedProperties == null)
                    this.extendedProperties = new ExtendedPropertyCollection(this.scripterRole, this);

                return this.extendedProperties;
            }
        }        
        
        /// <summary>
        /// ID of the object
        /// </summary>
        public int ID
        {
            get { return scripterRole.Id; }
        }

        /// <summary>
        /// Tells the name of this database role owner.
        /// </summary>
        public string Owner
        {
            get { return this.scripterRole.Owner; }
        }
        #endregion

        #region Protected properties
        protected override SelsaRen.Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
        {
            get { return this.Parent; }
        }
        #endregion

        #region Private properties
        internal Microsoft.SqlServer.Management.Smo.DatabaseRole SmoRole
        {
            get
            {
                if (this.smoRole == null)
                {
                    // Role names are unique per database, so the lookup is by name alone. It is
                    // cached after the first non-null result.
                    this.smoRole = this.Parent.SmoDatabase.Roles[scripterRole.Name];
                }

                return smoRole;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Tells if this database role is a fixed database role.
        /// </summary>
        public bool IsFixedRole
        {
            get
            {
                return SmoRole.IsFixedRole;
            }
        }

        /// <summary>
        /// Enumerates users in top-level role
        /// </summary>
        /// <returns>Array of users</returns>
        public User[] EnumMembers()
        {
            List<User> members = new List<User>();
            // Only direct members of this role are returned; nested roles are not expanded.
            // Members whose ID matches no wrapped user are silently dropped.
            foreach (SqlObject member in scripterRole.MembersList)
            {
                if (member is Sql2005User)
                {
                    foreach (User user in this.Database.Users)
                    {
                        if (member.Id == user.ID)
                        {
                            members.Add(user);
                            break;
                        }
                    }
                }
            }

            return members.ToArray();
        }

        /// <summary>
        /// Enumerates roles in top-level role
        /// </summary>
        /// <returns>Array of roles</returns>
        public DatabaseRole[] EnumRoles()
        {
            List<DatabaseRole> roles = new List<DatabaseRole>();
            // Same ID matching as EnumMembers, but for role members. break stops the search at the
            // first role with that ID, so each member is added at most once.
            foreach (SqlObject member in scripterRole.MembersList)
            {
                if (member is Sql2005Role)
                {
                    foreach (DatabaseRole role in this.Database.Roles)
                    {
                        if (member.Id == role.ID)
                        {
                            roles.Add(role);
                            break;
                        }
                    }
                }
            }
            return roles.ToArray();
        }
        #endregion

        #region Overriden properties
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.DatabaseRole; }
        }
        #endregion

        /// <summary>
        /// Returns CREATE script for pattern if any
        /// </summary>
        /// <returns>Script is returned as string</returns>
        public string Script()
        {
            // Unlike Index.Script, the script is produced from the SMO role, so calling it loads
            // SmoRole.
            return RuledObjectBase.GetSqlScript(SmoRole);
        }
    }
}
