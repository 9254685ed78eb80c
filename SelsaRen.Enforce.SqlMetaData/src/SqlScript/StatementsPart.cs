using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using System.Data.SqlClient;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// T-SQL script part nested in a statement
    /// </summary>
    public abstract class StatementsPart : ScriptPart
    {
        /// <summary>
        /// Statement contains the given part 
        /// </summary>
        public readonly Statement Statement;
        /// <summary>
        /// The closest upper clause
        /// </summary>
        public readonly StatementsPart Clause;

        /// <summary>
        /// The enclosing statement comes from the parent: a nested part inherits its parent's
        /// Statement, and a part made directly under a Statement uses that statement.
        /// </summary>
        protected StatementsPart(XmlElement stick, ScriptPart parent) :
            base(parent.SqlScript, parent.Batch, parent.server, stick, parent)
        {
            Statement = (parent is StatementsPart) ? (parent as StatementsPart).Statement : (parent as Statement); 
            // Clause is null when the parent is the statement itself rather than another part.
            Clause = parent as StatementsPart;
        }

        public override string ToString()
        {
            // Returns the parsed source text of this part, which rule checks match words against.
            return this.Stick.Text();
        }
    }
}
