/*
 * Extends Autofac container setup with bulk registration by reflection, named script variables,
 * and resolving types that are not yet registered. Script variables are stored as separate
 * ScriptVariableRegistration components that pair a type with a name. ResolveScriptVariables later
 * collects every such record and resolves each type from the same context. Each named type must
 * therefore be registered before the container is built, either by a RegisterAsScriptVariable
 * overload or elsewhere. Bulk registration scans the loaded assemblies for concrete
 * implementations of T.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

using Autofac;
using Autofac.Builder;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public static class AutofacExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TService DynamicResolve<TService>(this ILifetimeScope container)
        {
            // TService is registered into a new child scope, not the caller's scope. The caller's
            // registry stays unchanged, and SingleInstance shares the object only within that
            // child scope.
            var scope = container.BeginLifetimeScope();
            var builder = new ContainerBuilder();
            builder.RegisterType<TService>().SingleInstance();
            builder.Update(scope.ComponentRegistry);
            return scope.Resolve<TService>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IRegistrationBuilder<T, SimpleActivatorData, SingleRegistrationStyle> RegisterAsScriptVariable<T>(this ContainerBuilder builder, Func<IComponentContext, T> creator, string variableName)
        {
            // The service's registration builder is returned so callers can keep configuring it.
            // The name record below is registered as a separate component.
            var singleRegistration = builder.Register(creator).As<T>().SingleInstance();
            builder.Register(x => new ScriptVariableRegistration() { Type = typeof(T), Name = variableName });
            return singleRegistration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterAsScriptVariable<T>(this ContainerBuilder builder, string variableName)
        {
            var singleRegistration = builder.RegisterType<T>().As<T>().SingleInstance();
            builder.Register(x => new ScriptVariableRegistration() { Type = typeof(T), Name = variableName });
            return singleRegistration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterScriptVariable<T>(this ContainerBuilder builder, string variableName)
        {
            // This adds only the name record. T must be registered elsewhere, or resolving it in
            // ResolveScriptVariables throws.
            builder.Register(x => new ScriptVariableRegistration() { Type = typeof(T), Name = variableName });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTypes<T>(this ContainerBuilder builder, Predicate<Assembly> assmFilter)
        {
            RegisterTypes<T>(builder, assmFilter, t => true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTypes<T>(this ContainerBuilder builder, Predicate<Assembly> assmFilter, Predicate<Type> typeFilter)
        {
            // Keeps one assembly per FullName, the first one listed, so an assembly loaded twice
            // does not register the same types twice.
            var assemblies = AppDomain.CurrentDomain
                .GetAssemblies()
                .Where(assembly => assmFilter(assembly))
                .GroupBy(assembly => assembly.FullName) // workaround: Sometime there are 2 instances of the same assembly in the list. Reference: https://stackoverflow.com/questions/22501536/why-are-there-two-instances-of-a-single-net-assembly-in-the-current-appdomain
                .Select(group => group.First());

            foreach (Assembly assembly in assemblies)
            {
                try
                {
                    Type[] types = assembly.GetExportedTypes();

                    // Only concrete public types that can stand in for T and pass typeFilter are
                    // registered, both as T and as their own type. With SingleInstance, both
                    // lookups give the same object.
                    foreach (Type t in types.Where(t => t.IsAssignableTo<T>() && !t.IsAbstract && typeFilter(t)))
                    {
                        builder.RegisterType(t).As<T>().As(t).SingleInstance().PropertiesAutowired();
                    }
                }
                catch (Exception)
                {
                    // ignore io exceptions if file is used by another process
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTypesFromDRAVEVIOAssemblies<T>(this ContainerBuilder builder, Predicate<Type> typeFilter)
        {
            // The trailing dot makes this a namespace-style prefix: "DRAVEVIO.DriveStartup"
            // passes, but a bare "DRAVEVIO" does not.
            RegisterTypes<T>(builder, assembly => assembly.GetName().Name.StartsWith("DRAVEVIO."), typeFilter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTypesFromDRAVEVIOAssemblies<T>(this ContainerBuilder builder)
        {
            RegisterTypes<T>(builder, assembly => assembly.GetName().Name.StartsWith("DRAVEVIO."));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<ScriptVariable> ResolveScriptVariables(this IComponentContext context)
        {
            // ToList forces every resolve to happen now, so the caller gets fixed instances. Two
            // records with the same name both appear in the result.
            return context
                .Resolve<IEnumerable<ScriptVariableRegistration>>()
                .Select(reg => new ScriptVariable(reg.Name, context.Resolve(reg.Type))) // resolves everything (even not used devices!) and might lead to an exception
                .ToList();
        }
    }
}
