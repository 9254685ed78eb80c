using ActiproSoftware.SyntaxEditor;

namespace SelsaRen.Enforce.Legacy.Editors
{
    /// <summary>
    /// The editor renderer that SdiEditorFormDevX fills with the dark skin's colours.
    /// </summary>
    public class ScrollRenderer : VisualStudio2005SyntaxEditorRenderer
    {
    }
}
