#region

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using System.Drawing;

#endregion

namespace SelsaRen.Common.UI.Forms.Editors
{
    public partial class DotNetScriptEditorForm
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity")]
        private void InitializeComponent()
        {
            SuspendLayout();

            editor.ScrollBarType = ScrollBarType.None;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(597, 395);
            Name = "DotNetScriptEditorForm";
            Text = "DotNetScriptEditorForm";
            ResumeLayout(false);
        }
    }
}
