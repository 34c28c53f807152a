using System.ComponentModel.Composition;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements.Options;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.Services.Interfaces;
using Dravevio.NextGenAP.Controls.Utils;
using Dravevio.NextGenAP.Controls.ViewModels;
using Dravevio.NextGenAP.Controls.Controls.Options;
using Dravevio.NextGenAP.Core.Domain.Plc;
using Dravevio.NextGenAP.Services.Interfaces;

namespace Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders
{
    /// <summary>
    /// Boolean output slot holding a BooleanIoElement; everything comes from BlockIoPlaceholder,
    /// and the class exists so outputs get a separate type.
    /// </summary>
    public class BooleanOutputPlaceholder : BlockIoPlaceholder<BooleanIoElement>
    {
    }
}
