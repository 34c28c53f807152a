using Microsoft.Practices.Prism.Modularity;
using Unity;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace Core.Modules.FaultLogger
{
  /// <summary>
  /// The faultlogger module. Uses the modulename 'FaultLoggerModule'
  /// </summary>
  [Module(ModuleName = "FaultLoggerModule")]
  public class FaultLoggerModule : BaseModuleWithWindowActivator, System.IDisposable
  {
    /// <summary>
    /// Call the base class method and adds drive navigation item
    /// </summary>
    public override void Initialize()
    {
      base.Initialize() ;

      this.IconService.RegisterIcon(Definitions.FaultLoggerID, typeof (Core.Icons.EventLoggerIcon)) ;
      // The navigation item is registered under the same ID as the icon, so both must use
      // Definitions.FaultLoggerID.
      base.AddDriveNavigationItem(Definitions.FaultLoggerID, ref events, this.OpenFaultLogger);
    }

    /// <summary>
    /// Creates the viewmodel to the faultlogger window
    /// </summary>
    /// <param name="parameters">a StatusDriveDTO</param>
    /// <param name="serialize">Serializer for the state of the window</param>
    /// <returns>The view to show</returns>
    public override IView StartUp(string parameters, ref System.Func<string> serialize)
    {
      StatusWindow.StatusDriveDTO drive;

      try
      {
        // parameters must hold a serialized StatusDriveDTO; any failure to deserialize is
        // swallowed and yields no view rather than an exception.
        drive = (StatusWindow.StatusDriveDTO)ClassSerializer.Deserialize(parameters, typeof(StatusWindow.StatusDriveDTO));
      }
      catch
      {
        return null;
      }

      FaultLoggerViewModel viewmodel = Container.Resolve<FaultLoggerViewModel>();
      viewmodel.AttachToDrive(drive.Channel, drive.DriveNode);
      // The serializer is handed out only when the viewmodel attached to the drive, so a window
      // that failed to attach never gets its state saved.
      if (viewmodel.AttachedToDrive()) {
        // The lambda reads SerializedState when it is called, so the saved state is the window's
        // state at save time, not at startup.
        serialize = () => viewmodel.SerializedState;
      } else {
        return null;
      }
      return viewmodel.View;
    }

    /// <summary>
    /// Opens the faultlogger window and attaches to the drive specified by channel and node
    /// </summary>
    /// <param name="nodeName">The name of the drive</param>
    /// <param name="channel">The channel of the drive</param>
    /// <param name="node">The node of the drive</param>
    private void OpenFaultLogger(string nodeName, int channel, int node)
    {
      // No saved state is passed, so the window starts fresh for this drive.
      WindowActivator.ActivateWindow<FaultLoggerViewModel>(nodeName, channel, node, Definitions.FaultLoggerID, null) ;
    }

    /// <summary>
    /// Dispose module
    /// </summary>
    /// <param name="disposing">Should also dispose unmanaged ressources</param>
    protected override void Dispose(bool disposing) 
    {
      base.Dispose(disposing) ;
    }

    /// <summary>
    /// Update module name by language
    /// </summary>
    /// <param name="sender">Sender string</param>
    /// <param name="e">Language changed event arguments</param>
    protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
    {
      base.OnLanguageChanging(sender, e) ;
      // Runs after the base handler so the entry is relabelled once the language change has been
      // applied.
      base.UpdateDriveNavigationItemName(Definitions.FaultLoggerID, ref this.events) ;
    }
  }
}
