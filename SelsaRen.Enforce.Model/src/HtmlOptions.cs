/*
 * Holds six independent on/off switches for HTML output, each exposed through a plain get/set
 * property with no checks. The constructor calls Reset, so a new instance starts with only
 * SelectionAll and ResultFailed turned on.
 */
using System;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// HTML options
    /// </summary>
    [Serializable]
    public class HtmlOptions 
    {
        /// <summary>
        /// These private fields hold all of the object's state and are what the Serializable
        /// attribute stores, since the properties add no logic.
        /// </summary>
        private bool filterSelection;
        private bool selectionAll;
        private bool resultFailed;
        private bool resultPassed;
        private bool resultIgnored;
        private bool resultErrors;

        /// <summary>
        /// Constructor
        /// </summary>
        public HtmlOptions()
        {
            // Without this call every field would keep the bool default of false, so SelectionAll
            // and ResultFailed would start off instead of on.
            Reset();
        }

        /// <summary>
        /// Filter override or current selection
        /// </summary>
        public bool FilterSelection
        {
            get
            {
                return this.filterSelection;
            }
            set 
            {
                this.filterSelection = value;
            }
        }

        /// <summary>
        /// All rules
        /// </summary>
        public bool SelectionAll
        {
            get { return this.selectionAll; }
            set { this.selectionAll = value; }
        }


        /// <summary>
        /// Each result flag is set on its own, so turning one on never clears another, and all four
        /// may be true at once.
        /// </summary>
        public bool ResultFailed
        {
            get
            {
                return this.resultFailed;
            }
            set
            {
                this.resultFailed = value;
            }
        }

        public bool ResultPassed
        {
            get
            {
                return this.resultPassed;
            }
            set
            {
                this.resultPassed = value;
            }
        }

        public bool ResultIgnored
        {
            get
            {
                return this.resultIgnored;
            }
            set
            {
                this.resultIgnored = value;
            }
        }

        public bool ResultErrors
        {
            get
            {
                return this.resultErrors;
            }
            set
            {
                this.resultErrors = value;
            }
        }

        /// <summary>
        /// Reset all values
        /// </summary>
        public void Reset()
        {
            // Overwrites every field, not just the changed ones: after setting ResultPassed to
            // true and SelectionAll to false, calling Reset gives ResultPassed false and
            // SelectionAll true.
            this.filterSelection = false;
            this.selectionAll = true;
            this.resultFailed = true;
            this.resultPassed = false;
            this.resultErrors = false;
            this.resultIgnored = false;
        }
    }
}
