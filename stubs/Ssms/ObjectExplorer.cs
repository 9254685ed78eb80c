// Stands in for the IDE extensibility framework's view of the IDE's Object Explorer and query
// window: the node the user selected and the active query window.
using SelsaRen.Common.Extensibility.Enums;

namespace SelsaRen.Common.Extensibility
{
    /// <summary>A node of Object Explorer.</summary>
    public class ObjectExplorerNode
    {
        public ObjectExplorerNode(string name, ServerObjectType objType, EFCurrentSession session)
        {
            Name = name;
            ObjType = objType;
            Session = session;
        }

        public string Name { get; private set; }

        public ServerObjectType ObjType { get; private set; }

        public EFCurrentSession Session { get; private set; }
    }

    /// <summary>The IDE's Object Explorer.</summary>
    public class ObjectExplorer
    {
        /// <summary>The selected node; null when nothing is selected.</summary>
        public ObjectExplorerNode SelectedSQLNode { get; set; }

        public ServerObjectType SelectedNodeType
        {
            get { return SelectedSQLNode == null ? ServerObjectType.Unknown : SelectedSQLNode.ObjType; }
        }
    }

    /// <summary>A query window of the IDE: its text and the IDE's session (a connection string).</summary>
    public class QueryWindow
    {
        public QueryWindow(object session, string text)
        {
            Session = session;
            Text = text;
        }

        public object Session { get; private set; }

        public string Text { get; set; }
    }
}
