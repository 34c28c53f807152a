/*
 * Represents a named group of parameter view models that can be loaded, cleared and searched by
 * drive address, group and index. IsLoading reports whether a load is under way.
 */
namespace Core.Lib.Interface {
    using System.Collections.ObjectModel;

    using Core.Lib.BaseClass;

    public interface IDriveParameterGroup {
        #region Properties

        int Index { get; }

        bool IsLoading { get; }

        string Name { get; set; }

        ObservableCollection<ParameterViewModel> ParameterList { get; }

        #endregion Properties

        #region Public Methods

        void ClearParameters();

        ParameterViewModel GetParameter(string driveAddr, int group, int index);

        /// <summary>
        /// noUpdate defaults to false; both load methods return a bool.
        /// </summary>
        bool LoadParameters(bool noUpdate = false);

        bool LoadParametersSynch();

        #endregion Public Methods
    }
}
