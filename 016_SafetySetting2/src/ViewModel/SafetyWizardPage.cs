/*
 * Holds one wizard page: a title, a description and the ordered list of SafetyWizardItem fields
 * shown on it. The constructor sets the title and description to empty strings and the item list
 * to an empty list, so none of them is null unless a caller assigns null through a setter.
 */
using System.Collections.Generic;

namespace SafetySetting2.ViewModel
{
    public class SafetyWizardPage
    {
        private string pageDesc;

        private string pageTitle;

        private List<SafetyWizardItem> wizardItems;

        public SafetyWizardPage()
        {
            WizardItems = new List<SafetyWizardItem>();
            PageTitle = string.Empty;
            PageDesc = string.Empty;
        }

        public string PageDesc
        {
            get
            {
                return pageDesc;
            }
            set
            {
                pageDesc = value;
            }
        }

        public string PageTitle
        {
            get
            {
                return pageTitle;
            }
            set
            {
                pageTitle = value;
            }
        }

        public List<SafetyWizardItem> WizardItems
        {
            get
            {
                return wizardItems;
            }
            set
            {
                wizardItems = value;
            }
        }
    }
}
