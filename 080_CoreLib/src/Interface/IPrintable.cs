namespace Core.Lib.Interface {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Declares a printable object.
    /// </summary>
    public interface IPrintable {
        #region Methods and Operators

        /// <summary>
        /// Gets the visuals to print.
        /// </summary>
        /// <param name="printableArea">The printable area.</param>
        /// <param name="templateFile">The print template file to apply.</param>
        /// <param name="customData">The custom data to apply to the template.</param>
        /// <returns>A list of visuals.</returns>
        List<Visual> GetVisuals(Size printableArea, string templateFile, string customData);

        #endregion Methods and Operators
    }
}
