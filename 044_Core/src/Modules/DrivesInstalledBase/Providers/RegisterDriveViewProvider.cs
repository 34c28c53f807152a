/*
 * Wraps the register-drive view model as a provider that holds its own view. The constructor binds
 * the view's DataContext to this instance, View returns that view, and Dispose drops the reference
 * before base disposal.
 */
using Core.Lib.ViewModel;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.ViewsModels;
using Core.Modules.DrivesInstalledBase.Views;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    using Core.Lib.Interface;
    using Core.UserControls;

    public class RegisterDriveViewProvider : RegisterDriveViewModel, IDriveViewModel
    {
        public RegisterDriveViewProvider(IDriveService driveService, Core.Properties.ICoreSettings settings, RegisterDriveView view) : base(driveService, settings)
        {
            this.theview = view;
            // Setting DataContext here makes the view's bindings use this model as soon as it is
            // constructed.
            this.theview.DataContext = this;
        }

        public string SerializedState
        {
            get
            {
                // Always returns an empty string, so this provider serializes no state.
                return string.Empty;
            }
        }

        /// <summary>
        /// The view this model is bound to
        /// </summary>
        public IView View
        {
            get
            {
                return this.theview;
            }
        }


        private RegisterDriveView theview;


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (theview != null)
                    theview = null;
            }
            // Base disposal runs whether or not disposing is true.
            base.Dispose(disposing);
        }
    }
}
