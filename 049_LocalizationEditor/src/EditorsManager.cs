using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.Utils;
using LocalizationEditor.ViewModels;

namespace LocalizationEditor
{
  public class EditorsManager : WindowActivator
  {
    /// <summary>
    /// Activate the localization editor for a certain drive
    /// </summary>
    /// <param name="drive"></param>
    public void ActivateWindow(string drive, int channel, int drivenode)
    {
      // Passes a fixed title along with the drive, channel and node to the base activator.
      base.ActivateWindow<EditorViewModel>(drive, channel, drivenode, "Localization Editor Manager");
    }
  }
}
