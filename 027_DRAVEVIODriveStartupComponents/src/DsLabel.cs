/*
 * A read-only, manually populated label component whose value is its text. The text is read from
 * the control once the control is created and from the config value before that. Assigning Value
 * writes the text straight to the control.
 */
namespace DRAVEVIO.DriveStartup.Components
{
    using DRAVEVIO.DriveStartup.Components.Configs;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.WizardEngine.Api.Configuration;

    /// <summary>
    /// Drive Startup implimentation of Label.
    /// </summary>
    public class DsLabel : DsGenericComponent<Forms.Label, DsLabelConfig>
    {
        public DsLabel()
        {
            Config.Mode = ControlMode.Read;
            Config.ManuallyPopulated = true;
        }

        public override string Value
        {
            get => IsControlCreated ? Control.Text : (string)GetConfigValue();

            set => Control.Text = value;
        }

        #region override stuff that we do not need
        /// <summary>
        /// The setter discards every assignment, so this always stays false.
        /// </summary>
        public override bool ValueRequired { get => false; set { } }
        #endregion

        #region Stub for IStepControl interface
        public override void SetValue(ConfigurationItem item)
        {
            // Left blank intentionally.
        }

        #endregion
    }
}
