/*
 * Lists print scaling options, each tagged with a Description string.
 */
using System.ComponentModel;

namespace Dravevio.NextGenAP.App.ViewModels.Printing;

public enum PrintingScale
{
    /// <summary>
    /// PrintingFitPage
    /// </summary>
    [Description("PrintingFitPage")]
    FitPage,
    /// <summary>
    /// PrintingOriginalSize
    /// </summary>
    [Description("PrintingOriginalSize")]
    OriginalSize,
    /// <summary>
    /// The underscore prefix lets numeric percentages serve as enum identifiers.
    /// </summary>
    [Description("Printing75")]
    _75,
    [Description("Printing50")]
    _50,
    [Description("Printing25")]
    _25
}
