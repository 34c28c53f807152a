/*
 * Print scaling choices: fit page, original size, and steps named 75, 50 and 25. Each has its own
 * Description string and a fixed value from 0 to 4.
 */
using System.ComponentModel;

namespace Dravevio.NextGenAP.App.ViewModels.Printing
{
    public enum PrintingScale
    {
        [Description("PrintingFitPage")] FitPage = 0,

        [Description("PrintingOriginalSize")] OriginalSize = 1,

        [Description("Printing75")] _75 = 2,

        [Description("Printing50")] _50 = 3,

        [Description("Printing25")] _25 = 4
    }
}
