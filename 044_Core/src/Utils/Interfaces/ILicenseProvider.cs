namespace Core.Utils.Interfaces
{
    /// <summary>
    /// Holds the license key and the per-product license flags. The Is...Licensed flags are
    /// read-only here and change only through SetLicences. The product name properties have setters
    /// even though they are documented as getters, so callers can overwrite them. SetLicences takes
    /// all four flags in one call, and their order differs from the order of the properties: Drive
    /// Composer first, then Control Startup, Step Designer and Drive Customizer.
    /// </summary>
    public interface ILicenseProvider
    {
        /// <summary>
        ///     Gets the Control Startup product
        /// </summary>
        string ControlStartupName { get; set; }

        /// <summary>
        ///     Gets the Drive Customizer's product name
        /// </summary>
        string DriveCustomizerName { get; set; }

        /// <summary>
        ///     True if Drive Control Startup has been license.
        /// </summary>
        bool IsControlStartupLicensed { get; }

        /// <summary>
        ///     True if Drive Composer has been license.
        /// </summary>
        bool IsDriveComposerLicensed { get; }

        /// <summary>
        ///     True if Drive Customizer has been license.
        /// </summary>
        bool IsDriveCustomizerLicensed { get; }

        /// <summary>
        ///     True if Step Designer has been license.
        /// </summary>
        bool IsStepDesignerLicensed { get; }

        /// <summary>
        ///     License key.
        /// </summary>
        string LicenseKey { get; set; }

        /// <summary>
        ///     Gets the Step Designer's product name
        /// </summary>
        string StepDesignerName { get; set; }

        /// <summary>
        ///     Sets the licences for each product.
        /// </summary>
        /// <param name="isDriveComposerLicensed"></param>
        /// <param name="isControlStartupLicensed"></param>
        /// <param name="isStepDesignerLicensed"></param>
        /// <param name="isDriveCustomizerLicensed"></param>
        void SetLicences(bool isDriveComposerLicensed, bool isControlStartupLicensed, bool isStepDesignerLicensed, bool isDriveCustomizerLicensed);
    }
}
