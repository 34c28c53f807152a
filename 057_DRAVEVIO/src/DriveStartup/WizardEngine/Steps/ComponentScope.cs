/*
 * Holds the components of one wizard part in two collections: a list of every registered component
 * in registration order, which enumeration walks, and a dictionary from identifier to component,
 * which every lookup and value method uses. RegisterComponent always adds to the list but adds to
 * the dictionary only when the identifier is non-empty and not yet taken. The first component with
 * a given identifier therefore wins, and later ones stay enumerable but cannot be reached by
 * identifier. Lookups that miss log a warning and return default or an empty string instead of
 * throwing.
 */
using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.Utils;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Represents single part (job) of wizard engine. It can contain own components, controllers, etc.
    /// </summary>
    public class ComponentScope<T> : IComponentScope<T> where T : IWizardComponent
    {
        private readonly List<T> components;

        /// <summary>
        /// Maps wizard component identifiers into instance of component itself
        /// </summary>
        private readonly Dictionary<string, T> mapping;

        /// <summary>
        /// Logger
        /// </summary>
        private readonly IDSLoggerManager logger;

        public ComponentScope(IDSLoggerManager logger)
        {
            this.logger = logger;
            components = new List<T>();
            mapping = new Dictionary<string, T>();
        }

        /// <summary>
        /// Clears scope content.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            components.Clear();
            mapping.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T GetComponent(string componentId)
        {
            T result;

            // On a miss, result stays default(T), which is null for reference types, so callers
            // must check it.
            if (!mapping.TryGetValue(componentId, out result))
            {
                logger.LogWarning("Cannot found component with identifier '{0}'", componentId);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetComponentValue(string componentId)
        {
            T component;
            if (mapping.TryGetValue(componentId, out component))
            {
                return component.Value;
            }
            logger.LogWarning("Cannot found component with identifier '{0}'", componentId);
            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetComponentValueForCfrTable(string componentId)
        {
            if (!mapping.TryGetValue(componentId, out T component))
            {
                logger.LogWarning("Cannot found component with identifier '{0}'", componentId);
                return string.Empty;
            }

            if (component.UseValueInCFRTable)
            {
                // This calls GetComponentValue, which repeats the lookup; the component is already
                // known to exist here.
                return GetComponentValue(componentId);
            }

            return GetComponentValueMeaning(componentId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetComponentValueMeaning(string componentId)
        {
            T component;

            if (!mapping.TryGetValue(componentId, out component))
            {
                logger.LogWarning("Cannot found component with identifier '{0}'", componentId);
                return string.Empty;
            }

            // The meaning falls back in this order: the live control's ValueMeaning once the
            // control is created, then the configuration item's ValueMeaning, then the configured
            // translated default, else an empty string.
            if (component.IsControlCreated)
            {
                return component.ValueMeaning;
            }

            if (component.ConfigurationItem != null)
            {
                return component.ConfigurationItem.ValueMeaning;
            }

            if (component.Config != null)
            {
                return component.Config.TranslatedDefaultValue;
            }

            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterComponent(T component)
        {
            components.Add(component);

            if (string.IsNullOrEmpty(component.Identyfier))
            {
                return;
            }

            // For a duplicate identifier the earlier mapping is kept despite the warning's
            // wording, and the new component is reachable only through enumeration.
            if (mapping.ContainsKey(component.Identyfier))
            {
                logger.LogWarning("Component for identifier '{0}' was already registered, trying to overwrite", component.Identyfier);
                return;
            }
            mapping.Add(component.Identyfier, component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetComponentValue(string componentId, string value)
        {
            T component;
            // A value for an unknown identifier is dropped; the only trace is the warning.
            if (mapping.TryGetValue(componentId, out component))
            {
                component.Value = value;
            }
            else
            {
                logger.LogWarning("Cannot found component with identifier '{0}'", componentId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnRegisterComponent(T component)
        {
            // The dictionary entry is removed by identifier alone, so unregistering a duplicate
            // also removes the mapping of the earlier component that holds the same identifier.
            components.Remove(component);

            if (string.IsNullOrEmpty(component.Identyfier))
            {
                return;
            }

            mapping.Remove(component.Identyfier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration covers every registered component, including those with empty or
            // duplicate identifiers.
            return components.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return components.GetEnumerator();
        }
    }
}
