using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Base class for cursor statements: DECLARE CURSOR, OPEN, FETCH, CLOSE, DEALLOCATE
    /// </summary>
    public abstract class CursorBase : DMLStatement
    {
        protected CursorBase(StatementBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// Obtains the cursor name
        /// </summary>
        public virtual string Name => Stick.Text(".//object_name_base");
    }

    /// <summary>
    /// Base class for UPDATE and DELETE, whose target may be given by an alias of the FROM clause
    /// </summary>
    public abstract class AliasedChangeDataStatement : ChangeDataStatement
    {
        protected AliasedChangeDataStatement(StatementBuilder builder) : base(builder)
        {
        }
    }

    /// <summary>
    /// Base class for READTEXT, WRITETEXT and UPDATETEXT
    /// </summary>
    public abstract class ImageOperationStatement : Statement
    {
        protected ImageOperationStatement(StatementBuilder builder) : base(builder)
        {
        }
    }
}
