/*
 * Adapts an external API module to the core module base: each member forwards to the wrapped
 * module, and a returned view is wrapped in an InternalViewProxy. Disposal reaches the module only
 * if it is disposable.
 */
using ExternalApi.Models;
using System;
using ExternalApi.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace ExternalApi.Proxies.Internal
{
    public class InternalModuleProxy : Core.Lib.BaseClass.ModuleBase, IDisposable
    {
        private ExternalApi.Models.ModuleBase _module;

        private bool _disposed;

        /// <summary>
        /// module must not be null, since its ModuleName is read for the base constructor.
        /// </summary>
        public InternalModuleProxy(Unity.IUnityContainer container, ExternalApi.Models.ModuleBase module)
            : base(container, module.ModuleName)
        {
            _module = module;
        }

        public override string SerializedState
        {
            get { return _module.SerializedState; }
        }

        public override bool CanClose()
        {
            return _module.CanClose();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public override void Initialize()
        {
            _module.Initialize();
        }

        public override void ShutDown()
        {
            _module.ShutDown();
        }

        public override Core.Lib.Interface.IView StartUp(string serializedState, ref Func<string> serialize)
        {
            ExternalApi.Interfaces.IView v = _module.StartUp(serializedState, ref serialize);
            // A null view passes through as null instead of being wrapped.
            if (v == null)
                return null;
            return new InternalViewProxy(v);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return here, so the module is disposed at most once.
            if (_disposed)
                return;

            if (disposing && _module != null)
            {
                var disposableObject = _module as IDisposable;
                if (disposableObject != null)
                    disposableObject.Dispose();

                // Forwarding members dereference _module, so they cannot be used after disposal.
                _module = null;
            }

            _disposed = true;
        }
    }
}
