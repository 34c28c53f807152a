/*
 * Shows a single bit of a numeric value as a read-only wizard component built on a
 * BitStatusControl. The Value setter parses incoming text as an integer and takes the bit chosen
 * by Control.BitNuber. The getter reports that bit as "1" or "0" once the control exists, and
 * falls back to the configured value before that. InitializeFromConfig copies the bit index and
 * display name onto the control, and RefreshTranslatedTexts renews the tooltip and label after a
 * language change.
 */
namespace DRAVEVIO.DriveStartup.Components
{
    using DRAVEVIO.DriveStartup.Components.Configs;
    using DRAVEVIO.DriveStartup.Controls;
    using DRAVEVIO.DriveStartup.Controls.BitStatusControls;
    using DRAVEVIO.DriveStartup.Controls.Converters;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
    using DRAVEVIO.DriveStartup.Services;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.WizardEngine.Api.Configuration;
    using System.Linq.Expressions;

    /// <summary>
    /// Bit status component
    /// </summary>
    public class DsBitStatusControl : DsGenericComponent<BitStatusControl, BitStatusComponentConfig>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DsBitStatusControl" /> class.
        /// </summary>
        public DsBitStatusControl()
        {
            Config.Mode = ControlMode.Read;

            // Register mapping
            Mapper.RegisterMapping(() => Control.BitDescription, () => WizardComponent.GetValue<string>(Control.BitDescription, Config.TranslatedDisplayName));
        }

        /// <inheritdoc/>
        public override bool ClearValueAfterDisconnect
        {
            get => true;
        }

        /// <inheritdoc/>
        public override string Value
        {
            get
            {
                if (IsControlCreated)
                {
                    // The getter reports only the displayed bit as "1" or "0", not the whole
                    // integer that was written.
                    return Control.BitValue ? "1" : "0";
                }
                else
                {
                    return (string)GetConfigValue();
                }
            }

            set
            {
                int data;
                if (int.TryParse(value, out data))
                {
                    // Shifts the bit into position zero and masks it; for data 6 (binary 110) and
                    // BitNuber 1, (6 >> 1) & 1 is 1, so the bit is shown as set.
                    Control.BitValue = ((data >> Control.BitNuber) & 1) != 0;
                }
                else
                {
                    // Text that is not an integer, including null or empty text, clears the bit
                    // instead of keeping its previous state.
                    Control.BitValue = false;
                }
            }
        }

        /// <inheritdoc/>
        public override string ConvertValueToControlFormatValue(FormattedValue value)
        {
            return ValueToControlConverter.ConvertToBinary(value);
        }

        /// <inheritdoc/>
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            if (Control == null)
            {
                return;
            }

            // Returns early before the control is created, so the label is set only by
            // InitializeFromConfig at that stage.
            if (!IsControlCreated)
            {
                return;
            }

            Control.Tooltip = TranslatedDescription;
            Control.BitDescription = Config.TranslatedDisplayName;
        }

        /// <inheritdoc/>
        public override void SetValue(ConfigurationItem item)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            // The Value setter reads this index to choose which bit to extract.
            Control.BitNuber = Config.Bit;
            Control.BitDescription = Config.TranslatedDisplayName;
        }
    }
}
