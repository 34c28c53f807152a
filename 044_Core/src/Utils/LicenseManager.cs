/*
 * Decides at startup whether the application runs activated, in a 30-day trial or unlicensed, and
 * pushes the result to an ILicenseProvider. CheckLicense reads the stored Licence, may show the
 * activation dialog, and calls SetLicense. SetLicense matches a key against a fixed table of
 * LicenseVersion entries through IRegisteredCheck. Assigning the License property always refreshes
 * the provider's feature flags and display text. ImportLicenceFile takes a key from the dialog or
 * a .lic file, saves it, and offers to restart so the new key is applied.
 */
#pragma warning disable 1587

#region Using Directives

using System;
using System.Collections.Generic;
using System.Management;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls.Dialogs;
using Core.Utils.Interfaces;

#endregion

namespace Core.Utils
{
    /// <summary>
    /// Holds one current LicenseVersion, which starts as Empty and changes only through the License
    /// property.
    /// </summary>
    internal class LicenseManager : ILicenseManager
    {
        #region Constructors

        /// <summary>
        /// Dependencies are stored before SetLicensesToProvider runs, because that call needs the
        /// provider and the translations.
        /// </summary>
        public LicenseManager(ILicenseProvider licenseProvider, IRegisteredCheck checker, IApplicationRestartUtility applicationRestartUtility, LocalizationProvider localizationProvider, ICustomLogger logger)
        {
            // Entries are tried in list order by SetLicense and IsLicenseKeyValid, so the first
            // version the checker accepts wins; each entry pairs a version array with four feature
            // flags.
            _versions.Add(new LicenseVersion(new byte[] { 0x0, 0x0, 0x0, 0x0 }, true, false, false, false));
            _versions.Add(new LicenseVersion(new byte[] { 0x0, 0x0, 0x0, 0x1 }, true, false, false, false));
            _versions.Add(new LicenseVersion(new byte[] { 0x0, 0x0, 0x0, 0x2 }, true, true, false, false));
            _versions.Add(new LicenseVersion(new byte[] { 0x0, 0x0, 0x0, 0x3 }, true, true, true, false));
            _versions.Add(new LicenseVersion(new byte[] { 0x0, 0x0, 0x0, 0x4 }, true, false, false, true));
            // Written to the field rather than the property so the provider update does not run
            // before the dependencies are assigned.
            _licensevar = (LicenseVersion)LicenseVersion.Empty;

            _licenseProvider = licenseProvider;
            _fRegisteredCheck = checker;

            _applicationRestartUtility = applicationRestartUtility;
            _localizationProvider = localizationProvider;
            _logger = logger;

            SetLicensesToProvider();
        }

        #endregion

        #region Fields

        private readonly IApplicationRestartUtility _applicationRestartUtility;
        /// <summary>
        /// Filled once in the constructor and only read afterwards.
        /// </summary>
        private readonly List<LicenseVersion> _versions = new List<LicenseVersion>();
        private readonly IRegisteredCheck _fRegisteredCheck;
        private readonly ILicenseProvider _licenseProvider;
        private readonly LocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;

        private LicenseVersion _licensevar;

        #endregion

        #region Properties

        #region Private

        /// <summary>
        /// Every assignment calls SetLicensesToProvider, so the provider stays in step with the
        /// selected version.
        /// </summary>
        private LicenseVersion License
        {
            get { return _licensevar; }
            set
            {
                _licensevar = value;
                SetLicensesToProvider();
            }
        }

        #endregion

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Returns Evaluation, Inactive, JustActivated or Active, and in every case sets message to
        /// a translated text or an empty string.
        /// </summary>
        public LicenseStates CheckLicense(Window parentWindow, out string message)
        {
            var licence = new Licence();
            licence.Read();

            // A first-time licence, or one that failed validation on an earlier run, shows the
            // activation dialog.
            if (licence.FirstTime)
            {
                licence.HardDiskSignature = GetHardwareInformation(@"", @"");
                long installTime = licence.InstallTime;
                long currentTime = DateTime.Now.Ticks;
                // 30 days expressed in ticks, the unit that InstallTime and DateTime.Now.Ticks
                // use.
                long evaluationTime = 30 * TimeSpan.TicksPerDay;

                var dialog =
                    new ActivationDialog(this, _localizationProvider)
                    {
                        ParentWindow = parentWindow, DialogTitle = (string)_localizationProvider.GetTranslation(@"LBL_ACTIVATION")
                    };
                // An empty or whitespace result means no key was entered and leads to the trial
                // path.
                string key = (string)dialog.ShowDialog();

                if (string.IsNullOrWhiteSpace(key))
                {
                    long now = DateTime.Now.Ticks;
                    // A zero InstallTime marks the start of the trial. If the save succeeds, both
                    // times become now, so the difference is 0, the state is Evaluation and the
                    // expiry is now plus 30 days. If the save fails, installTime stays 0 and the
                    // difference exceeds 30 days.
                    if (licence.InstallTime == 0)
                    {
                        licence.InstallTime = now;
                        if (licence.Save())
                        {
                            currentTime = now;
                            installTime = now;
                        }
                    }

                    // FirstTime stays true and the key stays empty, so the dialog appears again on
                    // the next start.
                    licence.FirstTime = true;
                    licence.Key = "";
                    licence.Save();
                    // An empty key selects Empty, which writes the not-licensed text to the
                    // provider; the lines below then overwrite it with the trial or expired text.
                    SetLicense(licence.Key);

                    // Example: installed 10 days ago gives 10 days ≤ 30, so the state is
                    // Evaluation with expiry at install time plus 30 days; after 31 days the state
                    // is Inactive.
                    if (currentTime - installTime <= evaluationTime)
                    {
                        DateTime expiryDate = new DateTime(installTime + evaluationTime);
                        message = string.Format((string)_localizationProvider.GetTranslation(@"MSG_LICENSE_TRIAL_MESSAGE"), expiryDate.ToShortDateString());
                        SetLicenseMessage(message);
                        return LicenseStates.Evaluation;
                    }

                    message = (string)_localizationProvider.GetTranslation(@"MSG_LICENSE_TRIAL_EXPIRED");
                    SetLicenseMessage(message);
                    return LicenseStates.Inactive;
                }

                // The key is stored before it is validated, and JustActivated is returned whatever
                // SetLicense finds.
                licence.Key = key;
                licence.FirstTime = false;
                // Saving the current time restarts the install clock whenever a key is entered.
                licence.InstallTime = DateTime.Now.Ticks;
                licence.Save();

                SetLicense(key);

                message = string.Empty;
                return LicenseStates.JustActivated;
            }

            // When this returns false, License has already been reset to Empty by SetLicense.
            if (SetLicense(licence.Key))
            {
                message = string.Empty;
                return LicenseStates.Active;
            }

            // Marks the licence as first-time so the next start shows the activation dialog again.
            licence.FirstTime = true;
            licence.Save();

            message = (string)_localizationProvider.GetTranslation(@"MSG_MISSING_LICENSE_KEY");
            SetLicenseMessage(message);
            return LicenseStates.Inactive;
        }

        /// <summary>
        /// Maps a KeyState to user text: OK gives an empty string, and any state other than the
        /// three listed, InvalidKey included, gets the default message.
        /// </summary>
        public string GetMessage(KeyState keyState)
        {
            switch (keyState)
            {
                case KeyState.OK:
                    return string.Empty;
                case KeyState.WrongKey:
                    return (string)_localizationProvider.GetTranslation(@"MSG_INVALID_LICENSE_KEY");
                case KeyState.WrongProductKey:
                    return (string)_localizationProvider.GetTranslation(@"MSG_ILLEGAL_PRODUCT_KEY");
                default:
                    return (string)_localizationProvider.GetTranslation(@"MSG_LICENSE_MESSAGE_GENUINE");
            }
        }

        /// <summary>
        /// A typed key is saved directly; an empty result opens a file picker for a .lic file. Both
        /// paths end with a restart prompt, not an immediate reload.
        /// </summary>
        public void ImportLicenceFile()
        {
            var activationDialog =
                new ActivationDialog(this, _localizationProvider)
                {
                    DialogTitle = (string)_localizationProvider.GetTranslation(@"LBL_ACTIVATION")
                };
            string key = (string)activationDialog.ShowImportDialog();

            // The import dialog returns CancelResult when the user aborts. That is
            // different from an empty string, which leads on to the file picker.
            if (key == ActivationDialog.CancelResult)
            {
                return;
            }

            // The stored licence is read before it is changed, so fields other than Key and
            // FirstTime keep their saved values.
            var licence = new Licence();
            licence.Read();

            if (!string.IsNullOrEmpty(key))
            {
                licence.Key = key;
                licence.FirstTime = false;
                licence.Save();

                Restart((string)_localizationProvider.GetTranslation(@"MSG_RESTART_TO_APPLY_SETTINGS"));
                return;
            }

            // Reached only when the dialog returned null or an empty string.
            var fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.CheckFileExists = true;
            // The translated label and the pattern make up the description part of the
            // description|pattern pair.
            fileDialog.Filter = (string)_localizationProvider.GetTranslation("LBL_ALL_LICENSES") + @"(*.lic)|*.lic";

            if (fileDialog.ShowDialog() == true)
            {
                try
                {
                    var importedLicence = new Licence();
                    importedLicence.Read(fileDialog.FileName);
                    // The key read from the file must equal the value the dialog returned, or an
                    // error box is shown and nothing is saved.
                    if (importedLicence.Key != key)
                    {
                        MessageBox.Show((string)_localizationProvider.GetTranslation(@"MSG_INVALID_LICENSE_KEY_FOUND"), (string)_localizationProvider.GetTranslation(@"MSG_ERROR_OCCURRED"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    importedLicence.FirstTime = false;
                    importedLicence.Save();

                    string message = (string)_localizationProvider.GetTranslation(@"MSG_RESTART_TO_APPLY_SETTINGS");
                    // Restart shows its first argument as the box text and its second as the
                    // caption, so the file name becomes the caption.
                    Restart(message, fileDialog.FileName);
                }
                catch (Exception exception)
                {
                    // The full exception goes to the log, while the user sees only its Message,
                    // with the file name in the caption.
                    var error = "Error to read/save license file: " + fileDialog.FileName + " with error: " + exception.ToString();
                    _logger.Error(error);
                    var errorMessage = (string)_localizationProvider.GetTranslation(@"MSG_INVALID_LICENSE_KEY_FOUND");
                    MessageBox.Show(exception.Message, errorMessage + ":  " + fileDialog.FileName, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Same matching as SetLicense but without side effects: empty input gives InvalidKey, a
        /// key no version accepts gives WrongKey.
        /// </summary>
        public KeyState IsLicenseKeyValid(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return KeyState.InvalidKey;
            }

            foreach (LicenseVersion version in _versions)
            {
                if (_fRegisteredCheck.Check(key, version.Version) == KeyState.OK)
                {
                    return KeyState.OK;
                }
            }
            return KeyState.WrongKey;
        }

        /// <summary>
        /// Always assigns License, to the first matching version or to Empty, so the provider is
        /// refreshed even when the key is rejected.
        /// </summary>
        public bool SetLicense(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                this.License = (LicenseVersion)LicenseVersion.Empty;
                return false;
            }

            foreach (LicenseVersion version in _versions)
            {
                if (_fRegisteredCheck.Check(key, version.Version) == KeyState.OK)
                {
                    this.License = version;
                    return true;
                }
            }
            this.License = (LicenseVersion)LicenseVersion.Empty;
            return false;
        }

        #endregion

        #region Internal

        /// <summary>
        /// Used by Restart after the user answers Yes.
        /// </summary>
        protected internal void RestartApplication()
        {
            this._applicationRestartUtility.ShutDownAndRestart();
        }

        /// <summary>
        /// Needs a key of at least 32 characters, or Substring throws ArgumentOutOfRangeException.
        /// Example: "AAAAABBBBBCCCCCDDDDDEEEEEFFFFFGG" becomes the translated prefix followed by
        /// "_AAAAA-BBBBB-CCCCC-DDDDD-EEEEE-FFFFF-GG".
        /// </summary>
        protected internal string SetFormattedLicenseKey(string key)
        {
            string formattedKey =
                string.Format(((string)_localizationProvider.GetTranslation(@"MSG_LICENSE_KEY_FOR_PRODUCT")) + @"_{0}-{1}-{2}-{3}-{4}-{5}-{6}",
                              key.Substring(0, 5),
                              key.Substring(5, 5),
                              key.Substring(10, 5),
                              key.Substring(15, 5),
                              key.Substring(20, 5),
                              key.Substring(25, 5),
                              key.Substring(30, 2));
            this._licenseProvider.LicenseKey = formattedKey;
            return formattedKey;
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns an empty string when the class cannot be queried, and can return null when the
        /// property value is null.
        /// </summary>
        private string GetHardwareInformation(string Root, string Key)
        {
            string Info = "";
            try
            {
                ManagementClass mc = new ManagementClass(Root);
                using (ManagementObjectCollection coll = mc.GetInstances())
                {
                    foreach (ManagementObject obj in coll)
                    {
                        // The loop stops after the first successful read of Key; an instance whose
                        // read throws is skipped and the next one is tried.
                        if (string.IsNullOrWhiteSpace(Info))
                        {
                            try
                            {
                                Info = obj[Key]?.ToString();
                                break;
                            }
                            catch
                            {
                                Info = "";
                            }
                        }
                    }
                }
            }
            catch
            {
                Info = "";
            }
            return Info;
        }

        /// <summary>
        /// The application restarts only when the user answers Yes; otherwise nothing else happens
        /// here.
        /// </summary>
        private void Restart(string error, string message = "")
        {
            if (MessageBox.Show(error, message, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                RestartApplication();
            }
        }

        /// <summary>
        /// Replaces whatever text the provider showed before, including a formatted key.
        /// </summary>
        private void SetLicenseMessage(string message)
        {
            _licenseProvider.LicenseKey = ((string)_localizationProvider.GetTranslation(@"MSG_LICENSE_KEY_FOR_PRODUCT")) + @": " + message;
        }

        /// <summary>
        /// Sends the four flags of the current version to the provider, then shows either the
        /// stored key or a not-licensed text.
        /// </summary>
        private void SetLicensesToProvider()
        {
            if (License == null)
            {
                return;
            }

            if (_licenseProvider != null)
            {
                _licenseProvider.SetLicences(License.IsDriveComposerLicensed,
                                             License.IsControlStartupLicensed,
                                             License.IsStepDesignerLicensed,
                                             License.IsDriveCustomizerLicensed);

                // The key is read again from storage, not taken from the caller, and if it is
                // empty the provider's text is left as it was.
                if (License.IsDriveComposerLicensed || License.IsControlStartupLicensed || License.IsStepDesignerLicensed || License.IsDriveCustomizerLicensed)
                {
                    var licence = new Licence();
                    licence.Read();
                    string key = licence.Key;
                    if (!string.IsNullOrEmpty(key))
                    {
                        SetFormattedLicenseKey(key);
                    }
                }
                else
                {
                    SetLicenseMessage((string)_localizationProvider.GetTranslation(@"MSG_NOT_LICENSED"));
                }
            }
        }

        #endregion

        #region Static

        #region Nested Types

        /// <summary>
        /// Immutable after construction, since every setter is private.
        /// </summary>
        private class LicenseVersion
        {
            #region Static Fields and Properties

            /// <summary>
            /// Typed as object, so callers cast it back to LicenseVersion; it has a null Version
            /// and all four flags false.
            /// </summary>
            public static readonly object Empty;

            #endregion

            #region Constructors

            /// <summary>
            ///   Initializes static members of the <see cref="LicenseVersion" /> class. 
            /// </summary>
            static LicenseVersion()
            {
                Empty = new LicenseVersion();
            }

            public LicenseVersion(byte[] version, bool composer, bool control, bool step, bool customizer)
            {
                Version = version;
                IsDriveComposerLicensed = composer;
                IsControlStartupLicensed = control;
                IsStepDesignerLicensed = step;
                IsDriveCustomizerLicensed = customizer;
            }

            /// <summary>
            /// Used only by the static constructor to build Empty.
            /// </summary>
            private LicenseVersion()
            {
                Version = null;
                IsDriveComposerLicensed = false;
                IsControlStartupLicensed = false;
                IsStepDesignerLicensed = false;
                IsDriveCustomizerLicensed = false;
            }

            #endregion

            #region Fields

            private bool _isDriveComposerLicensed;
            private bool _isControlStartupLicensed;
            private bool _isStepDesignerLicensed;
            private bool _isDriveCustomizerLicensed;
            private byte[] _drvVersion;

            #endregion

            #region Properties

            #region Public

            public bool IsDriveComposerLicensed
            {
                get { return _isDriveComposerLicensed; }
                private set { _isDriveComposerLicensed = value; }
            }

            public bool IsControlStartupLicensed
            {
                get { return _isControlStartupLicensed; }
                private set { _isControlStartupLicensed = value; }
            }

            public bool IsStepDesignerLicensed
            {
                get { return _isStepDesignerLicensed; }
                private set { _isStepDesignerLicensed = value; }
            }

            public bool IsDriveCustomizerLicensed
            {
                get { return _isDriveCustomizerLicensed; }
                private set { _isDriveCustomizerLicensed = value; }
            }

            #endregion

            #region Internal

            /// <summary>
            /// Passed to IRegisteredCheck.Check together with the key; it is null only for Empty,
            /// which is never in the version list.
            /// </summary>
            internal byte[] Version
            {
                get { return _drvVersion; }
                private set { _drvVersion = value; }
            }

            #endregion

            #endregion
        }

        #endregion

        #endregion

        #endregion
    }
}
