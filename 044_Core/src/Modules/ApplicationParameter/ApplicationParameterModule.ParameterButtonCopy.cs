/*
 * Handles a parameter button click by first publishing this module's form data with a null
 * payload, then opening the parameter selection dialog modally with the opcServer and driveService
 * fields.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.Modules.ApplicationParameter
{
    [Module(ModuleName = "ApplicationParameterModule")]
    public partial class ApplicationParameterModule : ModuleBase
    {
        private void ParameterButton_Clicked()
        {
            this.EventAggregator.PublishFormData(this.ModuleName, null);

            // Without a factory, the dialog is skipped but the publish above still happens.
            if (this.appParameterSelectionDialogFactory != null)
            {
                this.appParameterSelectionDialogFactory.ShowModal(this.opcServer, this.driveService);
            }
        }

        private void OnCmdParameterClick(object o)
        {
            ParameterButton_Clicked();
        }
    }
}
