/*
 * Exposes a drive configuration to Python scripts by forwarding every property, lookup, update and
 * collection member to one wrapped IConfiguration. Event subscriptions pass straight through to
 * the wrapped object and are also recorded in a local delegate, so Dispose can detach exactly the
 * handlers that came through this wrapper. After Dispose the wrapped reference is null, so any
 * later member call throws NullReferenceException.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.Model.Configuration;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    /// <summary>
    /// It is Python API for IConfiguration and represents set of configuration items related to drive.
    /// </summary>
    public class ConfigurationPyApi : IConfiguration, IConfigurationPyApi
    {
        /// <summary>
        /// Set only by the constructor and cleared by Dispose; every member reads it without a null
        /// check.
        /// </summary>
        private IConfiguration _configuration;

        /// <summary>
        /// A null config is accepted here and fails only when a member is first used.
        /// </summary>
        public ConfigurationPyApi(IConfiguration config)
        {
            _configuration = config;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public event ConfigurationChangedEventHandler ConfigurationChanged
        {
            add
            {
                // The wrapped configuration raises the handler itself; the local copy on the next
                // line exists only so Dispose knows what to detach.
                _configuration.ConfigurationChanged += value;
                _configurationChanged += value;
            }

            remove
            {
                // Removing a handler that was never added leaves both delegates unchanged.
                _configuration.ConfigurationChanged -= value;
                _configurationChanged -= value;
            }
        }

        /// <summary>
        /// Script handlers currently hooked to the wrapped configuration through this wrapper.
        /// </summary>
        private ConfigurationChangedEventHandler _configurationChanged;

        /// <summary>
        /// Returns the wrapped object itself, so handlers hooked on it directly are not recorded
        /// here and Dispose will not detach them.
        /// </summary>
        public IConfiguration GetCurrentConfiguration()
        {
            return _configuration;
        }

        public void Dispose()
        {
            // Unhooks script handlers from the wrapped configuration so the wrapper holds no
            // delegates once disposed.
            if (_configuration != null && _configurationChanged != null)
            {
                // One by one: other subscribers may stand between them in the wrapped list.
                foreach (ConfigurationChangedEventHandler handler in _configurationChanged.GetInvocationList())
                {
                    // Each occurrence is removed once: a handler added twice appears twice in the
                    // list, for example [A, A], so two removals take both out.
                    _configuration.ConfigurationChanged -= handler;
                }
            }
            // With both fields null, a second Dispose skips the unhook loop.
            _configuration = null;
            _configurationChanged = null;
            GC.SuppressFinalize(this);
        }

        #region IConfiguration

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public string Identyfier
        {
            get
            {
                return _configuration.Identyfier;
            }

            set
            {
                _configuration.Identyfier = value;
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public ConfigurationItem this[string name] => _configuration[name];

        /// <summary>
        /// Looks up by name; the overload taking a ConfigurationItem tests membership of the item
        /// through the collection interface instead.
        /// </summary>
        public bool Contains(string name)
        {
            return _configuration.Contains(name);
        }

        public string GetIfExists(string name)
        {
            return _configuration.GetIfExists(name);
        }

        public ConfigurationItem Set(string name, string value)
        {
            return _configuration.Set(name, value);
        }

        /// <summary>
        /// Unlike the two-argument overload, this one passes an explicit value type on to the
        /// wrapped object.
        /// </summary>
        public ConfigurationItem Set(string name, string value, ConfigurationItemValueType valueType)
        {
            return _configuration.Set(name, value, valueType);
        }

        /// <summary>
        /// Scripts may pass any number of names, including none, which arrives as an empty array.
        /// </summary>
        public void UpdateConfiguration(params string[] optionNames)
        {
            _configuration.UpdateConfiguration(optionNames);
        }

        public void UpdateStepConfiguration()
        {
            _configuration.UpdateStepConfiguration();
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public int Count => _configuration.Count;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool IsReadOnly => _configuration.IsReadOnly;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public void Add(ConfigurationItem item)
        {
            ((ICollection<ConfigurationItem>)_configuration).Add(item);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public void Clear()
        {
            ((ICollection<ConfigurationItem>)_configuration).Clear();
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool Contains(ConfigurationItem item)
        {
            // The cast selects the collection member; if the wrapped object does not implement
            // that interface, the cast throws InvalidCastException.
            return ((ICollection<ConfigurationItem>)_configuration).Contains(item);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public void CopyTo(ConfigurationItem[] array, int arrayIndex)
        {
            ((ICollection<ConfigurationItem>)_configuration).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool Remove(ConfigurationItem item)
        {
            return ((ICollection<ConfigurationItem>)_configuration).Remove(item);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public IEnumerator<ConfigurationItem> GetEnumerator()
        {
            return ((IEnumerable<ConfigurationItem>)_configuration).GetEnumerator();
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Non-generic enumeration hands out the wrapped generic enumerator, which is also an
            // IEnumerator.
            return ((IEnumerable<ConfigurationItem>)_configuration).GetEnumerator();
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        IEnumerator<ConfigurationItem> IEnumerable<ConfigurationItem>.GetEnumerator()
        {
            // This explicit implementation serves calls made through
            // IEnumerable<ConfigurationItem>, so it runs instead of the public method; both return
            // the wrapped enumerator.
            return ((IEnumerable<ConfigurationItem>)_configuration).GetEnumerator();
        }

        #endregion

    }
}
