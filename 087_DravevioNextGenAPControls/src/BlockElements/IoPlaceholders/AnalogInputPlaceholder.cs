/*
 * Analog input placeholder: a numeric input slot on a block that starts with no I/O element and
 * can take a display name when it is created.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public class AnalogInputPlaceholder : NumericInputPlaceholder
    {
        /// <summary>
        /// Passes null as the I/O element and Input as the placeholder type, so a new instance
        /// starts unbound.
        /// </summary>
        public AnalogInputPlaceholder() : base(null, BlockIoPlaceholderType.Input)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the display name is set only after the
        /// base setup has run.
        /// </summary>
        public AnalogInputPlaceholder(string displayName) : this()
        {
            DisplayName = displayName;
        }
    }
}
