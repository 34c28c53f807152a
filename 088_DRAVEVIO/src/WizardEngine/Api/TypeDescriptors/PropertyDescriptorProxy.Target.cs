using System;
using System.ComponentModel;
using System.Linq;

namespace DRAVEVIO.WizardEngine.Api.TypeDescriptors
{
    /// <summary>
    /// What the proxy wraps: a property descriptor and the object it was made for.
    /// </summary>
    public partial class PropertyDescriptorProxy
    {
        protected readonly PropertyDescriptor m_targetDescr;
        protected readonly object m_target;
        protected readonly string m_name;

        public PropertyDescriptorProxy(string name, PropertyDescriptor targetDescr, object target)
            : base(name, targetDescr.Attributes.Cast<Attribute>().ToArray())
        {
            m_name = name;
            m_targetDescr = targetDescr;
            m_target = target;
        }

        /// <summary>
        /// The component itself when it is of the wrapped descriptor's component type, else the
        /// object the proxy was made for.
        /// </summary>
        protected object GetInvocationTarget(Type componentType, object component)
        {
            return componentType.IsInstanceOfType(component) ? component : m_target;
        }
    }
}
