using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
    public partial class BlockElement : BaseElement, ISelectable, IOrdered
    {
    }
}
