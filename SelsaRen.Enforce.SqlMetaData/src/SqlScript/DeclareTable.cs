using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL DECLARE of a table variable
    /// </summary>
    public sealed class DeclareTable : CreateColumned
    {
        public DeclareTable(StatementBuilder builder) :
            base(builder)
        {
        }

        internal override string el_specific_part_name { get { return "table"; } }

        /// <summary>
        /// Name of declared table variable
        /// </summary>
        public string Name { get { return objectName; } }

        protected override string objectName { get { return Stick.Text("./declare_body_list/declare_body").Word(1); } }

        /// <summary>
        /// Table variables have no owner, so this is always empty.
        /// </summary>
        public override string Owner { get { return ""; } }
    }
}
