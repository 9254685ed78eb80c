using System.Collections.Specialized;
using System.Text;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlMetaData
{
    public abstract partial class RuledObjectBase
    {
        /// <summary>
        /// The DDL script of an SMO object, one statement a line.
        /// </summary>
        public static string GetSqlScript(SqlSmoObject smoObject)
        {
            StringBuilder sb = new StringBuilder();
            StringCollection lines = ((Microsoft.SqlServer.Management.Smo.IScriptable)smoObject).Script();
            foreach (string line in lines)
                sb.AppendLine(line);
            return sb.ToString();
        }

        /// <summary>
        /// The DDL script of an object read by the metadata library.
        /// </summary>
        public static string GetDdlScript(SelsaRen.Common.Scripting.SqlObject scripterObject)
        {
            string script;
            scripterObject.ScriptCreate(out script);
            return script;
        }
    }
}
