/*
 * Keeps a name-keyed dictionary of configuration items and exposes it both as a collection and
 * through Set calls that create or update items by name. Changes made through Add, the private
 * indexer setter and Set flow into OnConfigurationChanged, which asks the subclass to initialize
 * the item's owner and then invokes the ConfigurationChanged subscribers. New items come from the
 * injected item factory. Subclasses supply owner initialization and the logic that refreshes the
 * configuration. Clear and Remove change the dictionary without raising the event.
 */
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    public abstract class ConfigurationBase : IConfiguration, ICollection<ConfigurationItem>
    {
        protected readonly IDSLoggerManager m_loggerManager;
        private ConfigurationChangedEventHandler m_ConfigurationChanged;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected ConfigurationBase(IConfigurationItemFactory itemFactory, IDSLoggerManager loggerManager)
        { 
            
                ItemsFactory = itemFactory;
                Items = new Dictionary<string, ConfigurationItem>();
                 m_loggerManager = loggerManager;

            // Starting with a no-op delegate keeps the field non-null, so OnConfigurationChanged
            // can invoke it without a null check; removing subscribers later leaves this no-op in
            // place.
            m_ConfigurationChanged = delegate { };
        }

        public event ConfigurationChangedEventHandler ConfigurationChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                ConfigurationChangedEventHandler lConfigurationChanged;
                ConfigurationChangedEventHandler lOldConfigurationChanged;
                // Lock-free update: the combined delegate is published only if the field still
                // holds the value read at the start of the pass; if another thread swapped it in
                // between, CompareExchange returns that other value and the loop retries with a
                // fresh read.
                do
                {
                    lConfigurationChanged = m_ConfigurationChanged;
                    lOldConfigurationChanged = System.Threading.Interlocked.CompareExchange(ref m_ConfigurationChanged, lConfigurationChanged + value, lConfigurationChanged);
                }

                while (lConfigurationChanged != lOldConfigurationChanged);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                ConfigurationChangedEventHandler lConfigurationChanged;
                ConfigurationChangedEventHandler lOldConfigurationChanged;
                // Same compare-and-swap retry as in add, removing the handler instead of combining
                // it.
                do
                {
                    lConfigurationChanged = m_ConfigurationChanged;
                    lOldConfigurationChanged = System.Threading.Interlocked.CompareExchange(ref m_ConfigurationChanged, lConfigurationChanged - value, lConfigurationChanged);
                }

                while (lConfigurationChanged != lOldConfigurationChanged);
            }
        }

        #region Public Properties

        public int Count
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Items.Count; }
        }

        private string m_Identyfier;
        public string Identyfier
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Identyfier; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Identyfier = value; }
        }

        public bool IsReadOnly
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return false; }
        }

        private Dictionary<string, ConfigurationItem> m_Items;
        protected Dictionary<string, ConfigurationItem> Items
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_Items; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_Items = value; }
        }

        private IConfigurationItemFactory m_ItemsFactory;
        protected IConfigurationItemFactory ItemsFactory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_ItemsFactory; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { m_ItemsFactory = value; }
        }

        /// <summary>
        /// Lookup is by item name; the setter is private, so outside code writes through Add or
        /// Set, and every write through the setter raises ConfigurationChanged.
        /// </summary>
        public ConfigurationItem this[string name]
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return Items.GetValueSafe(name);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                // The entry is stored or replaced before notifying, so handlers already find the
                // new item in the dictionary.
                Items[name] = value;
                OnConfigurationChanged(new ConfigurationChangedEventArgs(value));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// When preserveOwner is false, an item replacing one of the same name inherits the old
        /// item's non-null Owner; for example, adding a new item named X with no owner over an
        /// existing X owned by A leaves the new item owned by A. With preserveOwner true the
        /// incoming item's Owner is kept as given. Either way the item goes through the indexer
        /// setter and raises the event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add(ConfigurationItem item, bool preserveOwner)
        {
            if (item == null) return;

            if (preserveOwner == false)
            {
                ConfigurationItem lItem;
                Items.TryGetValue(item.Name, out lItem);

                // take over the owner of the replaced item
                if (lItem != null && lItem.Owner != null)
                    item.Owner = lItem.Owner;
            }

            this[item.Name] = item;
        }

        /// <summary>
        /// Defaults to inheriting the owner of any item it replaces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add(ConfigurationItem item)
        {
            if (item == null) return;
            Add(item, false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear()
        {
            Items.Clear();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Contains(ConfigurationItem item)
        {
            // Matches by name only, so a different instance with the same name counts as
            // contained; null returns false.
            return item != null && Items.ContainsKey(item.Name);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Contains(string name)
        {
            return Items.ContainsKey(name);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CopyTo(ConfigurationItem[] array, int arrayIndex)
        {
            // Copies a snapshot of the values; the target array must have room from arrayIndex
            // onward, or Array.CopyTo throws.
            Items.Values.ToArray().CopyTo(array, arrayIndex);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerator<ConfigurationItem> GetEnumerator()
        {
            return Items.Values.GetEnumerator();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetIfExists(string name)
        {
            // Returns the stored item's Value for a known name, otherwise null; an existing item
            // whose Value is null also yields null, so callers cannot tell the two cases apart.
            if (Contains(name))
                return this[name].Value;

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Remove(ConfigurationItem item)
        {
            // Removes by name, so any instance with a matching name removes the stored item; no
            // ConfigurationChanged event is raised.
            if (item == null || !Items.ContainsKey(item.Name))
                return false;

            return Items.Remove(item.Name);
        }

        /// <summary>
        /// Updates an existing item in place or creates a new one through the factory, and returns
        /// the stored item in both cases.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConfigurationItem Set(string name, string value, ConfigurationItemValueType valueType)
        {
            {
                ConfigurationItem lConfigurationItem = this[name];

                if (lConfigurationItem != null)
                {
                    // Owner initialization runs even when the value turns out unchanged, and runs
                    // again through OnConfigurationChanged when it did change.
                    InitializeOwner(lConfigurationItem);

                    // An item counts as unchanged only when the type matches and
                    // ValueUtils.CompareValues reports the values equal; a type change alone is
                    // enough to update and notify.
                    if (valueType == lConfigurationItem.ValueType && ValueUtils.CompareValues(lConfigurationItem.Value, value, false))
                        // the value has not changed
                        return lConfigurationItem;

                    lConfigurationItem.Value = value;
                    lConfigurationItem.ValueType = valueType;
                    lConfigurationItem.Downloaded = false; // This is a result of a set, which means value has changed since download or non exist in drive

                    OnConfigurationChanged(new ConfigurationChangedEventArgs(lConfigurationItem));
                }
                else
                {
                    // New items go through Add, which raises the event via the indexer; since no
                    // item of this name is stored, no owner is inherited.
                    lConfigurationItem = ItemsFactory.CreateItem(name, value);
                    lConfigurationItem.ValueType = valueType;

                    Add(lConfigurationItem);
                }

                return lConfigurationItem;
            }
        }

        /// <summary>
        /// Keeps the stored item's ValueType when the name exists; a new item gets the enum's
        /// default value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConfigurationItem Set(string name, string value)
        {
            // restore item type
            ConfigurationItem lConfigurationItem = this[name];
            if (lConfigurationItem != null)
                return Set(name, value, lConfigurationItem.ValueType);

            return Set(name, value, default(ConfigurationItemValueType));
        }


        /// <summary>
        /// Updates the whole configuration, or just the specified parameters.
        /// </summary>
        public abstract void UpdateConfiguration(params string[] optionNames);
      
        public abstract void UpdateStepConfiguration();

        /// <summary>
        /// Called with each item passed to OnConfigurationChanged and with existing items in Set,
        /// so it may run more than once for the same item.
        /// </summary>
        protected abstract void InitializeOwner(ConfigurationItem item);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnConfigurationChanged(ConfigurationChangedEventArgs e)
        {
            // A null argument is ignored, so neither owner initialization nor the subscribers run.
            if (e == null)  return;

            InitializeOwner(e.Item);
            m_ConfigurationChanged(e);
        }

        #endregion
    }
}
