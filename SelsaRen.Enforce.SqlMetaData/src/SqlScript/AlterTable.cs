namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL ALTER TABLE statement
    /// </summary>
    public sealed class AlterTable : DDLStatement
    {
        public AlterTable(StatementBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// Gives "table" so element names such as table_... resolve for ALTER TABLE.
        /// </summary>
        internal override string el_specific_part_name { get { return "table"; } }
    }
}
