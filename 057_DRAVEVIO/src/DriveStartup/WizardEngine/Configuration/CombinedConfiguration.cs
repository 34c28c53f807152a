/*
 * Presents several child configurations as one read-only collection of configuration items and
 * forwards their change notifications to its own subscribers. Lookups, Contains and enumeration
 * flatten the children in the order they were added. Add and Remove of a child also attach or
 * detach the forwarding handler. Items added directly go to the first child. Dispose detaches from
 * every child and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DataStructures;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    /// <inheritdoc />
    public class CombinedConfiguration : ICombinedConfiguration
    {
        /// <summary>
        /// Configurations inside this combined configuration
        /// </summary>
        protected IList<IConfiguration> Configs;
        /// <summary>
        /// Backing delegate for ConfigurationChanged, updated lock-free by the event accessors and
        /// invoked by OnChildConfigurationChanged.
        /// </summary>
        private ConfigurationChangedEventHandler _configurationChanged;

        private string _identifier;

        /// <summary>
        /// Constructor
        /// </summary>
        public CombinedConfiguration()
        {
            Configs = new List<IConfiguration>();
            // Subscribing a no-op handler keeps _configurationChanged non-null, so
            // OnChildConfigurationChanged can invoke it without a null check even when nobody else
            // has subscribed.
            ConfigurationChanged += (c) => { };
        }

        /// <inheritdoc/>
        public event ConfigurationChangedEventHandler ConfigurationChanged
        {
            add
            {
                ConfigurationChangedEventHandler initialValue;
                ConfigurationChangedEventHandler combinedValue;
                do
                {
                    // Delegates are immutable, so Combine builds a new list. CompareExchange
                    // installs it only if the field still holds the value read here; if another
                    // thread changed it meanwhile, the loop rereads and retries, so no concurrent
                    // subscription is lost.
                    initialValue = _configurationChanged;
                    combinedValue = (ConfigurationChangedEventHandler) Delegate.Combine(initialValue, value);
                } while (initialValue !=
                         System.Threading.Interlocked.CompareExchange(ref _configurationChanged, combinedValue,
                             initialValue));
            }

            remove
            {
                ConfigurationChangedEventHandler initialValue;
                ConfigurationChangedEventHandler combinedValue;

                do
                {
                    initialValue = _configurationChanged;
                    // Delegate.Remove drops the last matching occurrence of the handler and
                    // returns the list unchanged if the handler is absent; the same
                    // compare-and-retry loop as in add guards against concurrent changes.
                    combinedValue = (ConfigurationChangedEventHandler) Delegate.Remove(initialValue, value);
                } while (initialValue !=
                         System.Threading.Interlocked.CompareExchange(ref _configurationChanged, combinedValue,
                             initialValue));
            }
        }

        /// <inheritdoc />
        public Graph<string> ConfigItemDependencyGraph { set { } }

        /// <inheritdoc />
        public int Count => Configs.Count;

        /// <inheritdoc />
        public string Identyfier
        {
            get => _identifier;
            set => _identifier = value;
        }

        /// <inheritdoc />
        public bool IsReadOnly => true;

        /// <inheritdoc />
        public ConfigurationItem this[string name] => Configs
            .SelectMany(c => c)
            .FirstOrDefault(item => item.Name == name);

        /// <inheritdoc />
        public void Add(IConfiguration configuration)
        {
            // The handler is attached before the child is stored. Adding the same child twice
            // subscribes twice, so each of its changes is forwarded twice.
            configuration.ConfigurationChanged += OnChildConfigurationChanged;

            Configs.Add(configuration);
        }

        /// <inheritdoc />
        public void Add(ConfigurationItem item)
        {
            // Direct items always go into the first child; with no children the list indexer
            // throws ArgumentOutOfRangeException.
            Configs[0].Add(item);
        }

        /// <inheritdoc />
        public void Clear()
        {
            // All is used only to visit every child; the lambda returns true, so it never stops
            // early. The children stay in the list and stay subscribed; only their items are
            // cleared.
            Configs.All(c =>
            {
                c.Clear();
                return true;
            });
        }

        /// <inheritdoc />
        public bool Contains(ConfigurationItem item)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public bool Contains(string name)
        {
            // Children are searched in insertion order; the indexer uses the same order, so with a
            // name present in two children the first child's item is returned.
            return Configs.SelectMany(c => c).Any(item => item.Name == name);
        }

        /// <inheritdoc />
        public void CopyTo(ConfigurationItem[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            foreach (var conf in Configs)
            {
                // Detaching first stops children from calling back into this object; the children
                // themselves are not disposed.
                conf.ConfigurationChanged -= OnChildConfigurationChanged;
            }

            Configs.Clear();
        }

        /// <inheritdoc />
        public IEnumerator<ConfigurationItem> GetEnumerator()
        {
            // SelectMany is lazy, so children added or removed before enumeration starts are
            // reflected.
            return Configs.SelectMany(c => c).GetEnumerator();
        }

        /// <inheritdoc />
        public string GetIfExists(string name)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Configs.SelectMany(c => c).GetEnumerator();
        }

        /// <inheritdoc />
        public void Remove(IConfiguration configuration)
        {
            // Unsubscribing a handler that was never attached is a no-op, so removing an unknown
            // child changes nothing.
            configuration.ConfigurationChanged -= OnChildConfigurationChanged;

            Configs.Remove(configuration);
        }

        /// <inheritdoc />
        public bool Remove(ConfigurationItem item)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public ConfigurationItem Set(string name, string value)
        {
            // Nothing is stored; callers always get null.
            return null;
        }

        /// <inheritdoc />
        public ConfigurationItem Set(string name, string value,
            DRAVEVIO.Model.Configuration.ConfigurationItemValueType valueType)
        {
            return null;
        }

        /// <summary>
        /// To pass changes in child configurations to the listeners of this combined configuration
        /// </summary>
        /// <param name="c">Arguments</param>
        private void OnChildConfigurationChanged(ConfigurationChangedEventArgs c)
        {
            // Runs synchronously on the thread that raised the child's event, passing the child's
            // arguments through unchanged.
            _configurationChanged(c);
        }


        /// <inheritdoc />
        public void UpdateConfiguration(params string[] optionNames)
        {
        }

        /// <inheritdoc />
        public void UpdateStepConfiguration()
        {
        }
    }
}
