using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a collection of AsymmetricKey objects.
    /// </summary>
    public sealed class AsymmetricKeyCollection : SqlObjectsBase<AsymmetricKey>
    {
        /// <summary>
        /// Intializes a new instance of the AsymmetricKeyCollection class.
        /// </summary>
        /// <param name="db">The parent Database object.</param>
        internal AsymmetricKeyCollection(Database db)
        {
            this.parent = db;
            // Every asymmetric key the scripter reports is wrapped, in the scripter's order, with
            // no filtering.
            foreach (Sql2005AsymmetricKey s in db.Scripter.AsymmetricKeys)
                this.Add(new AsymmetricKey(s, db));
        }

        /// <summary>
        /// Gets the parent Database object.
        /// </summary>
        public Database Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Gets or sets the active AsymmetricKey in this collection.
        /// </summary>
        public AsymmetricKey ActiveKey 
        { 
            get { return this.activeKey; }
            // Nothing checks that the assigned key belongs to this collection. Null is accepted
            // and clears the selection.
            set {this.activeKey = value; }
        }
        
        private readonly Database parent;
        private AsymmetricKey activeKey;
    }
}
