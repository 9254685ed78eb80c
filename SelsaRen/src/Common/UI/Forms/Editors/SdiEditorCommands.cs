using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using DevExpress.XtraBars;

namespace SelsaRen.Common.UI.Forms.Editors
{
    /// <summary>
    /// Defines a class that provides SDI editor commands.
    /// </summary>
	public class SdiEditorCommands : EditorCommands
	{
        #region Constants

		///<summary>The command identifier for the close command</summary>
		public const string Close = "cmdClose";

		///<summary>The command identifier for the save command</summary>
		public const string Save = "cmdSave";

		///<summary>The command identifier for the save and close command</summary>
		public const string SaveAndClose = "cmdSaveAndClose";

		///<summary>The command identifier for the save as command</summary>
		public const string SaveAs = "cmdSaveAs";

		///<summary>The command identifier for the print command</summary>
		public const string Print = "cmdPrint";

		///<summary>The command identifier for the print preview command</summary>
		public const string PrintPreview = "cmdPrintPreview";

		#endregion
	}
}
