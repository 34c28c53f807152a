/*
 * Input placeholder for numeric I/O elements, built through the type-only base constructor with
 * Input; it adds no members of its own.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    public class DecreaseInputPlaceholder : BlockIoPlaceholder<NumericIoElement>
    {
        public DecreaseInputPlaceholder() : base(BlockIoPlaceholderType.Input)
        {
        }
    }
}
