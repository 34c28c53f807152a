/*
 * Wraps a bit-status editor control as a configuration component whose value is a 16-bit binary
 * item held as a decimal integer string. Configuration sets the column layout, bit count and
 * per-bit labels. A handler attached in Display and removed in Hide keeps a cached tooltip of the
 * checked bits' labels current and forwards change notifications. That cached text is what
 * ValueMeaningBuilder returns. Incoming items may carry decimal, binary or hexadecimal text and
 * are normalised to decimal before reaching the control.
 */
using System;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Controls.BitStatusControls;
using DRAVEVIO.DriveStartup.Controls.Converters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Converters;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <inheritdoc/>
    [ReportElement("Line")]
    [ReportParentElement("Paragraph")]
    [ComponentConfigurator(typeof(DsBitsEditorConfigurator))]
    public class DsBitsEditor : DsGenericComponent<BitsEditor, BitComponentConfig>
    {
        /// <summary>
        /// Newline-joined labels of checked, non-blank bits; recomputed in Display and on each
        /// control change, and empty until then.
        /// </summary>
        private string valTooltip = string.Empty;

        ///<inheritdoc/>
        public override string Value
        {
            get
            {
                // Before the control exists, the stored config value is returned instead.
                if (IsControlCreated)
                {
                    return Control.Value.ToString();
                }

                return (string)GetConfigValue();
            }

            set
            {
                // Unparseable text, including empty or null, clears all bits to 0 rather than
                // throwing.
                Control.Value = int.TryParse(value, out var parsedValue) ? parsedValue : 0;
            }
        }

        public override ConfigurationItemValueType ValueType => ConfigurationItemValueType.Binary16;

        /// <inheritdoc/>
        public override string ConvertValueToControlFormatValue(FormattedValue value)
        {
            return (string)ValueToControlConverter.ConvertToBinary(value);
        }

        /// <inheritdoc/>
        public override void Display()
        {
            base.Display();

            // Removing before adding keeps repeated Display calls from subscribing the handler
            // more than once.
            Control.ValueChanged -= Control_ValueChanged;
            Control.ValueChanged += Control_ValueChanged;

            // Seeds the cache so the value meaning is right before any bit is toggled.
            valTooltip = GetCurrentTooltip();
        }

        /// <summary>
        /// Fetches the translated bit description for the bit number.
        /// </summary>
        /// <param name="bit">The bit number.</param>
        /// <returns>The translated bit name</returns>
        public virtual string FetchTranslatedBitDescription(int bit)
        {
            return (string)Config.FetchTranslatedBitDescription(bit);
        }

        /// <summary>
        /// Hide the bits status editor component
        /// </summary>
        public override void Hide()
        {
            if (IsControlCreated)
            {
                Control.ValueChanged -= Control_ValueChanged;
            }

            base.Hide();
        }

        /// <summary>
        /// Refresh the bit description and tooltip with current language
        /// </summary>
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            if (!IsControlCreated)
            {
                return;
            }

            Control.Tooltip = TranslatedDescription;

            for (int i = 0; i < Control.BitCount; i++)
            {
                Control[i].Text = FetchTranslatedBitDescription(i);
            }
        }

        /// <inheritdoc/>
        public override void SetValue(ConfigurationItem item)
        {
            if (item == null)
            {
                return;
            }

            // Integer items are tried as decimal first, then binary, then hex, so "1010" becomes
            // decimal 1010 and is never read as binary ten.
            if (item.ValueType == ConfigurationItemValueType.Integer)
            {
                if (int.TryParse(item.Value, out int val))
                {
                    Value = val.ToString();
                    return;
                }

                // It was set in binary
                if (BinaryConverter.TryParseFromBinary(item.Value, out uint bitValue))
                {
                    Value = bitValue.ToString();
                    return;
                }

                // It was set in hexadecimal
                if (HexConverter.TryParseFromHex(item.Value, out uint hexValue))
                {
                    Value = hexValue.ToString();
                    return;
                }
            }

            // Non-integer item types, and integer text no parser accepts, reach the setter
            // unchanged, which turns unparseable text into 0.
            Value = item.Value;
        }

        /// <inheritdoc/>
        public override string TranslatedValueMeaningBuilder(string val)
        {
            // Prefers the cached tooltip while displayed, then the stored item's meaning, then the
            // base builder, since this class's override would only return the cache.
            if (IsDisplayed)
            {
                return ValueMeaningBuilder(val);
            }

            if (ConfigurationItem != null)
            {
                return ConfigurationItem.ValueMeaning;
            }

            return base.ValueMeaningBuilder(val);
        }

        /// <inheritdoc/>
        public override string ValueMeaningBuilder(string val)
        {
            return valTooltip;
        }

        /// <summary>
        /// Initializes the Bit Status Editor component from Config.
        /// </summary>
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();

            Control.BitsInColumn = Config.BitsInColumn;

            Control.BitCount = Config.BitCount;

            using (var en = Config.BitDescriptions.GetEnumerator())
            {
                while (en.MoveNext())
                {
                    var bit = en.Current;
                    // Descriptions numbered outside 0 to BitCount-1 are skipped, which is why
                    // BitCount is assigned before this loop.
                    if (bit.BitNumber > -1 && bit.BitNumber < Control.BitCount)
                    {
                        Control[bit.BitNumber].Text = bit.Name;
                    }
                }
            }
        }

        private void Control_ValueChanged(object sender, EventArgs e)
        {
            // The cache is refreshed before raising the event so listeners reading the meaning see
            // the new bits.
            valTooltip = GetCurrentTooltip();
            OnValueChanged(e);
        }

        private string GetCurrentTooltip()
        {
            // For example, checked bits labelled "Run" and "Fault" give "Run\nFault"; unchecked or
            // blank-labelled bits are left out.
            return StringExtensions.Concat(Control.CheckBoxes.Where(cbx => cbx.Checked && !string.IsNullOrWhiteSpace(cbx.Text)).Select(cbx => cbx.Text), "\n");
        }
    }
}
