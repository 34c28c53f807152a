/*
 * A read-only wizard component that shows an integer as a grid of bit indicators, each bit
 * labelled from the component config. InitializeFromConfig sizes the control and gives each bit
 * its number and name. Any bit missing from the config gets an unknown-index label instead.
 * Display caches a text with one entry per bit, giving its number, value and description, and the
 * value-meaning builders return that cached text. Value is read through the control once it exists
 * and from the config value before that.
 */
namespace DRAVEVIO.DriveStartup.Components
{
    using DRAVEVIO.DriveStartup.Components.Configs;
    using DRAVEVIO.DriveStartup.Components.Configurators;
    using DRAVEVIO.DriveStartup.Controls.BitStatusControls;
    using DRAVEVIO.DriveStartup.Controls.Converters;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
    using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.WizardEngine.Api.Configuration;
    using global::Core.Lib.Extensions;
    using System;
    using System.Linq;

    [ComponentConfigurator(typeof(DsIntStatusControlConfigurator))]
    [ReportElement(WizardReportConstants.Line)]
    [ReportParentElement(WizardReportConstants.Paragraph)]
    public class DsIntStatusControl : DsGenericComponent<IntStatusControl, BitComponentConfig>
    {
        /// <summary>
        /// Text cached by the last Display call; it stays empty until then and is what
        /// ValueMeaningBuilder returns.
        /// </summary>
        private string _valueMeaning;

        public DsIntStatusControl()
        {
            _valueMeaning = string.Empty;
            Config.Mode = ControlMode.Read;
        }


        public override bool ClearValueAfterDisconnect => true;

        public override string Value
        {
            get
            {
                // Before the control is created, the configured value is returned instead.
                return IsControlCreated ? Control.Value.ToString() : (string) GetConfigValue();
            }

            set
            {
                // Text that is not a valid int, such as "abc" or null, sets 0, while "5" sets 5.
                Control.Value = int.TryParse(value, out int newVal) ? newVal : 0;
            }
        }

        public override bool ValueRequired => false;

        public override string ConvertValueToControlFormatValue(FormattedValue value)
        {
            return ValueToControlConverter.ConvertToBinary(value);
        }

        public override void Display()
        {
            base.Display();
            // Recomputed after the base display so it reflects the bits just shown; the builders
            // only return this cached copy.
            _valueMeaning = GetValueMeaning();
        }

        public virtual string FetchTranslatedBitDescription(int bit)
        {
            return Config.FetchTranslatedBitDescription(bit);
        }

        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            if (Control != null)
            {
                Control.Tooltip = TranslatedDescription;
                for (var i = 0; i < Control.BitCount; i++)
                {
                    Control[i].BitDescription = FetchTranslatedBitDescription(i);
                }
            }
        }

        public override void SetValue(ConfigurationItem item)
        {
            // Left intentionally blank since this component gets and sets its value
        }

        public override string TranslatedValueMeaningBuilder(string val)
        {
            // While the component is not displayed this returns empty text, so the cached meaning
            // is not reported.
            return IsDisplayed ? ValueMeaningBuilder(val) : string.Empty;
        }

        public override string ValueMeaningBuilder(string val)
        {
            return _valueMeaning;
        }

        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            // BitCount must be set before SetBitDescriptionsInLoop indexes Control[i] for each
            // bit.
            Control.BitCount = Config.BitCount;
            Control.BitsInColumn = Config.BitsInColumn;
            SetBitDescriptionsInLoop();
        }

        private string GetValueMeaning()
        {
            // Builds one entry per bit index from 0 to BitCount - 1 and passes them with
            // Environment.NewLine to the Concat extension.
            return Enumerable.Range(0, Control.BitCount).Select(Selector).Concat(Environment.NewLine);
        }

        private string GetBitDescription(BitStatusControl c)
        {
            var desc = string.Format(Strings.BitDescriptionFormat, c.BitNuber, c.BitValue);
            // A non-empty description is appended in quotes after the formatted number and value;
            // otherwise only the formatted part is used.
            return string.IsNullOrEmpty(c.BitDescription) ? desc : $"{desc} (\"{c.BitDescription}\")";
        }

        private void SetBitDescriptionsInLoop()
        {
            for (var controlIndex = 0; controlIndex < Config.BitCount; controlIndex++)
            {
                var c = Control[controlIndex];
                // A bit with no config entry keeps its own index and is labelled UnknownIndex
                // followed by that index, so bit 3 gets UnknownIndex plus "3".
                if (!Config.BitDescriptions.Any( item => item.BitNumber == controlIndex))
                {
                    c.BitNuber = controlIndex;
                    c.BitDescription = string.Concat(Strings.UnknownIndex, controlIndex.ToString());
                    continue;
                }

                // If several entries share a bit number, the first one is used.
                var param = Config.BitDescriptions.First( item => item.BitNumber == controlIndex);
                c.BitDescription = param.Name;
                c.BitNuber = param.BitNumber;
            }
        }

        private string Selector(int c)
        {
            return GetBitDescription(Control[c]);
        }
    }

}
