using System.Collections.Generic;
using System.IO;
using SelsaRen.Common.GrammarParser;
using SelsaRen.Enforce.SqlScript;

namespace SelsaRen.Enforce.SqlServer
{
    public partial class Server
    {
        private readonly List<SQLScript> sqlScripts = new List<SQLScript>();

        /// <summary>
        /// The opened script, analyzed into statements
        /// </summary>
        public IEnumerable<SQLScript> SqlScripts => sqlScripts;

        /// <summary>
        /// Opens a T-SQL script file in place of the script opened before
        /// </summary>
        public void OpenSqlScript(string path)
        {
            OpenQueryText(File.ReadAllText(path));
        }

        /// <summary>
        /// Analyzes T-SQL text in place of the script opened before
        /// </summary>
        public void OpenQueryText(string text)
        {
            sqlScripts.Clear();
            sqlScripts.Add(new SQLScript(this, Parser.Parse(text).DocumentElement));
        }
    }
}
