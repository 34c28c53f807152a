using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Controls.Options;
using Dravevio.NextGenAP.Controls.Services.Interfaces;
using Dravevio.NextGenAP.Controls.Utils;
using Dravevio.NextGenAP.Controls.ViewModels;
using Dravevio.NextGenAP.Controls.BlockElements.Options;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Core.Domain.Plc;
using Dravevio.NextGenAP.Services.Interfaces;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    /// <summary>
    /// Analog input slot; it inherits all behaviour from NumericInputPlaceholder and adds nothing,
    /// so it exists only to give the slot its own type.
    /// </summary>
    public class AnalogInputPlaceholder : NumericInputPlaceholder
    {
    }
}
