/*
 * Binds the proxy to one fixed object, m_target: get, set and serialize calls ignore the component
 * passed in. CanResetValue and ResetValue are inherited and still map the component through
 * GetProxyValue.
 */
namespace DRAVEVIO.WizardEngine.Api.TypeDescriptors
{
    public partial class PropertyDescriptorProxy2 : PropertyDescriptorProxy
    {
        public override object GetValue(object component)
        {
            return m_targetDescr.GetValue(m_target);
        }

        /// <summary>
        /// Writes straight through the wrapped descriptor, without the base class's reflection path
        /// for read-only targets.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            m_targetDescr.SetValue(m_target, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_targetDescr.ShouldSerializeValue(m_target);
        }
    }
}
