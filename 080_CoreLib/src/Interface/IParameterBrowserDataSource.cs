namespace Core.Lib.Interface {
    using System.Collections.ObjectModel;

    using Core.Lib.BaseClass;

    /// <summary>
    /// A data source for storing browser parameters.
    /// </summary>
    public interface IParameterBrowserDataSource {
        #region Properties

        /// <summary>
        /// Gets or Sets the driveparameter source.
        /// </summary>
        IDriveParameterSource DriveParameterSource { get; set; }
        #region Parameter

        /// <summary>
        /// Gets the grid parameter model.
        /// </summary>
        ObservableCollection<BrowserParameterItem> Parameters { get; }
        #endregion Parameter
        #endregion Properties
    }
}
