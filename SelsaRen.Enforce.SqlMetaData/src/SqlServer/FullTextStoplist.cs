/*
 * Wraps a full-text stoplist from the scripter, which supplies its ID, owner and CREATE script.
 * Stop words are read through the SMO stoplist of the same name, looked up in the database's SMO
 * collection on first use and cached.
 */
using System.Data;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class FullTextStoplist : DatabaseSubObject, IScriptable
    {
        private readonly Sql2008FullTextStopList scripterFTSL;
        private Microsoft.SqlServer.Management.Smo.FullTextStopList smoFullTextStopList;

        internal FullTextStoplist(Sql2008FullTextStopList obj, Database db)
            : base(db, obj)
        {
            scripterFTSL = obj;
        }

        #region Public members

        public int ID
        {
            get { return scripterFTSL.Id; }
        }

        public string Owner
        {
            get { return scripterFTSL.Owner; }
        }

        public string Script()
        {
            string result;
            scripterFTSL.ScriptCreate(out result);
            return result;
        }
        #endregion

        #region Internal members

        internal Sql2008FullTextStopList ScripterFullTextStoplist
        {
            get { return scripterFTSL; }
        }

        /// <summary>
        /// The SMO object is found by the scripter's name, so the two representations are linked
        /// only by name.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.FullTextStopList SmoFullTextStopList
        {
            get
            {
                if (smoFullTextStopList == null)
                {
                    smoFullTextStopList = Database.SmoDatabase.FullTextStopLists[scripterFTSL.Name];
                }
                return smoFullTextStopList;
            }
        }
        #endregion

        protected override RuledObjectBase ParentSqlObject
        {
            get { return Parent; }
        }

        #region Public members

        /// <summary>
        /// Each row of the SMO result becomes a StopWord built from its stopword and language
        /// columns via ToString, in row order. An empty table gives an empty array. The DataTable
        /// is disposed once the array is filled.
        /// </summary>
        public StopWord[] EnumStopWords()
        {
            DataTable dt = SmoFullTextStopList.EnumStopWords();
            int i = 0;
            StopWord[] stopWords = new StopWord[dt.Rows.Count];
            foreach (DataRow dr in dt.Rows)
            {
                stopWords[i++] = new StopWord(dr["stopword"].ToString(), dr["language"].ToString());
            }
            dt.Dispose();
            return stopWords;
        }


        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.FullTextStoplist; }
        }

        #endregion

    }
}
