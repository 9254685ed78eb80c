using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Any part of an analyzed T-SQL script: a statement or a clause of one, over its element of the parse tree.
    /// </summary>
    public abstract class ScriptPart
    {
        internal Server server;
        protected internal ScriptPart parent;
        private readonly SQLScript script;
        private readonly Batch batch;

        /// <summary>
        /// The element of the parse tree this part stands for
        /// </summary>
        public XmlElement Stick { get; protected set; }

        protected ScriptPart(SQLScript script, Batch batch, Server server, XmlElement stick, ScriptPart parent)
        {
            this.script = script;
            this.batch = batch;
            this.server = server;
            this.parent = parent;
            Stick = stick;
        }

        /// <summary>
        /// The script this part belongs to
        /// </summary>
        public virtual SQLScript SqlScript => script;

        /// <summary>
        /// The batch this part belongs to
        /// </summary>
        public Batch Batch => batch;

        /// <summary>
        /// Offset of the part from the start of the script
        /// </summary>
        public int Position => int.Parse(Stick.GetAttribute("pos"));

        /// <summary>
        /// Line of the part in the script, one-based
        /// </summary>
        public int Line => int.Parse(Stick.GetAttribute("line"));

        /// <summary>
        /// Column of the part in its line, one-based
        /// </summary>
        public int CharNumber => int.Parse(Stick.GetAttribute("col"));

        /// <summary>
        /// Source text of the part
        /// </summary>
        public string Definition => Stick.Text();

        public override string ToString()
        {
            return Definition;
        }
    }
}
