/*
 * Numeric input placeholder with no members beyond a constructor that sets its placeholder type to
 * Input through the type-only base overload.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public class IncreaseInputPlaceholder : BlockIoPlaceholder<NumericIoElement>
    {
        public IncreaseInputPlaceholder() : base(BlockIoPlaceholderType.Input)
        {
        }
    }
}
