using System;
using System.ComponentModel;
using System.Linq;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// What the proxy wraps: its name and the source descriptor.
    /// </summary>
    public partial class PropertyDescriptorProxy
    {
        private readonly string m_name;

        private readonly PropertyDescriptor m_sourceDescr;

        public PropertyDescriptorProxy(string name, PropertyDescriptor sourceDescr)
            : this(name, sourceDescr, sourceDescr.Attributes.Cast<Attribute>().ToArray())
        {
        }

        public PropertyDescriptorProxy(string name, PropertyDescriptor sourceDescr, Attribute[] attributes)
            : base(name, attributes)
        {
            m_name = name;
            m_sourceDescr = sourceDescr;
        }

        /// <summary>
        /// The object the source descriptor runs against: the instance itself here.
        /// </summary>
        protected virtual object GetInvocationTarget(Type type, object instance)
        {
            return instance;
        }
    }
}
