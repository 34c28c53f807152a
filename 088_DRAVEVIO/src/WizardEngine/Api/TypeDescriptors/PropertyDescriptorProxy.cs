using System;
using System.ComponentModel;

namespace DRAVEVIO.WizardEngine.Api.TypeDescriptors
{
    public partial class PropertyDescriptorProxy : PropertyDescriptor
    {
        /// <summary>
        /// Every member forwards to the wrapped descriptor, so the property grid sees the same
        /// name, type and read-only state.
        /// </summary>
        public override Type ComponentType => m_targetDescr.ComponentType;

        public override bool IsReadOnly => m_targetDescr.IsReadOnly;

        public override string Name => m_targetDescr.Name;

        public override Type PropertyType => m_targetDescr.PropertyType;

        /// <summary>
        /// Calls go to the invocation target resolved for the component, not to the component
        /// object itself.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return m_targetDescr.CanResetValue(InvocationTarget(component));
        }

        public override object GetValue(object component)
        {
            return m_targetDescr.GetValue(InvocationTarget(component));
        }

        public override void ResetValue(object component)
        {
            m_targetDescr.ResetValue(InvocationTarget(component));
        }

        public override void SetValue(object component, object value)
        {
            // A read-only wrapped descriptor would not store the value, so reflection sets the
            // property directly; this throws if ComponentType has no public property with that
            // Name.
            if (m_targetDescr.IsReadOnly)
            {
                // there is a problem with  ExpandableObjectConverter. 
                // ExpandableObjectConverter.CreateInstance is called when we  want to expand a property with the type IDriveParameter, but none instance was assinged.  In this case  the targetDesc.IsReadOnly is  true.
                // this implementaton of  PropertyDescriptor.SetValue does not assign value in such case, 
                // but as using of collectionEditor may cause some problem, a call to reflection was created in this case
                m_targetDescr.ComponentType.GetProperty(m_targetDescr.Name).SetValue(InvocationTarget(component), value, null);
            }
            else
            {
                m_targetDescr.SetValue(InvocationTarget(component), value);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_targetDescr.ShouldSerializeValue(InvocationTarget(component));
        }

        /// <summary>
        /// Resolves the object the wrapped descriptor really acts on, based on ComponentType.
        /// </summary>
        private object InvocationTarget(object c)
        {
            return GetInvocationTarget(this.ComponentType, c);
        }
    }
}
