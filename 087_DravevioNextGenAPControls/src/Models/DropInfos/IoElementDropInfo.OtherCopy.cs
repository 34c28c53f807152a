namespace Dravevio.NextGenAP.Controls.Models.DropInfos
{
    using Dravevio.NextGenAP.Core.Models;
    using System.Windows;

    /// <summary>
    /// Class which hold drop information
    /// Since there is different behavior in of drag and drop for IOelement we have extended
    /// the BaseElementDropInfo so we can distinguish it when its time to drag and drop the element
    /// </summary>
    public class IoElementDropInfo : BaseElementDropInfo
    {
    }
}
