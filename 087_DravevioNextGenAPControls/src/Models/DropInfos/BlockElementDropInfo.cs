using System.Windows;

using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    /// <summary>
    /// Contains information about a block drop operation.
    /// </summary>
    public class BlockElementDropInfo : BaseElementDropInfo
    {
        public BlockElementDropInfo(BaseElement element) : base(element)
        {
        }
    }
}
