/*
 * Output placeholder for boolean I/O elements; its only constructor uses the base overload that
 * takes just the placeholder type, here Output.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public class BooleanOutputPlaceholder : BlockIoPlaceholder<BooleanIoElement>
    {
        public BooleanOutputPlaceholder() : base(BlockIoPlaceholderType.Output)
        {
        }
    }
}
