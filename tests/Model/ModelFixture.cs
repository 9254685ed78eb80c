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

    /// <summary>The windows' tests use the same Controller and home.</summary>
    [CollectionDefinition("WinForms")]
    public class WinFormsCollection : ICollectionFixture<ModelFixture>
    {
    }

    public class ModelFixture : IDisposable
    {
        /// <summary>
        /// One home for the whole test run: the options and logs remember their folder the first time they are used, so
        /// it stays until the process ends.
        /// </summary>
        private static readonly string Home = CreateHome();

        public readonly string Folder = Home;

        private static string CreateHome()
        {
            string folder = Path.Combine(Path.GetTempPath(), "enforce-model-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("HOME", folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(folder, "docs"));
            // File dialogs given no folder open on the desktop folder, which must exist.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Directory.CreateDirectory(Path.Combine(folder, "Desktop")).FullName);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(folder, true);
            return folder;
        }

        public void Dispose()
        {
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
