using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements.Options;
using Dravevio.NextGenAP.Controls.Controls.Options;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.Services.Interfaces;
using Dravevio.NextGenAP.Controls.Utils;
using Dravevio.NextGenAP.Controls.ViewModels;
using Dravevio.NextGenAP.Core.Domain.Plc;
using Dravevio.NextGenAP.Services.Interfaces;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    /// <summary>
    /// Increase input slot backed by a NumericIoElement; it declares no members, so the distinct
    /// type is what separates it from other numeric slots.
    /// </summary>
    public class IncreaseInputPlaceholder : BlockIoPlaceholder<NumericIoElement>
    {
    }
}
