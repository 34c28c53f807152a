using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Core.Models
{
    /// <summary>
    /// What a drag carries to a drop target: the dragged element. Each kind of element has its
    /// own subclass, so a drop target can tell them apart by the data format.
    /// </summary>
    public abstract class BaseElementDropInfo
    {
        protected BaseElementDropInfo(BaseElement element)
        {
            Element = element;
        }

        public BaseElement Element { get; }
    }
}
