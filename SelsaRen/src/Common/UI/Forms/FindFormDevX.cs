using ActiproSoftware.SyntaxEditor;

namespace SelsaRen.Common.UI.Forms
{
    /// <summary>
    /// The find dialog of the editor forms: the find half of the find and replace dialog, which
    /// tells through MetroMessage when the text is not found or the search wrapped round.
    /// </summary>
    public class FindFormDevX : FindReplaceForm
    {
        private readonly FindReplaceOptions options;

        public FindFormDevX(SyntaxEditor syntaxEditor, FindReplaceOptions options) : base(syntaxEditor, options, false)
        {
            this.options = options;
        }

        protected override void FindNext()
        {
            Find(SyntaxEditor, options);
        }

        /// <summary>
        /// Selects the next match of the options' text in the editor.
        /// </summary>
        public static void Find(SyntaxEditor syntaxEditor, FindReplaceOptions options)
        {
            FindReplaceResultSet result = syntaxEditor.SelectedView.FindReplace.Find(options);
            if (result.Count == 0)
            {
                MetroMessage.Info(syntaxEditor.FindForm(), FindReplaceMessages.TextNotFound);
            }
            else if (result.PastSearchStartOffset)
            {
                MetroMessage.Info(syntaxEditor.FindForm(), FindReplaceMessages.StartingPointReached);
            }
        }
    }
}
