/*
 * Proxy variant whose GetValue, SetValue and ShouldSerializeValue pass the given component
 * straight to the wrapped descriptor, skipping the base class's invocation target mapping and its
 * reflection write on read-only properties; CanResetValue and ResetValue still go through that
 * mapping.
 */
namespace DRAVEVIO.WizardEngine.Api.TypeDescriptors
{
    public class PropertyDescriptorProxy2 : PropertyDescriptorProxy
    {
        public PropertyDescriptorProxy2(string name, System.ComponentModel.PropertyDescriptor targetDescr, object target)
            : base(name, targetDescr, target)
        {
        }

        public override object GetValue(object component)
        {
            return m_targetDescr.GetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            m_targetDescr.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_targetDescr.ShouldSerializeValue(component);
        }
    }
}
