/*
 * Adapts the shared firmware loader to a serial-port device held in a device container, whose
 * connection state drives the view's active flag and COM port lookup. Initialize hands the shared
 * identifier to the package selector and upload process, and fills the drive lists before base
 * setup. An accepted package load prepares the upload process against the container; closing is
 * refused while it runs.
 */
using System.IO.Abstractions;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using FirmwareManager.Common.Extensions;
using FirmwareManager.Common.Interface;
using FirmwareManager.Common.Models;
using FirmwareManager.Download.DownloadedFirmwares;
using FirmwareManager.FirmwareLoader.Process;

namespace FirmwareManager.FirmwareLoader
{
    internal class SerialDeviceFirmwareLoaderViewModel : FirmwareLoaderViewModel
    {
        private readonly IDriveService _driveService;
        private ISerialDeviceContainer? _deviceContainer;
        private readonly ISerialDeviceUploadingProcessViewModel _uploadingProcessViewModel;

        /// <summary>
        /// The view reads this through a delegate, so it is checked at close time, not when the
        /// view is built.
        /// </summary>
        public override bool CanClose => !_uploadingProcessViewModel.IsProcessRunning;
        public ISerialDeviceUploadingProcessViewModel UploadingProcessViewModel => _uploadingProcessViewModel;
        /// <summary>
        /// False when no container exists, including after Dispose.
        /// </summary>
        protected override bool IsViewActive => _deviceContainer?.IsConnected == true;

        public void AttachToDevice(SerialPortDevice device)
        {
            // Requires a live container; the view's active flag is set only at creation, so it is
            // refreshed here.
            _deviceContainer!.AttachToDevice(device);
            View.IsActive = IsViewActive;
        }
        
        public override void Initialize()
        {
            PackageSelectorViewModel.Initialize(SharedViewModelIdentifer, _deviceContainer, true);
            _uploadingProcessViewModel.Initialize(SharedViewModelIdentifer);
            if (PackageSelectorViewModel is PackageSelectorViewModel packageSelectorViewModel)
            {
                var packageSelectorModel = packageSelectorViewModel.PackageSelectorModel as PackageSelectorModel;
                packageSelectorModel!.ActiveDrive = _driveService.GetActiveDrive();
                // Clearing first keeps repeated Initialize calls from duplicating drives.
                packageSelectorModel.ConnectedDrives.Clear();
                packageSelectorModel.ConnectedDrives.AddRange(_driveService.GetAllConnectedDrives());
            }
            base.Initialize();
        }

        internal override ComPort? GetComPort()
        {
            // Null when no container is present.
            return (ComPort?)_deviceContainer?.ConnectionPort;
        }
        
        protected override IView CreateView()
        {
            var view = new SerialDeviceFirmwareLoaderView(EventAggregator)
            {
                DataContext = this,
                IsActive = IsViewActive,
                CanClose = () => CanClose
            };
            return view;
        }
        
        
        protected override void Dispose(bool disposing)
        {
            UnsubscribeDriveEvents();
            if (_deviceContainer != null)
            {
                _deviceContainer.Detach();
                _deviceContainer.Dispose();
                _deviceContainer = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnLoadingPackageAccepted(IdentifiableEventArgs<FirmwareUploadInput> args)
        {
            base.OnLoadingPackageAccepted(args);
            UploadingProcessViewModel.InitializeProcess(_deviceContainer!, args.Payload);
        }
    }
}
