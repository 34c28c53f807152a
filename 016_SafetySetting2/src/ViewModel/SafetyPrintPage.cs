/*
 * Holds one print page as an ordered list of strings, started empty by the constructor and
 * replaceable, even with null, through PageItems.
 */
using System.Collections.Generic;

namespace SafetySetting2.ViewModel
{
    public class SafetyPrintPage
    {
        private List<string> pageItems;

        public SafetyPrintPage()
        {
            PageItems = new List<string>();
        }

        public List<string> PageItems
        {
            get
            {
                return pageItems;
            }
            set
            {
                pageItems = value;
            }
        }
    }
}
