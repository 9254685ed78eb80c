using System;
using System.ComponentModel;

namespace SelsaRen.Common.UI.Forms.Editors
{
    /// <summary>
    /// Stores code editor options
    /// </summary>
    [Serializable]
    public class EditorOptions
    {
        #region Field declarations

        /// <summary>
        /// Binary serialization of this Serializable class stores these fields directly, so
        /// renaming one breaks reading previously saved options.
        /// </summary>
        private bool autoCorrectCase;
        private bool highlightCurrentLine;
        private bool markLineModifications;
        private bool showIndentationGuides;
        private bool showLineEndMarkers;
        private bool showLineNumbers;
        private bool showWhitespaces;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes new instance of EditorOptions class
        /// </summary>
        public EditorOptions()
        {
            // Reset is the only place the defaults are actually assigned; the DefaultValue
            // attributes only describe them, so changing a default means editing both places.
            this.Reset();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether language keyword case should be autocorrected
        /// </summary>
        [DefaultValue(true)]
        public bool AutoCorrectCase
        {
            get { return this.autoCorrectCase; }
            set { autoCorrectCase = value; }
        }

        /// <summary>
        /// Gets or sets whether current line should be highlighted
        /// </summary>
        [DefaultValue(false)]
        public bool HighlightCurrentLine
        {
            get { return this.highlightCurrentLine; }
            set { this.highlightCurrentLine = value; }
        }

        /// <summary>
        /// Gets or sets whether changes should be marked in specific colours
        /// </summary>
        [DefaultValue(false)]
        public bool MarkLineModifications
        {
            get { return this.markLineModifications; }
            set { this.markLineModifications = value; }
        }

        /// <summary>
        /// Gets or sets whether end of line signs should be displayed
        /// </summary>
        [DefaultValue(false)]
        public bool ShowLineEndMarkers
        {
            get { return this.showLineEndMarkers; }
            set { this.showLineEndMarkers = value; }
        }

        /// <summary>
        /// Gets or sets whether line numbers should be displayed
        /// </summary>
        [DefaultValue(false)]
        public bool ShowLineNumbers
        {
            get { return this.showLineNumbers; }
            set { this.showLineNumbers = value; }
        }

        /// <summary>
        /// Gets or sets whether whitespaces should be displayed
        /// </summary>
        [DefaultValue(false)]
        public bool ShowWhitespaces
        {
            get { return this.showWhitespaces; }
            set { this.showWhitespaces = value; }
        }

        /// <summary>
        /// Gets or sets whether indentation guides should be displayed
        /// </summary>
        [DefaultValue(true)]
        public bool ShowIndentationGuides
        {
            get { return this.showIndentationGuides; }
            set { showIndentationGuides = value; }
        }

        #endregion

        #region Method declarations

        /// <summary>
        /// Sets options to default values
        /// </summary>
        public void Reset()
        {
            // Each value must equal the DefaultValue attribute of its property. Designers and
            // XmlSerializer treat a property that equals its attribute as unchanged, and
            // XmlSerializer leaves it out of the output. A mismatch would lose a setting on save
            // or show it wrongly as modified. The assignment order does not matter.
            this.autoCorrectCase = true;
            this.highlightCurrentLine = false;
            this.markLineModifications = false;
            this.showIndentationGuides = true;
            this.showLineEndMarkers = false;
            this.showLineNumbers = false;
            this.showWhitespaces = false;
        }

        #endregion
    }
}
