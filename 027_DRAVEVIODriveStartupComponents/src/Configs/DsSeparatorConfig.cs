/*
 * Configures a separator component and declares its defaults: height 1, anchored left and right,
 * static mode. Its serialization checks write Anchor and Mode only when they differ from those
 * defaults.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsSeparatorConfig : ComponentConfig
    {
        #region Default values

        protected static class DsSeparatorConfigDefaults
        {
            public const int Height = 1;
            public const AnchorStyles Anchor = AnchorStyles.Left | AnchorStyles.Right;
            public const ControlMode Mode = ControlMode.Static;
        }

        #endregion

        protected internal override bool ShouldSerializeAnchor()
        {
            // Returns false for exactly Left | Right, so only a different anchor combination is
            // saved.
            return Anchor != (AnchorStyles.Right | AnchorStyles.Left);
        }

        protected internal override bool ShouldSerializeMode()
        {
            // Static is treated as the default, so only other modes are saved.
            return Mode != ControlMode.Static;
        }
    }
}
