using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsLabelConfig : ComponentConfig
    {
        protected static class DsLabelConfigDefaults
        {
            public const ControlMode Mode = ControlMode.Write;
        }

        /// <summary>The label's text is set through its value, not taken from a configuration item.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool ManuallyPopulated { get; set; }

        protected internal override bool ShouldSerializeMode()
        {
            // Mode is saved only when it differs from Both, the value DsLabelConfigDefaults.Mode
            // gives for labels.
            return Mode != ControlMode.Write;
        }
    }
}
