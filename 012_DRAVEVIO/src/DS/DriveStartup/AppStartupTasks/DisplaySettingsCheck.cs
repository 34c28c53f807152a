/*
 * Warns the user at startup when the display scaling of the base control departs noticeably from a
 * factor of 1. Execute reads the horizontal and vertical factors through Win32 and
 * IsScalingChanged compares them against a tolerance. CheckAutoScaling then shows a translated
 * warning. No setting is changed.
 */
using System;
using System.Windows.Forms;
using Autofac;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    /// <summary>
    /// Checks if autoscaling settings are set
    /// </summary>
    [ExecutionOrder(Order = -1)]
    public class DisplaySettingsCheck : IStartupTask
    {
        private readonly IUIService uiService;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DisplaySettingsCheck(IUIService uiService)
        {
            this.uiService = uiService;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute()
        {
            float x = Win32.GetDisplayScalingFactorX(uiService.BaseControl);
            float y = Win32.GetDisplayScalingFactorY(uiService.BaseControl);

            //check if it is strange, because we changed the auto scaling setting
            if (IsScalingChanged(x, y))
            {
                CheckAutoScaling();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsScalingChanged(float x, float y)
        {
            // Either axis alone is enough to trigger the warning. With x = 1.25, |1 − 1.25| = 0.25
            // ≥ 0.1, so the warning is shown. With x = 1.05 and y = 1.0, both deviations stay
            // under 0.1 and nothing is shown. Factors below 1 count the same way: 0.8 gives 0.2.
            return Math.Abs(1f - x) >= 0.1f || Math.Abs(1f - y) >= 0.1f;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckAutoScaling()
        {
            var header = string.Format(Translator.Translate("DisplayScalingWarningHeader"));
            uiService.ShowWarning(header, Translator.Translate("DisplayScalingWarningText"));
        }
    }
}
