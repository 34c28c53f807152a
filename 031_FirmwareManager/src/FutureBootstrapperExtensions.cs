/*
 * Maps dialog, drive-container and email interfaces to their concrete classes in the Unity
 * container when this bootstrapper extension initializes.
 */
using Core.Emailing;
using Core.Lib.Files.Dialog;
using Core.Lib.Interface;
using Core.Lib.Interface.Future;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;

namespace FirmwareManager
{
    /// <summary>
    /// Registers the additional services in the container.
    /// </summary>
    public class FutureBootstrapperExtensions : UnityBootstrapperExtension
    {
        /// <summary>
        /// All manual configuration must be done here.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            Container.RegisterType<IOpenFileDialogService, OpenFileDialogService>();
            Container.RegisterType<IFolderBrowserDialogService, FolderBrowserDialogService>();
            Container.RegisterType<IUiDriveContainer, UiDriveContainer>();

            // EmailService takes an IEmailBuilder in its constructor, so this mapping supplies
            // GenericEmailBuilder, which falls back to the support address and default subject.
            Container.RegisterType<IEmailBuilder, GenericEmailBuilder>();
            // With no lifetime manager, each resolve creates a new EmailService with its own
            // attachments and log values.
            Container.RegisterType<IEmailService, EmailService>();
        }
    }
}
