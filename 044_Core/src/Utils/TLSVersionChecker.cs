/*
 * Checks the .NET Framework SchUseStrongCrypto registry value and removes drives that connect over
 * HTTPS from a list when the value is missing or below 1. A localized warning dialog is shown on
 * the first failure, and after that the caller's ref flag keeps it from appearing again.
 */
using Core.Lib.Interface;
using System.Runtime.CompilerServices;
using Core.Lib.Utils;
using Core.Utils.Interfaces;
using System.Collections.Generic;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Services;
using System;
using System.Text;
using System.Windows;
using System.Globalization;

namespace Core.Utils
{
    public class TLSVersionChecker : ITLSVersionCheck
    {
        internal string registry32bitTLSPath;
        internal string registry64bitTLSPath;
        internal string registryTLSKeyValue;

        private readonly ILocalizationProvider localizationProvider;
        private readonly IMessageWindowService windowService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TLSVersionChecker(ILocalizationProvider localizationProvider, IMessageWindowService messageWindowService)
        {
            registry32bitTLSPath = @"SOFTWARE\Microsoft\.NETFramework\v4.0.30319";
            registry64bitTLSPath = @"SOFTWARE\Wow6432Node\Microsoft\.NETFramework\v4.0.30319";
            registryTLSKeyValue = @"SchUseStrongCrypto";

            this.localizationProvider = localizationProvider;
            windowService = messageWindowService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsWindosTLSVersionValid(bool isHttpsErrorMessageShown)
        {
            // On a 64-bit OS, the read from the Wow6432Node path replaces the first one, so only
            // that key decides the result.
            object tlsValue = RegistryUtils.ReadLocalMachineKeyValue(registry32bitTLSPath, registryTLSKeyValue);
            if (Environment.Is64BitOperatingSystem)
            {
                tlsValue = RegistryUtils.ReadLocalMachineKeyValue(registry64bitTLSPath, registryTLSKeyValue);
            }

            decimal result;
            // The text must parse under the current culture, and then it is parsed again with the
            // invariant culture. For example, a value of 1 gives the text "1", result becomes 1,
            // and the check passes.
            if (decimal.TryParse(tlsValue?.ToString(), out result))
            {
                result = decimal.Parse(tlsValue.ToString(), CultureInfo.InvariantCulture);
            }

            // A missing value or one below 1 (strong crypto not enabled) counts as too weak; an
            // unparsable value leaves result at 0 and also fails.
            if (tlsValue == null || result < 1)
            {
                // Once the warning has been shown, the method reports failure without showing the
                // dialog again.
                if(isHttpsErrorMessageShown)
                {
                    return false;
                }

                var stringBuilder = new StringBuilder(Environment.NewLine);

                string wikiLink = localizationProvider.GetTranslation("##HttpsHowToConfigureWikiObsoleteTLSVersion");
                stringBuilder.AppendLine(wikiLink);
                windowService.ShowDialog(DialogType.Warning,
                    new DialogConfiguration(stringBuilder.ToString(), localizationProvider.GetTranslation("##HttpsWindowTitle"),
                    new Guid("{9BA957A7-5558-41EE-99FC-B216385C3D42}"),
                    MessageBoxButton.OK));

                return false;
            }

            return true;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveHttpsDrivesBasedOnTLSVersion(List<IUiDrive> drives, ref bool isHttpsErrorMessageShown)
        {
            // If the list is null, the comparison with i is false and the loop does not run.
            // IsWindosTLSVersionValid is called only after the HTTPS test, so drives that are not
            // HTTPS never trigger a registry read.
            for (int i = 0; i < drives?.Count; i++)
            {
                if (DriveService.GetDriveConnectionType(drives[i]) == DriveConnectionType.Https && !IsWindosTLSVersionValid(isHttpsErrorMessageShown))
                {
                    isHttpsErrorMessageShown = true;
                    // Decrementing i after RemoveAt makes the loop check the drive that has just
                    // shifted into slot i. For example, with two HTTPS drives and strong crypto
                    // off, the first check shows the dialog, both drives are removed, and the list
                    // ends up empty.
                    drives.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
