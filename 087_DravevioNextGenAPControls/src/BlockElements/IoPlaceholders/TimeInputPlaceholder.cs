/*
 * Numeric input placeholder whose constructor only selects Input through the type-only base
 * constructor; it adds no state or behaviour.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public class TimeInputPlaceholder : BlockIoPlaceholder<NumericIoElement>
    {
        public TimeInputPlaceholder() : base(BlockIoPlaceholderType.Input)
        {
        }
    }
}
