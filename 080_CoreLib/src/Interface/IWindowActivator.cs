/*
 * Opens, finds and closes windows keyed either by an identifier string or by drive name, channel
 * and drive node, generic over the view model type. Drive-keyed overloads require IDriveViewModel
 * and the others IViewModel. The optional updater and tab tooltip path arguments default to null.
 */
using System;
using System.Collections.Generic;

namespace Core.Lib.Interface
{
    /// <summary>
    /// translationKey is passed by ref, so the updater may replace it, and the caller then sees the
    /// new key.
    /// </summary>
    public delegate bool ViewModelUpdater(IViewModel model, ref string translationKey);

    public interface IWindowActivator : IDisposable
    {
        T ActivateWindow<T>(string drive, int channel, int drivenode, string translationKey, ViewModelUpdater updateViewModel = null, string tabTooltipXPath = null) where T : class, IDriveViewModel;
        /// <summary>
        /// useIdInWindowTitle defaults to true. Callers that do not want the identifier in the
        /// title must pass false explicitly.
        /// </summary>
        T ActivateWindow<T>(string identifier, string translationKey, bool useIdInWindowTitle = true, ViewModelUpdater updateViewModel = null, string tabTooltipXPath = null) where T : class, IViewModel;
        /// <summary>
        /// Same key as the drive-keyed ActivateWindow, plus an isBluetoothDrive flag that defaults
        /// to true.
        /// </summary>
        T ActivateWindowBluetoothDrive<T>(string drive, int channel, int drivenode, string translationKey, bool isBluetoothDrive = true, ViewModelUpdater updateViewModel = null, string tabTooltipXPath = null) where T : class, IDriveViewModel;
        /// <summary>
        /// A window can be closed by identifier, by drive name with channel and node, or by its
        /// view model instance.
        /// </summary>
        void CloseWindow<T>(string identifier) where T : IViewModel;
        void CloseWindow<T>(string driveName, int channel, int drivenode) where T : IDriveViewModel;
        void CloseWindow<T>(T viewModel) where T : IViewModel;
        T GetViewModel<T>(string identifier) where T : IViewModel;
        T GetViewModel<T>(string drive, int channel, int drivenode) where T : IDriveViewModel;
        IList<T> GetViewModels<T>() where T : IViewModel;
        void Initialize(string nameOfTheModule);
        bool IsExist<T>(string identifier) where T : IViewModel;
        bool IsExist<T>(string drive, int channel, int drivenode) where T : IDriveViewModel;
        bool IsExist<T>(T viewModel) where T : IViewModel;
    }
}
