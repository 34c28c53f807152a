using System.Windows;

using Dravevio.NextGenAP.Core.Models;

using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    /// <summary>
    /// Contains information about an io element drop operation.
    /// </summary>
    public class IoElementDropInfo : BaseElementDropInfo
    {
        public IoElementDropInfo(BaseElement element) : base(element)
        {
        }
    }
}
