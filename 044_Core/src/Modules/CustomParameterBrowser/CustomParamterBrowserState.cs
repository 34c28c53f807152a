/*
 * Holds the state of a custom parameter browser: the parameters it lists, its title and the names
 * of its visible columns.
 */
using System.Collections.Generic;

namespace Core.Modules.CustomParameterBrowser
{
    public class CustomParamterBrowserState
    {
        public List<CustomParameterDTO> ParameterList { get; set; }
        public string Title { get; set; }
        public List<string> VisibleColumns { get; set; }
        
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them at once; Title stays
        /// null until set.
        /// </summary>
        public CustomParamterBrowserState()
        {
            this.ParameterList = new List<CustomParameterDTO>();
            this.VisibleColumns = new List<string>();
        }
    }
}
