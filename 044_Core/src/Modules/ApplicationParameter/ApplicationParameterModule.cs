/*
 * Adds an application parameter entry to the Tools menu. When the entry is chosen, it records a
 * usage analytics event and opens the parameter selection dialog modally. Initialize builds the
 * menu command. The command runs OnOpcServerSelected, which calls InitAppParametersCommand. That
 * method passes the currently resolved server and the injected drive service to the dialog
 * factory.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.ApplicationParameter
{
    /// <summary>
    /// Defines the <see cref="ApplicationParameterModule" />.
    /// </summary>
    [Module(ModuleName = nameof(ApplicationParameterModule))]
    public partial class ApplicationParameterModule : ModuleBase
    {
        /// <summary>
        /// Usage analytics collector; each menu invocation publishes the module name to it with
        /// null data.
        /// </summary>
        private readonly IUsageAnalyticsCollector formDataService;
        private readonly IAppParameterSelectionDialogFactory appParameterSelectionDialogFactory;
        private readonly IDriveService driveService;

        public ApplicationParameterModule(IUnityContainer container, IUsageAnalyticsCollector formDataService,
            IAppParameterSelectionDialogFactory appParameterSelectionDialogFactory, IDriveService driveService)
            : base(container, nameof(ApplicationParameterModule))
        {
            this.formDataService = formDataService;
            this.appParameterSelectionDialogFactory = appParameterSelectionDialogFactory;
            this.driveService = driveService;
        }

        // The OPC server module registers the server when it is initialized.
        private IOpcServer selectedOpcServer => this.Container.Resolve<IServer>() as IOpcServer;

        /// <summary>Hands the command to the menu (registered by the menubar module).</summary>
        public override void Initialize()
        {
            // Every invocation of this command runs OnOpcServerSelected, which ignores the command
            // argument.
            this.Container.Resolve<IMenuBar>().Add(this.ModuleName, "$Core.MenuBar.Tools.ApplicationParameter", new DelegateCommand<object>(this.OnOpcServerSelected), null, MenubarCategory.Tools, null);
        }

        /// <summary>
        /// The InitAppParametersCommand.
        /// </summary>
        private void InitAppParametersCommand()
        {
            this.formDataService.PublishFormData(this.ModuleName, null);

            IAppParameterSelectionDialogFactory factory = this.appParameterSelectionDialogFactory;
            // Without a factory the dialog is skipped, but the analytics event above has already
            // been published.
            if (factory != null)
            {
                // The server is resolved from the container on each call, so it reflects whatever
                // is registered at that moment; the as-cast gives null when that server is not an
                // IOpcServer.
                factory.ShowModal(this.selectedOpcServer, this.driveService);
            }
        }

        /// <summary>
        /// Defines the <see cref="OnOpcServerSelected" />.
        /// </summary>
        /// <param name="_">The _<see cref="object"/>.</param>
        private void OnOpcServerSelected(object _)
        {
            this.InitAppParametersCommand();
        }
    }
}
