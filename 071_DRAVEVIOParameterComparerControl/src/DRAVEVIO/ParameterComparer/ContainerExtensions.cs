/*
 * Resolves a type through Autofac even if it was never registered. DynamicResolve opens a child
 * lifetime scope and registers the type there as a single instance. It then resolves the type from
 * that scope, so its constructor dependencies come from registrations already present. Each step
 * runs through an internal helper that takes plain object arguments and casts them back to Autofac
 * types.
 */
using Autofac;
using System;

namespace DRAVEVIO.ParameterComparer
{
    public static class ContainerExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Object DynamicResolve(this ILifetimeScope container, Type tService)
        {
            // The same scope supplies the registry to update and the context to resolve from, so
            // both steps must use this one instance.
            ILifetimeScope cut = (ILifetimeScope)CreateChildScope(container);
            var builder = new ContainerBuilder();
            builder.RegisterType(tService).SingleInstance();
            // Update has to run before ResolveService, because resolving a type that is not
            // registered throws ComponentNotRegisteredException.
            UpdateBuilder(builder, GetComponentRegistry(cut));
            return ResolveService(cut, tService);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Object CreateChildScope(object c)
        {
            return (((ILifetimeScope)c).BeginLifetimeScope());
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Object GetComponentRegistry(object c)
        {
            return (((IComponentContext)c).ComponentRegistry);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void UpdateBuilder(object c, object e)
        {
            ((ContainerBuilder)c).Update((Autofac.Core.IComponentRegistry)e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Object ResolveService(object c, System.Type e)
        {
            return (((IComponentContext)c).Resolve(e));
        }
    }
}
