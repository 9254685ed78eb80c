using System;
using System.Collections.Generic;
using System.IO;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using Xunit;

namespace SelsaRen.Enforce.Tests.Model
{
    /// <summary>
    /// The model is one Controller per process: its tests run one at a time, with the user's
    /// folders (options, trace logs) in a temporary home.
    /// </summary>
    [CollectionDefinition("Controller")]
    public class ControllerCollection : ICollectionFixture<ModelFixture>
    {
    }

    public class ModelFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "enforce-model-" + Guid.NewGuid().ToString("N"));

        public ModelFixture()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "data"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(Folder, "docs"));
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// A new rulebase with one category, two severities and the given rules (name, object
        /// type, condition) on the first of them.
        /// </summary>
        public static Controller NewRulebase(params (string Name, SqlObjectTypeScope Type, string Condition)[] rules)
        {
            Controller dc = Controller.Instance;
            dc.StartNewProject();
            Category category = dc.Update((Category)null, "Naming", "Names of objects");
            SeverityModel high = dc.Update((SeverityModel)null, "High", 2, "Must be fixed", 10u);
            dc.Update((SeverityModel)null, "Low", 0, "May be fixed", 1u);
            foreach (var rule in rules)
                dc.Update(dc.Rules.NewItem, rule.Name, dc.ObjectTypes[rule.Type], category, high, 10u, true, "Checks " + rule.Name, "Rename it", rule.Condition,
                    ConditionLanguage.CSharp, true, true, true, true, true, true, true, true, true, null);
            return dc;
        }
    }
}
