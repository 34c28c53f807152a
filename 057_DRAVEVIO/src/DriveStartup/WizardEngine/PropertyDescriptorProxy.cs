using System;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// The proxy that redefines the invocation target.
    /// </summary>
    public partial class PropertyDescriptorProxy : PropertyDescriptor
    {
        #region Interface

        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        /// <value>The name of the member.</value>
        public override string Name
        {
            // Returns the name given to the constructor, which may differ from the source
            // descriptor's name; reflection in SetValue still uses the source name.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_name; }
        }

        /// <summary>
        /// When overridden in a derived class, returns whether resetting an object changes its value.
        /// </summary>
        /// <param name="component">
        /// The component to test for reset capability.
        /// </param>
        /// <returns>
        /// true if resetting the component changes its value; otherwise, false.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool CanResetValue(object component)
        {
            // Every member that takes a component passes it through GetTarget first, so the source
            // descriptor sees the redirected object, not the wizard itself.
            return m_sourceDescr.CanResetValue(this.GetTarget(component));
        }

        /// <summary>
        /// When overridden in a derived class, gets the current value of the property on a component.
        /// </summary>
        /// <param name="component">
        /// The component with the property for which to retrieve the value.
        /// </param>
        /// <returns>
        /// The value of a property for a given component.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object GetValue(object component)
        {
            return m_sourceDescr.GetValue(this.GetTarget(component));
        }

        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">
        /// The component with the property value that is to be reset to the default value.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ResetValue(object component)
        {
            m_sourceDescr.ResetValue(this.GetTarget(component));
        }

        /// <summary>
        /// When overridden in a derived class, sets the value of the component to a different value.
        /// </summary>
        /// <param name="component">
        /// The component with the property value that is to be set.
        /// </param>
        /// <param name="value">
        /// The new value.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetValue(object component, object value)
        {
            // A writable source descriptor is used as it is; only a read-only one falls through to
            // reflection below.
            if (!m_sourceDescr.IsReadOnly)
            {
                m_sourceDescr.SetValue(this.GetTarget(component), value);
                return;
            }

            // Reflection sets the property by name on the redirected target even though the source
            // descriptor reports it read-only. GetProperty returns null when ComponentType has no
            // public property of that name, so this line then throws NullReferenceException. If
            // the property has no public setter, the reflection call throws instead.
            m_sourceDescr.ComponentType.GetProperty(m_sourceDescr.Name).SetValue(this.GetTarget(component), value, null);
        }

        /// <summary>
        /// When overridden in a derived class, determines whether the value of the property needs to be persisted.
        /// </summary>
        /// <param name="component">
        /// The component with the property to be examined for persistence.
        /// </param>
        /// <returns>
        /// true if the property should be persisted; otherwise, false.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ShouldSerializeValue(object component)
        {
            return m_sourceDescr.ShouldSerializeValue(this.GetTarget(component));
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        /// <value>The type of the component.</value>
        /// <returns>
        /// When overridden in a derived class, gets the type of the component this property is bound to.
        /// </returns>
        public override Type ComponentType
        {
            // Reports the source descriptor's component type, which GetTarget also passes as the
            // type used to choose the target.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_sourceDescr.ComponentType; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether this property is read-only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        /// <returns>
        /// true if the property is read-only; otherwise, false.
        /// </returns>
        public override bool IsReadOnly
        {
            // Always reports writable, whatever the source descriptor says, so a property grid
            // offers editing and SetValue takes the reflection path for read-only sources.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets the type of the property.
        /// </summary>
        /// <value>The type of the property.</value>
        /// <returns>
        /// When overridden in a derived class, gets a <see cref="T:System.Type" /> that represents the type of the property.
        /// </returns>
        public override Type PropertyType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_sourceDescr.PropertyType; }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Gets the invocation target.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>The invocation target.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object GetTarget(object component)
        {
            // The component type comes from the source descriptor, so a derived proxy picks the
            // target from where the property was declared, not from the type of the instance
            // passed in.
            return GetInvocationTarget(this.ComponentType, component);
        }

        #endregion
    }
}
