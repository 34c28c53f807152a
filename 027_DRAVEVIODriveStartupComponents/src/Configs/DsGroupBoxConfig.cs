/*
 * Holds the settings for a group box component, whose Mode defaults to read-only.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Drawing.Design;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsGroupBoxConfig : ComponentConfig
    {
        #region Diagram Design

        /// <inheritdoc />
        protected internal override bool ShouldSerializeMode() => Mode != DsGroupBoxConfigDefaults.Mode;

        #endregion

        #region DsGroupBoxConfigDefaults

        protected static class DsGroupBoxConfigDefaults
        {
            #region Common

            public const ControlMode Mode = ControlMode.Read;

            #endregion
        }

        #endregion
    }
}
