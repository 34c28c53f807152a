/*
 * Holds the whole wizard: its ordered pages, a version number, and a width and height. The
 * constructor creates only the empty page list, so Version, WizardWidth and WizardHeight stay 0
 * until they are set.
 */
using System;
using System.Collections.Generic;

namespace SafetySetting2.ViewModel
{
    public class SafetyWizardPages
    {
        private List<SafetyWizardPage> pages;

        private uint version;

        /// <summary>
        /// Width and height are unsigned, so they cannot be negative; 0 is the default, and no
        /// range check is done here.
        /// </summary>
        private uint wizardHeight;

        private uint wizardWidth;

        public SafetyWizardPages()
        {
            Pages = new List<SafetyWizardPage>();
        }

        public List<SafetyWizardPage> Pages
        {
            get
            {
                return pages;
            }
            set
            {
                pages = value;
            }
        }

        public uint Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        public uint WizardHeight
        {
            get
            {
                return wizardHeight;
            }
            set
            {
                wizardHeight = value;
            }
        }

        public uint WizardWidth
        {
            get
            {
                return wizardWidth;
            }
            set
            {
                wizardWidth = value;
            }
        }
    }
}
