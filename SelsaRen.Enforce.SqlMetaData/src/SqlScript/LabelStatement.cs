using SelsaRen.Enforce.SqlMetaData;
using System;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents <label> construct defined as T-SQL label with colon
    /// </summary>
    public sealed class LabelStatement : Statement
    {
        public LabelStatement(StatementBuilder builder) :
            base(builder)
        {
               
        }

        /// <summary>
        /// Gets the label name
        /// </summary>
        public string Name {  get { return Stick.Text().Replace(":", ""); } }
    }

    /// <summary>
    /// Represents <goto_statement> construct defined as T-SQL GOTO statement
    /// </summary>
    public sealed class GoToStatement : Statement
    {
        public GoToStatement(StatementBuilder builder) :
            base(builder)
        {
            
        }

        /// <summary>
        /// Gets reference to LabelStatement instance the GOTO statement jumps to, if any.
        /// </summary>
        public LabelStatement ToLabel { get { 
            return LazyLoadedLabel(); } }

        LabelStatement LazyLoadedLabel()
        {
            string name = Stick.Text(".//object_name_base");
            if (!string.IsNullOrWhiteSpace(name))
                foreach (LabelStatement lbl in Batch.Labels)
                    if ( string.Compare(name, lbl.Name, true) == 0  )
                        return lbl;
            return null;
        }
    }
}
