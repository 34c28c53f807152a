/*
 * Lets wizard component properties be read and edited on the component's config or control: the
 * base proxy sends every get, set, reset and serialization check through GetInvocationTarget,
 * which this class overrides.
 */
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Descriptor of the control property. It redefines the invocation target that contains the wizard component control instead of the wizard.
    /// </summary>
    internal class ControlPropertyDescriptorProxy : PropertyDescriptorProxy
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ControlPropertyDescriptorProxy(string name, PropertyDescriptor sourceDescr) : base(name, sourceDescr)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ControlPropertyDescriptorProxy(string name, PropertyDescriptor sourceDescr, Attribute[] attributes) : base(name, sourceDescr, attributes)
        {
        }

        /// <summary>
        /// The type argument is the source descriptor's ComponentType, so it decides which object
        /// behind the component receives the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override object GetInvocationTarget(Type type, object instance)
        {
            // find the component
            IWizardComponent wizardComponent = instance as IWizardComponent;
            // Any instance that is not an IWizardComponent, null included, ends in an
            // ArgumentException.
            if (wizardComponent == null)
                throw new ArgumentException((string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(3688));

            // This is exact type equality, so a descriptor bound to a class that implements
            // IComponentConfig still falls through to Control.
            if (type == typeof(IComponentConfig))
                return wizardComponent.Config;
            return wizardComponent.Control;
        }
    }
}
