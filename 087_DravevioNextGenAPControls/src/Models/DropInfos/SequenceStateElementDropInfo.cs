using System.Windows;

using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    /// <summary>
    /// Contains information about a sequence state drop operation.
    /// </summary>
    public class SequenceStateElementDropInfo : BaseElementDropInfo
    {
        public SequenceStateElementDropInfo(BaseElement element) : base(element)
        {
        }
    }
}
