using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    /// <summary>
    /// Pyhton API for ComponentScope
    /// </summary>
    public class ComponentScopePyApi : IComponentScopePyApi
    {
        /// <summary>
        /// Ds logger manager.
        /// </summary>
        private readonly IDSLoggerManager _loggerManager;

        /// <summary>
        /// Contains components scopes
        /// </summary>
        private readonly IList<IComponentScope<IWizardComponent>> _scopes;

        /// <summary>
        /// The current scope
        /// </summary>
        private IComponentScope<IWizardComponent> _currentScope;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentScopePyApi" /> class.
        /// </summary>
        /// <param name="loggerManager">The LoggerManager.</param>
        public ComponentScopePyApi(IDSLoggerManager loggerManager)
        {
            this._loggerManager = loggerManager;
            this._scopes = new List<IComponentScope<IWizardComponent>>();
            this._currentScope = null;
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public virtual void Dispose()
        {
            // The active scope is emptied first, while it is still referenced. After the list and
            // the reference are cleared it could no longer be reached. Other scopes kept in the
            // list are only forgotten, not emptied.
            Clear();
            this._scopes.Clear();
            this._currentScope = null;
            GC.SuppressFinalize(this);  // no need for finalizer call now
        }

        /// <summary>
        /// Clears the scope.
        /// </summary>
        public void Clear()
        {
            // Only the active scope is emptied; earlier scopes kept in the list are left as they
            // are. With no active scope this does nothing and logs no warning.
            if (this._currentScope != null)
            {
                this._currentScope.Clear();
            }
        }

        /// <summary>
        /// Gets the component from the component store or null if not registered.
        /// </summary>
        /// <param name="componentId">The component ID</param>
        public IWizardComponent GetComponent(string componentId)
        {
            if (this._currentScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    componentId
                });
                return null;
            }
            return this._currentScope.GetComponent(componentId);
        }

        /// <summary>
        /// Gets the value of the component.
        /// </summary>
        /// <param name="componentId">The component ID</param>
        public string GetComponentValue(string componentId)
        {
            if (this._currentScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    componentId
                });
                return string.Empty;
            }
            return this._currentScope.GetComponentValue(componentId);
        }

        /// <summary>
        /// Gets the value of the component converted to string with the validation.
        /// </summary>
        /// <param name="componentId">The destination component ID.</param>
        /// <returns>The value for the CFR table.</returns>
        public string GetComponentValueForCfrTable(string componentId)
        {
            // These three getters share the same fallback. With no active scope each logs the ID
            // and returns an empty string, and every conversion is left to the active scope.
            if (this._currentScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    componentId
                });
                return string.Empty;
            }
            return this._currentScope.GetComponentValueForCfrTable(componentId);
        }

        /// <summary>
        /// Gets the value of the component according to the dictionary.
        /// </summary>
        /// <param name="componentId">The destination component ID.</param>
        /// <returns>The meaning of the value.</returns>
        public string GetComponentValueMeaning(string componentId)
        {
            if (this._currentScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    componentId
                });
                return string.Empty;
            }
            return this._currentScope.GetComponentValueMeaning(componentId);
        }

        /// <summary>
        /// Gets the current component scope.
        /// </summary>
        /// <returns>The current scope</returns>
        public IComponentScope<IWizardComponent> GetCurrentComponentScope()
        {
            // This may return null before any scope has been set, or after disposal. Callers must
            // check for that.
            return this._currentScope;
        }

        /// <summary>
        /// Registers the specified component.
        /// </summary>
        /// <param name="component">The component.</param>
        public void RegisterComponent(IWizardComponent component)
        {
            if (this._currentScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    component.Identyfier
                });
                return;
            }
            this._currentScope.RegisterComponent(component);
        }

        /// <summary>
        /// Sets the component value.
        /// </summary>
        /// <param name="componentId">The component ID</param>
        /// <param name="value">The value of the component.</param>
        public void SetComponentValue(string componentId, string value)
        {
            if (this._currentScope == null)
            {
                // Without an active scope the value is dropped and only a warning is logged.
                // Scripts get no error, so a write made before a scope is set is silently lost.
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    componentId
                });
                return;
            }
            this._currentScope.SetComponentValue(componentId, value);
        }

        /// <summary>
        /// Sets the current component scope.
        /// </summary>
        /// <param name="scope">The scope</param>
        public void SetCurrentComponentScope(IComponentScope<IWizardComponent> scope)
        {
            // Each scope is kept in the list only once. Switching back to an earlier scope
            // therefore never adds a duplicate entry. Passing null is allowed: it is stored once
            // and makes every later call take its no-scope path. The list holds on to every scope
            // ever made current until disposal.
            if (!this._scopes.Contains(scope))
            {
                this._scopes.Add(scope);
            }
            this._currentScope = scope;
        }

        /// <summary>
        /// Unregisters the component.
        /// </summary>
        /// <param name="component">The component.</param>
        public void UnRegisterComponent(IWizardComponent component)
        {
            if (this._currentScope == null)
            {
                // A null component throws when its ID is read, before any warning is written.
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    component.Identyfier
                });
                return;
            }
            this._currentScope.UnRegisterComponent(component);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IWizardComponent> GetEnumerator()
        {
            // Components are listed only from the active scope, never from the other scopes in the
            // list. With no active scope the loop runs over an empty list.
            if (this._currentScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepsNotFound);
                return new List<IWizardComponent>().GetEnumerator();
            }
            return this._currentScope.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (this._currentScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepsNotFound);
                return new List<IWizardComponent>().GetEnumerator();
            }
            return this._currentScope.GetEnumerator();
        }
    }
}
