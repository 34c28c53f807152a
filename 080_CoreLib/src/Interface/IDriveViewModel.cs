/*
 * A disposable view model bound to a drive and attached by channel and node, either to a regular
 * drive or to a Bluetooth drive, with a settable Bluetooth flag.
 */
namespace Core.Lib.Interface {
    using System;

    using Core.Lib.BaseClass;

    public interface IDriveViewModel : IViewModel, IDisposable {
        #region Public Properties

        bool IsBluetoothDrive { get; set; }

        #endregion Public Properties

        #region Public Methods and Operators

        void AttachToBluetoothDrive(int channel, int node);

        void AttachToDrive(int channel, int node);

        #endregion Public Methods and Operators
    }
}
