/*
 * Holds the object selected in the designer and, optionally, its ISite. The one-argument
 * constructor leaves Site null.
 */
using System.ComponentModel;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public class DesignerSelectionChangedEventArgs
    {
        public DesignerSelectionChangedEventArgs(object selected)
        {
            this.Selected = selected;
        }

        public DesignerSelectionChangedEventArgs(object selected, ISite site)
        {
            this.Selected = selected;
            this.Site = site;
        }

        public object Selected { get; set; }

        public ISite Site { get; set; }
    }
}
