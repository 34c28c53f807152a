/*
 * Digital input placeholder: a boolean input slot that starts with no I/O element and can be given
 * a display name when it is created.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public class DigitalInputPlaceholder : BooleanInputPlaceholder
    {
        /// <summary>
        /// The null element and Input type go to BooleanInputPlaceholder, which passes them on to
        /// BlockIoPlaceholder.
        /// </summary>
        public DigitalInputPlaceholder() : base(null, BlockIoPlaceholderType.Input)
        {
        }

        public DigitalInputPlaceholder(string displayName) : this()
        {
            DisplayName = displayName;
        }
    }
}
