/*
 * A dialog that edits one rule through an embedded details control and, on a completed close,
 * writes the result through dc.Update. Setting Rule hands the rule to the editor, keeps its
 * condition, sets the title and marks the editor dirty unless the rule is dc.CurrentRule. OK and
 * Cancel only call Close, so OnClosing makes every decision: a Cancel result leaves at once, Retry
 * keeps the dialog open, and a dirty editor brings up a save, discard or stay prompt. Saving runs
 * ValidateAndSave, which checks the fields in a fixed order and then sends editor values, plus
 * some of the rule's own flags, to Update. After a successful save, the editor's multi-object
 * settings are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// The buttons' DialogResult values steer OnClosing: OK reaches the dirty check and the save
    /// prompt, while Cancel skips both.
    /// </summary>
    internal class RuleForm : EnforceForm
    {
        /// <summary>
        /// Null until Rule is set; while it is null, OnLoad and the setter show the create title.
        /// </summary>
        private EnforceRulePrincipal rule;
        private IContainer components;
        private SimpleButton btnCancel;
        private SimpleButton btnOk;
        private LayoutWrapper layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private EmptySpaceItem emptySpaceItem2;
        private EmptySpaceItem emptySpaceItem1;
        private SelsaRen.Enforce.Gui.UserControls.RuleDetailsEdit usrRule;
        private LayoutControlItem layoutControlItem3;
        /// <summary>
        /// Empty when Rule is null, and replaced on every Rule assignment.
        /// </summary>
        private string originalCondition = string.Empty;

        public RuleForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The size at load becomes the minimum, so the dialog cannot be shrunk below its
            // design or scaled size.
            MinimumSize = Size;

            using (new WaitingOperation(this))
            {
                // Hiding the form while the base load runs keeps the layout from being drawn
                // half-built.
                Visible = false;
                base.OnLoad(e);
                // With false, clicking Cancel does not validate the focused field, so under
                // AutoValidate.EnablePreventFocusChange an invalid field cannot hold focus and
                // block the cancel.
                this.btnCancel.CausesValidation = false;
                Visible = true;
                // The title is set again because Rule may be assigned before the form loads; an
                // empty name means a new rule.
                this.Text = Rule != null && Rule.Name.Length > 0 ? "Edit rule" : "Create rule";
            }
        }

        /// <summary>
        /// Each assignment resets the editor's rule, the kept condition, the title and the dirty
        /// flag together, so assigning a rule twice discards the first one's state.
        /// </summary>
        public EnforceRulePrincipal Rule
        {
            get { return this.rule; }
            set
            {
                rule = value;
                this.usrRule.Rule = rule;
                // The condition is kept so choosing No on close can restore it.
                this.originalCondition = this.rule != null ? this.rule.Condition : string.Empty;

                this.Text = Rule != null && Rule.Name.Length > 0 ? "Edit rule" : "Create rule";
                // The editor starts dirty whenever the assigned rule is not the data context's
                // current rule, so the user is asked to save even with no edits.
                this.usrRule.Dirty = rule != dc.CurrentRule;
            }
        }

        /// <summary>
        /// InitializeComponent does not assign the container, so it can be null here, which is why
        /// Dispose checks it.
        /// </summary>
        public IContainer Components
        {
            get { return components; }
        }

        /// <summary>
        /// The button sets the form's DialogResult to OK before Click is raised, so OnClosing sees
        /// OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, showing a single warning and
        /// focusing the editor. Returns true only when the update succeeded.
        /// </summary>
        public bool ValidateAndSave()
        {
            // Only the length is checked, so a name made only of spaces passes this step.
            if (this.usrRule.RuleName.Length == 0)
            {
                MetroMessage.Warning(this,
                    GuiStrings.RuleNameCannotBeEmpty + " " +
                    GuiStrings.CannotSaveRule, MessageBoxButtons.OK);
                this.usrRule.Focus();
                return false;
            }

            // Example: if rule A is renamed to B while a rule B exists, GetByName returns B, which
            // is not A, so the save stops here.
            EnforceRulePrincipal ruleWithSameName = dc.Rules.GetByName(this.usrRule.RuleName);
            // A rule with the same name is accepted only when it is the rule being edited, so
            // renaming to the current name passes.
            if (ruleWithSameName != null && ruleWithSameName != this.Rule)
            {
                MetroMessage.Warning(this,
                    GuiStrings.RuleWithSameNameExists + " " +
                    GuiStrings.CannotSaveRule, MessageBoxButtons.OK);
                this.usrRule.Focus();
                return false;
            }

            if (this.usrRule.ObjectType == null)
            {
                MetroMessage.Warning(this,
                    GuiStrings.ObjectTypeCannotBeEmpty + " " +
                    GuiStrings.CannotSaveRule, MessageBoxButtons.OK);
                this.usrRule.Focus();
                return false;
            }

            if (this.usrRule.Category == null)
            {
                MetroMessage.Warning(this,
                    GuiStrings.CategoryCannotBeNull + " " +
                    GuiStrings.CannotSaveRule, MessageBoxButtons.OK);
                this.usrRule.Focus();
                return false;
            }

            if (this.usrRule.Severity == null)
            {
                MetroMessage.Warning(this,
                    GuiStrings.SeverityCannotBeNull + " " +
                    GuiStrings.CannotSaveRule, MessageBoxButtons.OK);
                this.usrRule.Focus();
                return false;
            }

            // At least one server version must be chosen. The 2000 flags and the flag between 2008
            // and 2012 have no checkbox here; Update below keeps the rule's own values.
            if (!(this.usrRule.Version2005 || this.usrRule.Version2008 || this.usrRule.Version2012 || usrRule.Version2014 || usrRule.Version2016 || this.usrRule.VersionvNext))
            {
                MetroMessage.Warning(this,
                    GuiStrings.SelectSqlServer + " " +
                    GuiStrings.CannotSaveRule, MessageBoxButtons.OK);
                this.usrRule.Focus();
                return false;
            }

            using (new WaitingOperation(this))
            {
                // The arguments follow Update's parameter order. MSSQL7, MSSQL2000 and MSSQL2008R2
                // come from the rule, and the other version flags come from the editor.
                try
                {
                    // The active flag comes from the existing rule, not from the editor, so saving
                    // never changes whether a rule is active.
                    this.dc.Update(
                        this.Rule,
                        this.usrRule.RuleName,
                        this.usrRule.ObjectType,
                        this.usrRule.Category,
                        this.usrRule.Severity,
                        this.usrRule.Impact,
                        this.Rule.IsActive,
                        this.usrRule.Description,
                        this.usrRule.Advice,
                        this.usrRule.Condition,
                        this.usrRule.Language,
                        this.Rule.MSSQL7,
                        this.Rule.MSSQL2000,
                        this.usrRule.Version2005,
                        this.usrRule.Version2008,
                        this.Rule.MSSQL2008R2,
                        this.usrRule.Version2012,
                        this.usrRule.Version2014,
                        this.usrRule.Version2016,
                        this.usrRule.VersionvNext,
                        this.usrRule.MultiObjects);
                    // True lets OnClosing go on to save the multi-object settings and close.
                    return true;
                }
                catch (EnforceException ex)
                {
                    // Only EnforceException is shown and turned into false, which keeps the dialog
                    // open. Any other exception leaves this method.
                    MetroMessage.Exception(this, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks run in order: a Cancel result, then a Retry result, then the dirty prompt. Only a
        /// clean editor, a successful Yes or a No reaches base.OnClosing.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            using (new WaitingOperation(this))
            {
                // This path does not call base.OnClosing, so the Closing event is not raised for a
                // cancelled dialog.
                if (DialogResult == DialogResult.Cancel)
                {
                    return;
                }

                // Retry keeps the dialog open without asking about changes or saving; Cancel has
                // already returned above, so unsaved edits are dropped without a prompt.
                e.Cancel = this.DialogResult == DialogResult.Retry;
                if (e.Cancel) return;

                if (this.usrRule.Dirty)
                {
                    // After Yes and a successful save, result is neither Cancel nor No, so the
                    // code falls through to base.OnClosing and the close goes ahead.
                    DialogResult result = MetroMessage.Question(this,
                        GuiStrings.SaveChanges, MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Yes)
                    {
                        // A failed save keeps the dialog open so the user can correct the field
                        // that was reported.
                        e.Cancel = !ValidateAndSave();
                        if (e.Cancel)
                        {
                            return;
                        }

                        // Multi-object settings are saved only after ValidateAndSave succeeds, so
                        // a failed validation leaves them untouched.
                        this.usrRule.SaveMultiObjects();
                    }

                    // Cancel in the prompt blocks the close and keeps every edit, unlike the
                    // dialog's own Cancel result.
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (result == DialogResult.No)
                    {
                        try
                        {
                            // Choosing No puts back the condition captured when Rule was set,
                            // since edits to the condition may already have been applied to the
                            // rule object. A failure here is reported but does not stop the close.
                            Rule.SetCondition(this.originalCondition, false);
                        }
                        catch (Exception ex)
                        {
                            // Any exception type is caught here, not only EnforceException as in
                            // ValidateAndSave.
                            MetroMessage.Exception(this, ex);
                        }
                    }
                }

                // Closing event handlers receive this same e after the prompt and the save have
                // run.
                base.OnClosing(e);

                // The details control is disposed only on the path that reaches here; early
                // returns for Cancel, Retry or a blocked close skip this step.
                this.usrRule.Dispose();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void showHelpTopic()
        {
            string eHelpTarget = "Rules/Adding_and_Editing_Rules.htm";

            // The tab index picks the help page; any other value keeps the general page for adding
            // and editing rules.
            switch (GuiHelper.RuleFormLastAccessedTabPage)
            {
                // Example: if the last tab shown was index 1, the conditions page opens.
                case 0:
                    eHelpTarget = "Rules/Rule_Editor/Rule_Details.htm";
                    break;
                case 1:
                    eHelpTarget = "Rules/Rule_Editor/Rule_Conditions.htm";
                    break;
                case 2:
                    eHelpTarget = "Rules/Rule_Editor/Rule_Violations.htm";
                    break;
                case 3:
                    eHelpTarget = "Rules/Rule_Editor/SQL_Versions.htm";
                    break;
            }

            EnforceApplicationObject.ShowHelpTopic(this, eHelpTarget);
        }

        private void usrRule_OnDirtyChanged(object sender, EventArgs e)
        {
            // The asterisk is added only once, and it is never removed here when the editor is no
            // longer dirty.
            if (this.usrRule.Dirty && !this.Text.EndsWith("*"))
            {
                // Example: "Edit rule" becomes "Edit rule*". Assigning Rule or loading the form
                // rewrites Text without the asterisk.
                this.Text += "*";
            }
        }

        private void RuleForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The page depends only on the last tab index, not on which control has focus.
            this.showHelpTopic();
        }

        /// <summary>
        /// Exposes the embedded editor, which OnClosing disposes on a completed close, so callers
        /// must not use it after that.
        /// </summary>
        public SelsaRen.Enforce.Gui.UserControls.RuleDetailsEdit GetRuleDetailsEdit
        {
            get { return usrRule; }
        }

        /// <summary>
        /// Releases the designer container when present, then lets the base form dispose its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The editor fills the top of a 538 by 372 client area. Below it, one row holds a
        /// stretching empty space, the OK item, a 6-pixel gap and the Cancel item, and each button
        /// item is fixed at 76 by 26. AcceptButton makes Enter click OK. CancelButton makes Esc
        /// give a Cancel result, which skips the save prompt.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RuleForm));
            this.btnCancel = new SimpleButton();
            this.layoutControl1 = new LayoutWrapper();
            this.btnOk = new SimpleButton();
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.layoutControlItem2 = new LayoutControlItem();
            this.emptySpaceItem2 = new EmptySpaceItem();
            this.layoutControlItem1 = new LayoutControlItem();
            this.emptySpaceItem1 = new EmptySpaceItem();
            this.usrRule = new SelsaRen.Enforce.Gui.UserControls.RuleDetailsEdit();
            this.layoutControlItem3 = new LayoutControlItem();
            ((ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(457, 341);
            this.btnCancel.MaximumSize = new Size(72, 22);
            this.btnCancel.MinimumSize = new Size(72, 22);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(72, 22);
            this.btnCancel.StyleController = this.layoutControl1;
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.usrRule);
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Controls.Add(this.btnOk);
            this.layoutControl1.Dock = DockStyle.Fill;
            this.layoutControl1.Location = new Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsView.UseParentAutoScaleFactor = true;
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(936, 232, 683, 562);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new Size(538, 372);
            this.layoutControl1.TabIndex = 5;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.ImageOptions.ImageIndex = 1;
            this.btnOk.Location = new Point(375, 341);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(72, 22);
            this.btnOk.StyleController = this.layoutControl1;
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] {
                this.layoutControlItem2,
                this.emptySpaceItem2,
                this.layoutControlItem1,
                this.emptySpaceItem1,
                this.layoutControlItem3});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(7, 7, 7, 7);
            this.layoutControlGroup1.Size = new Size(538, 372);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.btnCancel;
            this.layoutControlItem2.Location = new Point(448, 332);
            this.layoutControlItem2.MaxSize = new Size(76, 26);
            this.layoutControlItem2.MinSize = new Size(76, 26);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new Size(76, 26);
            this.layoutControlItem2.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem2.TextSize = new Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new Point(0, 332);
            this.emptySpaceItem2.MinSize = new Size(50, 25);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new Size(366, 26);
            this.emptySpaceItem2.SizeConstraintsType = SizeConstraintsType.Custom;
            this.emptySpaceItem2.TextSize = new Size(0, 0);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.btnOk;
            this.layoutControlItem1.Location = new Point(366, 332);
            this.layoutControlItem1.MaxSize = new Size(76, 26);
            this.layoutControlItem1.MinSize = new Size(76, 26);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new Size(76, 26);
            this.layoutControlItem1.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new Point(442, 332);
            this.emptySpaceItem1.MaxSize = new Size(6, 26);
            this.emptySpaceItem1.MinSize = new Size(6, 26);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new Size(6, 26);
            this.emptySpaceItem1.SizeConstraintsType = SizeConstraintsType.Custom;
            this.emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // usrRule
            // 
            this.usrRule.Condition = "";
            this.usrRule.Dirty = false;
            this.usrRule.Impact = 0u;
            this.usrRule.Location = new Point(9, 9);
            this.usrRule.Name = "usrRule";
            this.usrRule.Size = new Size(520, 328);
            this.usrRule.TabIndex = 5;
            this.usrRule.OnDirtyChanged += new EventHandler(this.usrRule_OnDirtyChanged);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.usrRule;
            this.layoutControlItem3.Location = new Point(0, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new Size(524, 332);
            this.layoutControlItem3.TextSize = new Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // RuleForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(538, 372);
            this.Controls.Add(this.layoutControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(554, 411);
            this.Name = "RuleForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Rule";
            this.HelpRequested += new HelpEventHandler(this.RuleForm_HelpRequested);
            ((ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem3)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
