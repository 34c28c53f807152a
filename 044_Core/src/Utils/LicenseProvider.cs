/*
 * Holds license state as mutable properties: a key string, four per-module licensed flags and
 * three module name strings. The constructor starts every string empty and every flag false.
 * SetLicences overwrites only the four flags in one call, so the key and the names change only
 * through their own setters.
 */
using Core.Utils.Interfaces;

namespace Core.Utils
{
    internal class LicenseProvider : ILicenseProvider
    {
        public LicenseProvider()
        {
            LicenseKey = string.Empty;

            IsControlStartupLicensed = false;
            IsDriveComposerLicensed = false;
            IsDriveCustomizerLicensed = false;
            IsStepDesignerLicensed = false;

            ControlStartupName = string.Empty;
            DriveCustomizerName = string.Empty;
            StepDesignerName = string.Empty;
        }

        public string LicenseKey { get; set; }

        public string ControlStartupName { get; set; }

        public string DriveCustomizerName { get; set; }

        public bool IsControlStartupLicensed { get; set; }

        public bool IsDriveComposerLicensed { get; set; }

        public bool IsDriveCustomizerLicensed { get; set; }

        public bool IsStepDesignerLicensed { get; set; }

        public string StepDesignerName { get; set; }

        /// <summary>
        /// Each argument goes to the flag of the same name, but the parameter order differs from
        /// the order the properties are declared in, so positional callers must follow this
        /// signature.
        /// </summary>
        public void SetLicences(bool isDriveComposerLicensed, bool isControlStartupLicensed, bool isStepDesignerLicensed, bool isDriveCustomizerLicensed)
        {
            IsDriveComposerLicensed = isDriveComposerLicensed;
            IsControlStartupLicensed = isControlStartupLicensed;
            IsStepDesignerLicensed = isStepDesignerLicensed;
            IsDriveCustomizerLicensed = isDriveCustomizerLicensed;
        }
    }
}
