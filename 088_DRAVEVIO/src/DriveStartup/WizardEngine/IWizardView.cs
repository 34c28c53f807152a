using System.Windows.Forms;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Where a view is docked, or Floating if it is not docked.
    /// </summary>
    public enum ViewArea
    {
        Floating,
        Top,
        Bottom,
        Left,
        Right,
        Tabbed,
        MainArea,
        // The views docked left or right, whose windows the view manager sizes after auto hide.
        AutoHideLeft = Left,
        AutoHideRight = Right
    }

    /// <summary>
    /// A control and its caption shown as a view of the wizard.
    /// </summary>
    public interface IWizardView
    {
        Control Control { get; }

        string Text { get; }
    }
}
