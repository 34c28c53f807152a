using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    /// <summary>
    /// Utility class that provides methods to check common attributes.
    /// </summary>
    [SuppressMessage("Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies",
        Justification = "This class is going to be used from processes with elevated privileges.")]
    internal class MonCtrlStyleUtils
    {
        #region Internal methods

        /// <summary>
        /// Check if a certain color is fully transparent or not.
        /// A fully transparent color is reported to the user through the message window service.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2004:RemoveCallsToGCKeepAlive",
                Justification = "Our use of GC.KeepAlive consists of a native interop scenario." +
                "For more Info see: http://blogs.msdn.com/b/bclteam/archive/2005/03/15/396452.aspx")]
        internal static bool IsColorTransparent(Color color, Core.Lib.UserControls.MessageWindowServices.IMessageWindowService messageWindowService)
        {
            // check for A equal to zero
            if (color.A == 0)
            {
                // check for R equal to 255
                if (color.R == 255)
                {
                    // check for G equal to 255
                    if (color.G == 255)
                    {
                        // check for B equal to 255
                        if (color.B == 255)
                        {
                            // Reached only for A == 0 with R, G and B all 255, which is exactly
                            // System.Drawing.Color.Transparent; any other zero-alpha colour falls
                            // through and reports false. The dialog is shown before returning, so
                            // callers receive true only after the user has closed it.
                            messageWindowService.ShowDialog(DialogType.Information, new Core.Lib.UserControls.MessageWindowServices.DialogConfiguration(MonitorControl.GetLangString(nameof(CommonStrings.Color_Is_Not_Fully_Transparant_Msg)), "", new Guid(CommonStrings.ED6BD7E0_E8D3_48F7_ADE2_693FD5D4800D), MessageBoxButton.OK));

                            // color is fully transparent
                            return true;
                        }
                    }
                }
            }
            // A non-zero alpha, or a zero alpha with any channel below 255, returns false without
            // using messageWindowService, so the service is touched only on the transparent path.
            return false;
        }
        #endregion
    }
}
