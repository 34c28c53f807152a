namespace Core.Lib.Interface {
    /// <summary>
    /// Declares a printable object with user parameters.
    /// </summary>
    public interface IPrintableUserParameters {
        #region Public Methods

        /// <summary>
        /// Determines if you want the print page layout to be forced to landscape.
        /// </summary>
        /// <returns>Returns true to force landscape.</returns>
        bool ForceLandscape();

        #endregion Public Methods
    }
}
