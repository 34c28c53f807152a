/*
 * Connects two dialogs at startup so that changing the selected parameter in
 * ActualParametersDialog notifies ReadWriteValueDialog through its OnParameterSelectionChanged
 * handler. Both dialogs are resolved from the wizard context just before wiring.
 */
using Autofac;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    public class HookUpControlEventsTask : IStartupTask
    {
        private readonly IWizardContext context;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HookUpControlEventsTask(IWizardContext context)
        {
            this.context = context;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute()
        {
            ReadWriteValueDialog readWriteDialog = context.Resolve<ReadWriteValueDialog>();
            ActualParametersDialog actualParameterDialog = context.Resolve<ActualParametersDialog>();
            // The handler is added and never removed, so running Execute again would attach it a
            // second time and deliver each change twice.
            actualParameterDialog.SelectedParameterChanged += readWriteDialog.OnParameterSelectionChanged;
        }
    }
}
