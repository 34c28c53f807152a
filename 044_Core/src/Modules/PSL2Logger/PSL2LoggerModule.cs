/*
 * Builds and opens the PSL2 logger dialog when the module's command runs. The dialog gets the
 * module's view XML, the drive and three services resolved from the container, and a usage event
 * is sent first.
 */
using Core.Lib.BaseClass;
using Core.Lib.Command;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using Core.Utils;
using Core.Utils.UsageAnalytics;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Core.Modules.PSL2Logger
{
    [Module(ModuleName = "PSL2LoggerModule")]
    public partial class PSL2LoggerModule : ModuleBase
    {
        private void ShowPSL2LoggerDialog()
        {
            PSL2LoggerDialog dialog = new PSL2LoggerDialog(ViewXmlDocument,
                Drive,
                Container.Resolve<IDispatcherProxy>(),
                Container.Resolve<ILocalizationProvider>(),
                Container.Resolve<ICustomLogger>())
            {
                DialogWidth = 550,
                DialogHeight = 500,
            };

            // The event is published with no form data and before the window is created, so it is
            // sent even if showing the window fails.
            _usageAnalytics.PublishFormData(ModuleName, null);
            dialog.CreateCustomWindow(null, true, true);
        }

        private void PSL2LoggerWindowExecute(object obj)
        {
            ShowPSL2LoggerDialog();
        }
    }
}
