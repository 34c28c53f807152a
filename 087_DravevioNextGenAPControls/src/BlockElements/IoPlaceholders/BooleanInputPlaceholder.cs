/*
 * Abstract base for input placeholders that hold a BooleanIoElement; subclasses choose the element
 * and placeholder type, and this constructor passes both unchanged to BlockIoPlaceholder.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public abstract class BooleanInputPlaceholder : BlockIoPlaceholder<BooleanIoElement>
    {
        protected BooleanInputPlaceholder(BooleanIoElement ioElement, BlockIoPlaceholderType type)
            : base(ioElement, type)
        {
        }
    }
}
