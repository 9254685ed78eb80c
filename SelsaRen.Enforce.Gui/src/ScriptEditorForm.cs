/*
 * Hosts the editor for a rule's condition script, compiles it through the controller's script
 * host, and can run the rule from the editor. The constructor records the script, language, object
 * type and rule, and adds an Insert submenu to the right-click menu. OnLoad then sets references,
 * header, footer and text. Save calls Compile, which sets hasErrors. Save reads hasErrors to
 * decide Saved and whether lastSavedScript changes. OnClosing and Run call Save and stop when
 * Saved is false, so a script with compile errors is never accepted or run.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Common.UI.Forms.Editors;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.ScriptingHost;
using SelsaRen.Enforce.SqlMetaData;
using DevExpress.XtraBars;

namespace SelsaRen.Enforce.Gui
{
    internal class ScriptEditorForm : DotNetScriptEditorForm
    {
        /// <summary>
        /// Last script text that compiled without errors, starting as the text passed in;
        /// SavedScriptText returns it.
        /// </summary>
        string lastSavedScript = string.Empty;
        readonly BarSubItem cmdInsertObject;
        readonly BarButtonItem cmdEnforce;
        readonly BarButtonItem cmdRule;
        readonly BarButtonItem cmdObj;
        readonly BarButtonItem cmdRaiseViolation;
        readonly BarButtonItem cmdIgnore;
        readonly BarButtonItem cmdTraceLog;
        /// <summary>
        /// Supplies the class name in Compile and the form caption; Run overwrites its ObjectType
        /// and Condition before running it.
        /// </summary>
        readonly EnforceRulePrincipal Rule;
        readonly SqlObjectType ObjectType;
        /// <summary>
        /// Set by Save: true only when its compile reported no errors.
        /// </summary>
        bool Saved;

        /// <summary>
        /// Set by Compile; warnings alone leave it false.
        /// </summary>
        bool hasErrors;

        IContainer components;

        public ScriptEditorForm(string aScript, SqlObjectType anObjType, ConditionLanguage aLanguage, EnforceRulePrincipal aRule) : base()
        {
            InitializeComponent();

            // A multi-object scope is replaced by the type of the rule's first MultiObjects entry,
            // so the header and compile base type refer to one concrete object type; this needs
            // MultiObjects to have at least one entry.
            ObjectType = anObjType == dc.ObjectTypes[SqlObjectTypeScope.MultiObject] ? dc.ObjectTypes[aRule.MultiObjects[0]] : anObjType;
            Rule = aRule;

            lastSavedScript = aScript;
            // The language enums are compared by their underlying value after the cast.
            UseCSharp = ((ScriptLanguage)aLanguage == ScriptLanguage.CSharp);

            var popupMenu = popupMenu1;

            cmdInsertObject = new BarSubItem
            {
                Caption = "Insert",
                Tag = "Insert"
            };

            //cmdEnforce
            cmdEnforce = new BarButtonItem
            {
                Caption = "\"Enforce Object\" Reference",
                Tag = "Enforce"
            };
            // Like the next four commands, this one inserts its Tag string unchanged with an empty
            // suffix, through TagStringCommand_Click.
            cmdEnforce.ItemClick += TagStringCommand_Click;

            //cmdRule
            cmdRule = new BarButtonItem
            {
                Caption = "\"Active Rule\" Reference",
                Tag = "ActiveRule"
            };
            cmdRule.ItemClick += TagStringCommand_Click;

            //cmdObj
            cmdObj = new BarButtonItem
            {
                Caption = "\"Active Object\" Reference",
                Tag = "ActiveObject",
            };
            cmdObj.ItemClick += TagStringCommand_Click;

            //cmdRaiseViolation
            cmdRaiseViolation = new BarButtonItem
            {
                Caption = "\"RaiseViolation\" Call",
                Tag = "RaiseViolation()",
            };
            cmdRaiseViolation.ItemClick += TagStringCommand_Click;

            //cmdIgnore
            cmdIgnore = new BarButtonItem
            {
                Caption = "\"Ignore\" Call",
                Tag = "Ignore()",
            };
            cmdIgnore.ItemClick += TagStringCommand_Click;

            //cmdTraceLog
            cmdTraceLog = new BarButtonItem
            {
                Caption = "\"LogTrace\" Call",
                Tag = "LogTrace(\"\")",
            };
            // LogTrace has its own handler, which passes the call split into a prefix and suffix
            // rather than the Tag string.
            cmdTraceLog.ItemClick += cmdTraceLog_Click;

            //add to insert menu
            cmdInsertObject.AddItems(new BarItem[] { cmdEnforce, cmdRule, cmdObj, cmdRaiseViolation, cmdIgnore, cmdTraceLog });

            //add submenu to right click menu
            popupMenu.Manager.Items.Add(cmdInsertObject);
            // Index 1 places the Insert submenu second in the context menu.
            popupMenu.LinksPersistInfo.Insert(1, new LinkPersistInfo(cmdInsertObject, true));
        }

        /// <summary>
        /// Maps UseCSharp back to ConditionLanguage, which selects the script host, header and
        /// footer.
        /// </summary>
        private ConditionLanguage ActiveLanguage
        {
            get
            {
                return UseCSharp ? ConditionLanguage.CSharp : ConditionLanguage.VbNet;
            }
        }

        private void cmdTraceLog_Click(object sender, ItemClickEventArgs e)
        {
            InsertSurroundingText("LogTrace(\"", "\")");
        }

        void TagStringCommand_Click(object sender, ItemClickEventArgs e)
        {
            InsertSurroundingText((string)e.Item.Tag, string.Empty);
        }

        public string SavedScriptText => lastSavedScript;

        static Controller dc => Controller.Instance;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Overrides the 500x300 minimum set in InitializeComponent.
            MinimumSize = new System.Drawing.Size(815, 550);

            //icon
            Icon = GuiHelper.AppIcon;

            // References the assembly that contains EnforceRule, so the script can compile against
            // the rule types.
            AddReferenceAssembly(typeof(SqlMetaData.EnforceRule).Assembly.Location);

            // needed system assemblies
            foreach (var assemblyName in dc.GetScriptHost(ActiveLanguage).ReferencedAssemblies)
            {
                AddExternalReferenceForSystemAssembly(assemblyName);
            }

            // The header depends on both object type and language, while the footer depends only
            // on language; the saved script goes between them.
            HeaderText = dc.GetScriptHeader(ObjectType, ActiveLanguage);
            FooterText = dc.GetScriptFooter(ActiveLanguage);
            ScriptText = lastSavedScript;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // With no unsaved changes the form closes with OK.
            DialogResult = DialogResult.OK;

            if (IsDocumentModified)
            {
                DialogResult res = MetroMessage.Question(this, GuiStrings.SaveChanges, MessageBoxButtons.YesNoCancel);

                // The answer becomes the dialog result. No closes without saving. Any other answer
                // besides Cancel, including Yes, reaches the default branch.
                DialogResult = res;

                switch (res)
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    default:
                        Save();
                        
                        // When the compile fails the form stays open so the errors can be fixed;
                        // base.OnClosing is skipped.
                        if (!Saved)
                        {
                            e.Cancel = true;

                            return;
                        }

                        DialogResult = DialogResult.OK;

                        break;
                }
            }

            base.OnClosing(e);
        }

        protected override void Save()
        {
            base.Save();
            Compile();

            // Reset first so that a failed compile after an earlier success still reports false.
            Saved = false;
            if (hasErrors)
            {
                return;
            }

            lastSavedScript = ScriptText;

            Saved = true;

            // The modified flag is cleared only on success, so after a failed save closing the
            // form asks again.
            SetModifiedFlag(false);
        }

        protected override bool UpdateCommand(BarItem cmd)
        {
            // Once the form is disposed, every command reports as handled without touching the
            // base.
            if (IsDisposed)
            {
                return true;
            }

            if (base.UpdateCommand(cmd))
            {
                return true;
            }

            return false;
        }

        protected override void Compile()
        {
            ClearErrors();
            ClearOutput();

            AddMessageToOutput("---------------- Compile started -----------------");
            AddMessageToOutput(string.Empty);

            string className;

            if (Rule.ID >= 0)
            {
                // ID 7 gives "Rule007" and ID 1234 gives "Rule1234"; any negative ID gives
                // "NewRule".
                className = string.Format("Rule{0:000}", Rule.ID);
            }
            else
            {
                className = "NewRule";
            }

            // The compiled class is checked against the rule base type chosen for the object type.
            Type assignableTypeFrom = EnforceApplicationObject.GetEnforceRuleTypeFor(ObjectType.ObjectTypeValue);

            CompilerResults res = dc.GetScriptHost(ActiveLanguage).CompileExecutor(className, assignableTypeFrom, ScriptText, Rule);

            int errorCount = 0;
            int warningCount = 0;

            foreach (CompilerError err in res.Errors)
            {
                ShowError(err, false);

                if (err.IsWarning)
                {
                    ++warningCount;
                }
                else
                {
                    ++errorCount;
                }

                // For example, the result could read "Rule007(12,5): error CS1002: ; expected".
                var message = string.Format("{0}({1},{2}): {3} {4}: {5}", className, err.Line, err.Column,
                   err.IsWarning ? "warning" : "error", err.ErrorNumber, err.ErrorText);

                AddMessageToOutput(message, err);
            }

            AddMessageToOutput(string.Empty);
            AddMessageToOutput(string.Format("Build complete -- {0} errors, {1} warnings", errorCount, warningCount));
            AddMessageToOutput("---------------------- Done ----------------------");

            // Only real errors block saving; warnings are counted but still allow the save.
            hasErrors = errorCount > 0;
            if (hasErrors)
            {
                MetroMessage.Warning(this, GuiStrings.CompilationFailedForThisRule, MessageBoxButtons.OK);
            }
        }

        protected override string GetFormCaption()
        {
            string res;

            if (Rule == null)
            {
                // A trailing " *" marks unsaved changes in both caption forms.
                res = string.Format("Source code{0}", IsDocumentModified ? " *" : string.Empty);
            }
            else
            {
                res = string.Format("Condition editor - {0}{1}", Rule.Name, IsDocumentModified ? " *" : string.Empty);
            }

            return res;
        }

        protected override void Run()
        {
            try
            {
                // Finds the rule dialog by form name; the result is null when it isn't open, and
                // later steps check for that.
                RuleForm ruleForm = (RuleForm)Application.OpenForms["RuleForm"];

                // Answering No abandons the run. Answering Yes first saves the rule form's own
                // edits, then continues.
                if (IsDocumentModified)
                {
                    //ask the user to apply the changes first
                    if (MetroMessage.Question(this, String.Concat(GuiStrings.RuleModified, " ", GuiStrings.SaveChanges), MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        //take changes before executing the rule
                        ruleForm?.ValidateAndSave();
                    }
                    else
                    {
                        return;
                    }
                }

                if (ruleForm != null)
                {
                    // Takes the object type currently chosen in the rule form, and for
                    // multi-object rules it also stores that form's multi-object selection.
                    Rule.ObjectType = ruleForm.GetRuleDetailsEdit.ObjectType;

                    if (Rule.ObjectType.ObjectTypeValue == SqlObjectTypeScope.MultiObject)
                    {
                        ruleForm.GetRuleDetailsEdit.SaveMultiObjects();
                    }
                }

                //active script text from script editor
                Rule.Condition = CurrentEditor.Document.Text;

                var mainForm = (MainFormDevX)Application.OpenForms["MainFormDevX"];

                var rules = new List<EnforceRulePrincipal>();

                // An empty condition is reported and nothing is compiled or run.
                if (Rule.Condition.IsEmpty())
                {
                    MetroMessage.Info(this, "Cannot run rule the condition is empty");

                    return;
                }

                // Save here compiles the script; a compile with errors stops the run.
                Save();
                if (!Saved)
                {
                    return;
                }

                rules.Add(Rule);

                // The one-rule list passes through dc.SeparateMulties before the main form runs
                // it.
                mainForm.RunRules(dc.SeparateMulties(rules));
            }
            catch (Exception ex)
            {
                // Any failure during the run is logged and shown to the user rather than thrown
                // out of the command.
                Logger.Exception(ex);
                MetroMessage.Exception(this, ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose; the base form then
            // releases its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the initial editor and window sizes with DPI scaling.
        /// </summary>
        void InitializeComponent()
        {
            SuspendLayout();

            editor.Size = new System.Drawing.Size(1190, 445);

            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(1214, 785);
            MinimumSize = new System.Drawing.Size(500, 300);
            Name = "ScriptEditorForm";
            Text = "Condition Editor";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
