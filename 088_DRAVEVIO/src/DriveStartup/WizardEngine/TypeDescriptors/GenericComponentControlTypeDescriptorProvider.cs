/*
 * Wraps the type descriptors of a parent provider so that each one returned is a
 * GenericComponentTypeDescriptor holding the component config given at construction. Dispose drops
 * that config, and descriptors created afterwards receive null instead.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DRAVEVIO.WizardEngine.Api.TypeDescriptors;

namespace DRAVEVIO.DriveStartup.WizardEngine.TypeDescriptors
{
    public class GenericComponentControlTypeDescriptorProvider :
        TypeDescriptionProvider, IDisposable
    {
        private IComponentConfig _config;

        /// <summary>
        /// Wraps the descriptors of <paramref name="parent"/> with <paramref name="config"/>.
        /// </summary>
        public GenericComponentControlTypeDescriptorProvider(TypeDescriptionProvider parent, IComponentConfig config) : base(parent)
        {
            _config = config;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            _config = null;
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, Object instance)
        {
            // The base call yields the parent's descriptor, which is wrapped rather than replaced.
            return new GenericComponentTypeDescriptor(base.GetTypeDescriptor(objectType, instance), _config);
        }
    }
}
