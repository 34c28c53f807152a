/*
 * Provides parameter view models for one drive, organised into a list of parameter groups that can
 * be replaced through SetGroups, and raises ConnectionChanged. It extends the authenticated
 * parameter source contract. Dispose is declared on the interface itself, which does not extend
 * IDisposable, so a using statement needs a cast.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Core.Lib.BaseClass;
    using Core.Lib.Events;

    public interface IDriveParameterSource : IAuthenticatedDriveParameterSource {
        #region Events

        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        #endregion Events

        #region Properties

        DriveProperties DriveProperties { get; }

        ObservableCollection<IDriveParameterGroup> GroupList { get; }

        #endregion Properties

        #region Public Methods

        void Dispose();

        List<string> GetParameterBitNames(int group, int index);

        string GetParameterName(int group, int index);

        /// <summary>
        /// Lookups come in two forms: by group and index alone, or by drive address together with
        /// group and index.
        /// </summary>
        ParameterViewModel GetParameterViewModel(int group, int index);

        ParameterViewModel GetParameterViewModelSingle(string driveAddr, int group, int index);

        ParameterViewModel NewParameterViewModel();

        ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter);

        /// <summary>
        /// Lets outside code fire ConnectionChanged with arguments it has already built.
        /// </summary>
        void RaiseConnectionEvent(ConnectionChangedEventArgs e);

        void SetGroups(IEnumerable<IDriveParameterGroup> groupList);

        #endregion Public Methods
    }
}
