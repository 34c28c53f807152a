using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DRAVEVIO.WizardEngine.Api.Steps;

using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.WizardEngine.Steps
{
    /// <summary>
    /// Manger that is responsibled for creating and storing scopes
    /// </summary>
    /// <typeparam name="T">type of IWizardComponent children to manage</typeparam>
    public class ComponentScopeManager<T> : IComponentScopeManager<T> where T : IWizardComponent
    {
        private readonly IDSLoggerManager loggerManager;
        private readonly Dictionary<String, IComponentScope<T>> scopes;

        /// <summary>
        /// Starts with the global scope only, as Reset leaves it.
        /// </summary>
        public ComponentScopeManager(IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            scopes = new Dictionary<String, IComponentScope<T>>();
            Reset();
        }

        /// <summary>
        /// Create a new scope to contain these componentes
        /// </summary>
        public IComponentScope<T> CreateComponentScope(string id)
        {
            // Add throws ArgumentException when the id is already in use, so each id can be
            // created only once until the scopes are cleared.
            ComponentScope<T> scope = new ComponentScope<T>(loggerManager);
            scopes.Add(id, scope);
            return scope;
        }


        /// <summary>
        /// Destroy all scopes and stored components
        /// </summary>
        public void DestroyAll()
        {
            // Unlike Reset, this leaves no "GLOBAL" scope, so Get("GLOBAL") throws until Reset
            // runs.
            scopes.Clear();
        }

        /// <summary>
        /// Gets a scope by id
        /// </summary>
        /// <param name="id">id of the scope to return</param>
        /// <returns>the scope stored under the given id</returns>
        public IComponentScope<T> Get(string id)
        {
            // Throws KeyNotFoundException for an unknown id and ArgumentNullException for a null
            // id.
            return scopes[id];
        }

        /// <summary>
        /// Gets all the scopes it has created. 
        /// Use this if you need to iterate over all the scopes it has created.
        /// </summary>
        /// <returns>list of all scopes it has created</returns>
        public IEnumerable<IComponentScope<T>> GetAllCreated()
        {
            // This is a live view of the dictionary; creating or clearing scopes while iterating
            // it throws.
            return scopes.Values;
        }

        /// <summary>
        /// Reset the manager.  Similar to Destroy All but it re-adds the Global Scope afterwards
        /// </summary>
        public void Reset()
        {
            scopes.Clear();

            ComponentScope<T> globalScope = new ComponentScope<T>(loggerManager);
            // The global scope starts empty; components from the previous global scope are not
            // carried over.
            scopes.Add("GLOBAL", globalScope);

        }
    }
}
