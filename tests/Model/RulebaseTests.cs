/*
 * Checks the Controller's rulebase model: a project saved and loaded back, rules, categories and
 * severities created, renamed, validated and deleted, conditions compiled, chosen rules exported
 * to XML that DsRulebase reads, and options saved to their file. Each test builds its rulebase
 * with ModelFixture.NewRulebase, which calls StartNewProject on the one Controller.Instance, so
 * the tests share that object and rely on the Controller collection to run them one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using Xunit;

namespace SelsaRen.Enforce.Tests.Model
{
    /// <summary>
    /// RunTests is in the same collection, so no rulebase test runs while the Controller is
    /// connected and running rules.
    /// </summary>
    [Collection("Controller")]
    public class RulebaseTests
    {
        private readonly ModelFixture fixture;

        public RulebaseTests(ModelFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SavedRulebase_LoadsBackWithRulesLookupsAndProperties()
        {
            Controller dc = ModelFixture.NewRulebase(("Table has a key", SqlObjectTypeScope.Table, "int x = 1;"),
                ("Column is named", SqlObjectTypeScope.Column, ""));
            EnforceRulePrincipal multi = dc.Rules.NewItem;
            // A MultiObject rule on the Low severity with the VB.NET language; only the first and
            // last of the nine flags after the language are false, and those are the two read back
            // as false below, while the final list fixes which object types the rule covers, in
            // order.
            dc.Update(multi, "Many", dc.ObjectTypes[SqlObjectTypeScope.MultiObject], dc.Categories["Naming"], dc.Severities["Low"], 3u, false, "d", "a", "",
                ConditionLanguage.VbNet, false, true, true, true, true, true, true, true, false,
                new List<SqlObjectTypeScope> { SqlObjectTypeScope.Table, SqlObjectTypeScope.View });
            // NewRulebase does not set these rulebase and version settings, so giving them values
            // other than their defaults proves they are written and read back rather than just
            // left as they were.
            dc.Rulebase.AuthorName = "Ann";
            dc.Rulebase.FailThreshold = 25;
            dc.Project.Version.AutoIncrement = false;
            string file = Path.Combine(fixture.Folder, "saved.axrb");

            dc.Project.Save(file);
            // Loading the file just saved replaces the model held by Controller.Instance;
            // LoadProject returns true when it succeeds.
            Assert.True(dc.LoadProject(file));

            Assert.Equal(file, dc.Project.FileName);
            Assert.False(dc.Project.IsDirty);
            // Sorted by name so the assertion does not depend on the order in which rules come
            // back from the file.
            Assert.Equal(new[] { "Column is named", "Many", "Table has a key" }, dc.Rules.Select(r => r.Name).OrderBy(n => n));
            EnforceRulePrincipal rule = dc.Rules["Table has a key"];
            Assert.Equal(SqlObjectTypeScope.Table, rule.ObjectTypeValue);
            Assert.Equal("Naming", rule.Category.Name);
            Assert.Equal("High", rule.SeverityValue.Name);
            Assert.Equal(10u, rule.SeverityValue.Impact);
            Assert.Equal("int x = 1;", rule.Condition);
            Assert.Equal("Rename it", rule.Advice);
            Assert.True(rule.IsActive);
            EnforceRulePrincipal loadedMulti = dc.Rules["Many"];
            Assert.Equal(new[] { SqlObjectTypeScope.Table, SqlObjectTypeScope.View }, loadedMulti.MultiObjects.ToArray());
            Assert.Equal(ConditionLanguage.VbNet, loadedMulti.Language);
            Assert.False(loadedMulti.MSSQL7);
            Assert.False(loadedMulti.MSSQLvNext);
            Assert.Equal(2, dc.Severities.Count);
            // The rule's severity must be the very object held in Severities, so a loaded rule
            // shares the lookup instance instead of holding its own copy.
            Assert.Same(rule.SeverityValue, dc.Severities["High"]);
            Assert.Equal("Ann", dc.Rulebase.AuthorName);
            Assert.Equal(25u, dc.Rulebase.FailThreshold);
            Assert.False(dc.Project.Version.AutoIncrement);
        }

        [Fact]
        public void Update_And_Delete_ChangeRulesCategoriesAndSeverities_WithValidation()
        {
            Controller dc = ModelFixture.NewRulebase(("Rule A", SqlObjectTypeScope.Table, ""));
            Category category = dc.Categories["Naming"];
            SeverityModel low = dc.Severities["Low"];
            EnforceRulePrincipal rule = dc.Rules["Rule A"];

            // Each of these throws EnforceException: an empty category name, a second category
            // called Naming, an empty severity name, a second severity called High, a new rule
            // reusing the name Rule A, and renaming a rule to 65 characters.
            Assert.Throws<EnforceException>(() => dc.Update((Category)null, "", "x"));
            Assert.Throws<EnforceException>(() => dc.Update((Category)null, "Naming", "x"));
            Assert.Throws<EnforceException>(() => dc.Update((SeverityModel)null, "", 0, "x", 1u));
            Assert.Throws<EnforceException>(() => dc.Update((SeverityModel)null, "High", 0, "x", 1u));
            Assert.Throws<EnforceException>(() => dc.Update(dc.Rules.NewItem, "Rule A", dc.ObjectTypes[SqlObjectTypeScope.Table], category, low, 1u, true, "", "", "",
                ConditionLanguage.CSharp, true, true, true, true, true, true, true, true, true, null));
            Assert.Throws<EnforceException>(() => dc.Update(rule, new string('n', 65), rule.ObjectType, category, low, 1u, true, "", "", "",
                ConditionLanguage.CSharp, true, true, true, true, true, true, true, true, true, null));

            // Renames all three; the lookups are keyed by name, so the old keys disappear and the
            // new ones find the same objects.
            dc.Update(category, "Style", "Layout");
            dc.Update(low, "Minor", 1, "Small", 2u);
            dc.Update(rule, "Rule B", rule.ObjectType, category, low, 7u, false, "", "", "", ConditionLanguage.CSharp, true, true, true, true, true, true, true, true, true, null);

            Assert.Equal("Layout", dc.Categories["Style"].Description);
            Assert.False(dc.Categories.Contains("Naming"));
            Assert.Equal(2u, dc.Severities["Minor"].Impact);
            Assert.Same(rule, dc.Rules["Rule B"]);
            Assert.Equal("Minor", dc.Rulebase.Rule.FindByrule_id(rule.ID).SeverityRow.severity_name);
            // The seventh argument of the rule update, false here, is the active flag, so the
            // renamed rule moves to InactiveRules.
            Assert.Contains(rule, dc.InactiveRules);

            // Cleared first so the assertion below proves that Delete itself marks the project
            // dirty.
            dc.Project.IsDirty = false;
            dc.Delete(rule);
            Assert.True(dc.Project.IsDirty);
            Assert.Empty(dc.Rules);
            Assert.Null(dc.Rulebase.Rule.FindByrule_id(rule.ID));
            // The severity and category are deleted after the only rule that used them; both leave
            // the lookups, and the category's dataset row is gone.
            dc.Delete(dc.Severities["Minor"]);
            dc.Delete(category);
            Assert.False(dc.Severities.Contains("Minor"));
            Assert.Equal(0, dc.Categories.Count);
            Assert.Null(dc.Rulebase.Category.FindBycategory_id(category.ID));
        }

        [Fact]
        public void CanCompile_AcceptsGoodCondition_AndReturnsErrorsOfBadOne()
        {
            Controller dc = ModelFixture.NewRulebase(("Rule A", SqlObjectTypeScope.Table, ""));
            EnforceRulePrincipal rule = dc.Rules["Rule A"];
            System.CodeDom.Compiler.CompilerErrorCollection errors;

            Assert.True(dc.CanCompile(rule, "int n = 1; n++;", ConditionLanguage.CSharp, SqlObjectTypeScope.Table, out errors));
            Assert.False(dc.CanCompile(rule, "int n = ;", ConditionLanguage.CSharp, SqlObjectTypeScope.Table, out errors));
            Assert.NotEmpty(errors);
            // Assigning Condition checks it the same way and throws EnforceException whose message
            // names the undefined identifier.
            var error = Assert.Throws<EnforceException>(() => rule.Condition = "undefinedName++;");
            Assert.Contains("undefinedName", error.Message);
        }

        [Fact]
        public void ExportRules_WritesChosenRulesAndTheirLookups_ThatTheImporterReads()
        {
            Controller dc = ModelFixture.NewRulebase(("Rule A", SqlObjectTypeScope.Table, ""), ("Rule B", SqlObjectTypeScope.View, "int i = 0;"));
            string file = Path.Combine(fixture.Folder, "export.xml");
            // Rule A moves to Low and is saved, so Low ends up used only by a rule that is not
            // exported.
            dc.Rules["Rule A"].SeverityValue = dc.Severities["Low"];
            dc.Rules["Rule A"].Save();

            int count = dc.ExportRules(new List<EnforceRulePrincipal> { dc.Rules["Rule B"] }, file);

            DsRulebase imported = new DsRulebase();
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal(imported.Namespace, doc.DocumentElement.NamespaceURI);
            imported.ReadXml(file, System.Data.XmlReadMode.Auto);
            Assert.Equal(1, count);
            DsRulebase.RuleRow row = Assert.Single(imported.Rule.Cast<DsRulebase.RuleRow>());
            Assert.Equal("Rule B", row.rule_name);
            Assert.Equal("int i = 0;", row.rule_script);
            Assert.Equal(dc.Rules["Rule B"].GUID, row.rule_guid);
            Assert.Equal("Naming", row.CategoryRow.category_name);
            Assert.Equal("High", row.SeverityRow.severity_name);
            // Only Rule B's High severity is written; Low, used only by Rule A, is left out, so an
            // export carries just the lookups of the chosen rules.
            Assert.Equal(1, imported.Severity.Count);
            Assert.Same(dc.ObjectTypes[SqlObjectTypeScope.View], dc.ObjectTypes.GetByID(row.rule_objtype));
        }

        [Fact]
        public void SaveOptions_WritesOptionsFile_ThatLoadsBack()
        {
            Controller dc = Controller.Instance;
            dc.Options.AuthorName.ConfigValue = "Bea";
            dc.Options.FailThreshold.ConfigValue = 42;

            // SaveOptions writes the Controller's options to OptionsBase.Filename inside the
            // temporary home, and GetLastOptions reads that file back as a new Options.
            dc.SaveOptions();

            Assert.True(File.Exists(OptionsBase.Filename));
            Options loaded = OptionsBase.GetLastOptions();
            Assert.Equal("Bea", loaded.AuthorName.ConfigValue);
            Assert.Equal(42, loaded.FailThreshold.ConfigValue);
        }
    }
}
