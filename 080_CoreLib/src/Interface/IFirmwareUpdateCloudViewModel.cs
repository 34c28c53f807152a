using System.ComponentModel;

namespace Core.Lib.Interface {
    using System;

    /// <summary>
    /// A ViewModel for the firmware update cloud view.
    /// </summary>
    public interface IFirmwareUpdateCloudViewModel : IDisposable, INotifyPropertyChanged {
        #region Methods

        /// <summary>
        /// Initializes the ViewModel with an IDriveViewModel.
        /// </summary>
        /// <param name="driveViewModel">The DriveViewModel to retrieve the drive from.</param>
        void Initialize(IDriveViewModel driveViewModel);

        #endregion Methods
    }
}
