/*
 * A view model class with no properties, commands or state; constructing it does nothing.
 */
namespace CorePro.Modules.DriveControlPanel.ViewModel
{
    public class DriveControlPanelViewModelPro
    {
        public DriveControlPanelViewModelPro()
        {
        }
    }
}
