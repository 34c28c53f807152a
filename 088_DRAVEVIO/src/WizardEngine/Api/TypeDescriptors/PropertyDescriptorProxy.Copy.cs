/*
 * Exposes a property under its own name, m_name, while every other member is forwarded to the
 * wrapped descriptor m_targetDescr. Each call first maps the given component to its invocation
 * target through GetProxyValue, then calls the wrapped descriptor on that object.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DRAVEVIO.WizardEngine.Api.TypeDescriptors
{
    public partial class PropertyDescriptorProxy : PropertyDescriptor
    {
        public override Type ComponentType => m_targetDescr.ComponentType;

        public override bool IsReadOnly => m_targetDescr.IsReadOnly;

        public override string Name => m_name;

        public override Type PropertyType => m_targetDescr.PropertyType;

        public override bool CanResetValue(object component)
        {
            return m_targetDescr.CanResetValue(GetProxyValue(component));
        }

        public override object GetValue(object component)
        {
            return m_targetDescr.GetValue(GetProxyValue(component));
        }

        public override void ResetValue(object component)
        {
            m_targetDescr.ResetValue(GetProxyValue(component));
        }

        public override void SetValue(object component, object value)
        {
            // A read-only wrapped descriptor is bypassed. The value is written through reflection
            // on the public property of the same name on ComponentType.
            if (m_targetDescr.IsReadOnly)
                m_targetDescr.ComponentType.GetProperty(m_targetDescr.Name).SetValue(GetProxyValue(component), value, null);
            else
                m_targetDescr.SetValue(GetProxyValue(component), value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_targetDescr.ShouldSerializeValue(GetProxyValue(component));
        }

        /// <summary>
        /// Resolves the object the wrapped descriptor acts on from the component handed in.
        /// </summary>
        private object GetProxyValue(object c)
        {
            return GetInvocationTarget(ComponentType, c);
        }
    }
}
