/*
 * Adds an event-log dock item with an icon and a per-drive navigation entry, and builds the fault
 * logger view for one drive. StartUp turns serialized drive parameters into a view model attached
 * to that drive, then hands back the view and a callback that reads its state. The navigation
 * entry's name is refreshed when the language changes.
 */
using ActiproSoftware.Windows.Controls.Docking;
using Core.Icons;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.FaultLogger.Resources;
using Core.Modules.StatusWindow;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;

namespace Core.Modules.FaultLogger
{
    [Module(ModuleName = "FaultLoggerModule")]
    public class FaultLoggerModule : BaseModuleWithWindowActivator
    {


        #region [ Methods ]

        public override void Initialize()
        {
            base.Initialize();

            IconService.RegisterIcon(DockItemNames.EventLog, typeof(EventLoggerIcon));
            AddDriveNavigationItem(DockItemNames.EventLog, ref NavigationItem, OnLGX_Navigation_Event);
        }

        public override IView StartUp(string parameters, ref Func<string> serialize)
        {
            StatusDriveDTO onlineDrive = null;
            try
            {
                onlineDrive = (StatusDriveDTO)ClassSerializer.Deserialize(parameters, typeof(StatusDriveDTO));
            }
            catch
            {
                // Parameters that fail to deserialize yield no view at all, rather than an
                // exception.
                return null;
            }

            FaultLoggerViewModel viewmodel = Container.Resolve<FaultLoggerViewModel>();

            viewmodel.AttachToDrive(onlineDrive.Channel, onlineDrive.DriveNode);

            // Attaching can fail; returning null here also means no view is shown.
            if (!viewmodel.AttachedToDrive())
            {
                return null;
            }

            // The closure reads SerializedState each time it is called, so the caller gets the
            // view model's current state rather than a snapshot from startup.
            serialize = () => viewmodel.SerializedState;

            return viewmodel.View;

        }


        void OnLGX_Navigation_Event(string itemName, int channel, int deviceNode)
        {
            // Channel and device node pick out the drive whose event log window is activated.
            WindowActivator.ActivateWindow<FaultLoggerViewModel>(itemName, channel, deviceNode, DockItemNames.EventLog, null, null);
        }



        #endregion [ Methods ]

        #region [ IDisposable ]

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion [ IDisposable ]

        #region [ Event Handlers ]

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            // Runs after the base handler so the navigation entry's name follows the new language.
            UpdateDriveNavigationItemName(DockItemNames.EventLog, ref NavigationItem);
        }




        #endregion [ Event Handlers ]
    }
}
