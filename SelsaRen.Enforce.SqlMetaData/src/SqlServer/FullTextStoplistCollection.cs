/*
 * Collects a database's full-text stoplists, one FullTextStoplist per entry in the scripter's
 * stoplist list, in that order. ActiveFullTextStoplist is a settable slot that starts null and is
 * changed only by callers.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class FullTextStoplistCollection : SqlObjectsBase<FullTextStoplist>
    {
        private readonly Database parent;
        private FullTextStoplist current;

        internal FullTextStoplistCollection(Database aDatabase)
        {
            parent = aDatabase;
            foreach (Sql2008FullTextStopList ftsl in aDatabase.Scripter.FulltextStopLists)
            {
                Add(new FullTextStoplist(ftsl, aDatabase));
            }
        }

        #region Public members

        public Database Parent
        {
            get { return parent; }
        }

        public FullTextStoplist ActiveFullTextStoplist
        {
            get { return current; }
            set { current = value; }
        }

        #endregion
    }
}
