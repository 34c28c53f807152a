/*
 * Registers a parameter comparer and its launcher in the Unity container when the module
 * initializes, and tears the launcher down on shutdown or disposal. Initialize sets the launcher
 * field; ShutDown and Dispose share the same guarded teardown, so either may run first.
 */
using System;
using System.Runtime.CompilerServices;
using Core.Lib.BaseClass;
using Microsoft.Practices.Prism.Modularity;
using DRAVEVIO.ParameterComparer;
using Unity;
using Unity.Lifetime;

namespace ParameterComparerLauncherModule
{
    [Module(ModuleName = "ParameterComparerLauncherModule")]
    public partial class ParameterComparerLauncherModule : ModuleBase, IDisposable
    {
        /// <summary>
        /// Empty, so this module saves no state.
        /// </summary>
        public override string SerializedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanClose()
            => true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (launcher != null)
            {
                // The launcher is shared through the container, so it may already report itself
                // disposed.
                if (!IsLauncherDisposed(launcher))
                {
                    DisposeObject(launcher);
                }
                // Clearing the field makes any later ShutDown or Dispose call do nothing.
                launcher = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            // The hosted comparer and its launcher go into the shell's container, where the step
            // designer and the comparer itself resolve the launcher.
            Container.RegisterType<IParameterComparerModule, ParameterComparerModule>(new ContainerControlledLifetimeManager());
            launcher = Container.Resolve<ParameterComparerLauncher>();
            // Later resolves of IParameterComparerLauncher return this same instance.
            Container.RegisterInstance((IParameterComparerLauncher)launcher);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShutDown()
        {
            if (launcher != null)
            {
                if (!IsLauncherDisposed(launcher))
                {
                    DisposeObject(launcher);
                }
                launcher = null;
            }
        }

        /// <summary>
        /// Both casts throw InvalidCastException if the object lacks the interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLauncherDisposed(object o)
            => ((IParameterComparerLauncher)o).IsDisposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object o)
            => ((IDisposable)o).Dispose();
    }
}
