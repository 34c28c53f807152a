/*
 * Output placeholder for numeric I/O elements; it differs from BooleanOutputPlaceholder only in
 * its element type argument.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public class NumericOutputPlaceholder : BlockIoPlaceholder<NumericIoElement>
    {
        public NumericOutputPlaceholder() : base(BlockIoPlaceholderType.Output)
        {
        }
    }
}
