/*
 * Event argument types that carry the state of a rulebase run to listeners: the result item and
 * its rule, an object count per rule, a server, the engine state, the object about to be checked,
 * and a rule with a change flag. Each constructor stores its arguments in properties with private
 * setters, so handlers can read them but not replace them.
 */
using System;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// A result item of the run, with its rule.
    /// </summary>
    public class ResultsetItemEventArgs : EventArgs
    {
        public ResultsetItemEventArgs(ResultsetItem item)
        {
            Item = item;
        }

        public ResultsetItem Item { get; private set; }

        public EnforceRulePrincipal Rule
        {
            // Returns null instead of throwing when the event was raised without an item.
            get { return Item == null ? null : Item.Rule; }
        }
    }

    /// <summary>
    /// Count of objects a rule will check, from the counting pass.
    /// </summary>
    public class ResultsetItemScanEventArgs : EventArgs
    {
        public ResultsetItemScanEventArgs(int count, EnforceRulePrincipal rule)
        {
            // The count is stored as given, with no check for zero or negative values.
            Count = count;
            Rule = rule;
        }

        public int Count { get; private set; }

        public EnforceRulePrincipal Rule { get; private set; }
    }

    public class ServerEventArgs : EventArgs
    {
        public ServerEventArgs(SqlServer.Server server)
        {
            Server = server;
        }

        public SqlServer.Server Server { get; private set; }
    }

    public class ControllerStateEventArgs : EventArgs
    {
        public ControllerStateEventArgs(Controller.EngineState state)
        {
            State = state;
        }

        public Controller.EngineState State { get; private set; }
    }

    /// <summary>
    /// The object a rule is about to check.
    /// </summary>
    public class SqlDbObjectEventArgs : EventArgs
    {
        public SqlDbObjectEventArgs(IRuledObjectBase sqlObject)
        {
            SqlObject = sqlObject;
        }

        public IRuledObjectBase SqlObject { get; private set; }
    }

    public class EnforceRuleEventArgs : EventArgs
    {
        public EnforceRuleEventArgs(EnforceRulePrincipal rule, bool changed)
        {
            Rule = rule;
            Changed = changed;
        }

        public EnforceRulePrincipal Rule { get; private set; }

        public bool Changed { get; private set; }
    }
}
