/*
 * Picks which scripter extended properties belong to an object by matching their level types and
 * names. One constructor handles a whole object, one a trigger, and one a sub-object identified by
 * a level-2 type. Each match becomes an ExtendedProperty owned by the supplied parent, in the
 * scripter's order. All type and name comparisons are case-insensitive.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class ExtendedPropertyCollection : SqlObjectsBase<ExtendedProperty>
    {
        internal ExtendedPropertyCollection(SqlObject obj, RuledObjectBase parent)
        {
            // For the listed types, a property belongs to the object when it has no level-1 type.
            // For every other type it must have no level-2 type and a level-1 type equal to the
            // object's class name.
            switch (parent.SqlObjectType)
            {
                case SqlObjectTypeScope.Schema:
                case SqlObjectTypeScope.DatabaseDdlTrigger:
                case SqlObjectTypeScope.Assembly:
                case SqlObjectTypeScope.User:
                case SqlObjectTypeScope.DatabaseRole:
                case SqlObjectTypeScope.PartitionFunction:
                case SqlObjectTypeScope.PartitionScheme:
                case SqlObjectTypeScope.ApplicationRole:
                case SqlObjectTypeScope.Contract:
                case SqlObjectTypeScope.MessageType:
                case SqlObjectTypeScope.EventNotification:
                case SqlObjectTypeScope.RemoteServiceBinding:
                case SqlObjectTypeScope.Route:
                case SqlObjectTypeScope.Service:
                    foreach (SqlExProperty ep in obj.ExProperties)
                    {
                        if (ep.Level1Type == null)
                        {
                            Add(new ExtendedProperty(ep, parent));
                        }
                    }
                    break;
                default:
                    foreach (SqlExProperty ep in obj.ExProperties)
                    {
                        // Example: for an object whose class name is TABLE, a property with
                        // level-1 type "table" and no level-2 type is kept. One that also has a
                        // level-2 type is left for a sub-object collection.
                        if (ep.Level2Type == null && string.Compare((ep.Level1Type) as string, obj.ObjectClassName, true) == 0)
                        {
                            Add(new ExtendedProperty(ep, parent));
                        }
                    }
                    break;
            }
        }

        internal ExtendedPropertyCollection(Trigger trigger)
        {
            foreach (SqlExProperty ep in trigger.ScripterTrigger.ExProperties)
            {
                // A trigger's properties sit at level 2 under its parent. The level-2 type must
                // match the trigger's class, and the level-1 type must match the parent's class.
                if (string.Compare((ep.Level2Type) as string, trigger.ScripterTrigger.ObjectClassName, true) == 0 &&
                    string.Compare((ep.Level1Type) as string, trigger.ScripterTrigger.Parent.ObjectClassName, true) ==
                    0)
                {
                    Add(new ExtendedProperty(ep, trigger));
                }
            }
        }

        internal ExtendedPropertyCollection(SqlSubObject sqlSubObject, RuledObjectBase parent, string level2Type)
        {
            // Properties are read from the sub-object's parent, and only when that parent is a
            // SqlObject; otherwise the collection stays empty. A match needs the level-2 type to
            // equal level2Type and the level-2 name to equal the sub-object's name.
            if (sqlSubObject.Parent is SqlObject)
            {
                foreach (SqlExProperty ep in ((SqlObject)sqlSubObject.Parent).ExProperties)
                {
                    if (string.Compare((ep.Level2Type) as string, level2Type, true) == 0 &&
                        string.Compare((ep.Level2Name) as string, sqlSubObject.Name, true) == 0)
                    {
                        Add(new ExtendedProperty(ep, parent));
                    }
                }
            }
        }
    }
}
