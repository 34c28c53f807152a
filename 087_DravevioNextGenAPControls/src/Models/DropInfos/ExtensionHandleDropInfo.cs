using System.Windows;

using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    /// <summary>
    /// Contains information about an extension handle drop operation.
    /// </summary>
    public class ExtensionHandleDropInfo : BaseElementDropInfo
    {
        public ExtensionHandleDropInfo(BaseElement element) : base(element)
        {
        }
    }
}
