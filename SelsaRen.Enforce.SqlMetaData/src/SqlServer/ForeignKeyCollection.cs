/*
 * Holds one ForeignKey per scripter foreign key of a table, in the scripter's order.
 * ActiveForeignKey is a settable slot that the collection never assigns, so it stays null until a
 * caller sets it.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	public sealed class ForeignKeyCollection : SqlObjectsBase<ForeignKey>
	{
    private readonly Table parent;
    private ForeignKey current;

    internal ForeignKeyCollection(Table aTable)
    {
        parent = aTable;
        foreach (SqlForeignKey fk in aTable.ScripterTable.ForeignKeys)
        {
            Add(new ForeignKey(fk, aTable));
        }
    }

		#region Public members
		public Table Parent
		{
			get
			{
				return parent;
			}
		}

		public ForeignKey ActiveForeignKey
		{
			get
			{
				return current;
			}
			set
			{
				current = value;
			}
		}
		#endregion

	}
}
