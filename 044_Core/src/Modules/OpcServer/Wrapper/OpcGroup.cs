/*
 * A node in a tree of OPC groups that fetches its child groups and data items from a server found
 * by walking up the Parent chain. Both are loaded on first access and cached until Clear,
 * ClearChildren or Refresh replaces them. Separate xml fields hold lists set during XML
 * deserialization, and UseSerializedXmlValues copies them into the live fields. Going online marks
 * each item online and subscribes to its Updated event, so item changes are raised again through
 * the group's own Updated event.
 */
using Core.Lib.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Core.Modules.OpcServer.Wrapper
{
    public class OpcGroup : IOpcGroup
    {
        #region Public Methods

        public OpcGroup(string name, OpcGroup parent, ICustomLogger logger)
        {
            Parent = parent;
            this.logger = logger;
            items = new List<IDataItem>();
            itemsLoaded = false;
            Name = name;

            // An empty handler keeps Updated from being null when TriggerUpdateFor invokes it.
            Updated += a => { };
        }

        /// <summary>
        /// Parent, Name and logger stay null here, so GetServer returns null until a Parent is
        /// assigned.
        /// </summary>
        public OpcGroup()
        {
            Updated += a => { };

            items = new List<IDataItem>();
            itemsLoaded = false;
        }

        public event Action<IDataItem> Updated;

        #endregion Public Methods

        #region Protected Fields

        protected IList<IOpcGroup> children;
        protected IList<IDataItem> items;
        protected bool itemsLoaded;
        protected ICustomLogger logger;
        protected IList<OpcGroup> xmlChildren;
        protected IList<DataItem> xmlItems;

        #endregion Protected Fields

        #region Public Properties

        public List<DataItem> _ItemsForSerialization
        {
            // With a server this is a fresh copy of Items. Every item must be a DataItem or the
            // cast throws. Without a server it returns the deserialized list.
            get { return (GetServer() != null) ? new List<DataItem>(Items.Cast<DataItem>().ToList()) : xmlItems as List<DataItem>; }
            set { xmlItems = value; }
        }

        public IList<IOpcGroup> Children
        {
            get
            {
                // Needs a server reachable through Parent. The result is cached even when it is
                // null.
                if (children == null)
                    children = GetServer().GetChildren(this);
                return children;
            }
        }

        [XmlIgnore]
        public int GroupIndex
        {
            get
            {
                try
                {
                    // For example, "12 - Pumps" gives 12. A name without " - " makes IndexOf
                    // return -1, Substring throws, and the catch yields -1.
                    return int.Parse(Name.Substring(0, Name.IndexOf(" - ")));
                }
                catch
                {
                    return -1;
                }
            }
        }

        public List<OpcGroup> GroupsForSerialization
        {
            // Both branches return xmlChildren; with a server the caller gets a copy.
            get { return (GetServer() != null) ? new List<OpcGroup>(xmlChildren) : xmlChildren as List<OpcGroup>; }
            set { xmlChildren = value; }
        }

        public IList<IDataItem> Items
        {
            get
            {
                // Leaves are merged into any items already cached, skipping duplicates. The flag
                // is set even when the server returns null, so no second fetch happens.
                if (!itemsLoaded && GetServer() != null)
                {
                    var leafs = GetServer().GetLeafs(this);
                    if (leafs != null)
                        foreach (var leaf in leafs)
                            if (!items.Contains(leaf))
                                items.Add(leaf);

                    itemsLoaded = true;
                }

                return items;
            }
        }

        public string Name { get; set; }

        public bool OnLine
        {
            get { return onLine; }
            set
            {
                if (onLine == value)
                    return;

                // Going offline marks items offline but leaves the Updated subscriptions in place.
                if (value == false)
                {
                    onLine = false;
                    var e = Items.GetEnumerator();
                    while (e.MoveNext())
                        e.Current.OnLine = false;

                    return;
                }

                onLine = value;

                var enumerator = Items.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    item.OnLine = true;
                    // Taken off first, so going online again after offline keeps one handler.
                    item.Updated -= TriggerUpdateFor;
                    item.Updated += TriggerUpdateFor;
                }
            }
        }

        [XmlIgnore]
        public IOpcGroup Parent { get; set; }

        public IList<IOpcGroup> Path
        {
            get
            {
                var path = new List<IOpcGroup>();
                // Ordered from this group up to the root, with the root last.
                for (IOpcGroup parent = this; parent != null; parent = parent.Parent)
                    path.Add(parent);

                return path;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void Clear()
        {
            ClearChildren();
            // A new empty list plus a cleared flag makes the next Items read fetch from the server
            // again.
            items = new List<IDataItem>();
            itemsLoaded = false;
        }

        public void ClearChildren()
        {
            children = null;
        }

        public IOpcGroup GetChild(string name)
        {
            var children = Children;
            if (children == null)
                return null;

            return children.FirstOrDefault(c => c.Name == name);
        }

        public IDataItem GetItem(string name)
        {
            return Items.FirstOrDefault(i => i.Name == name);
        }

        /// <summary>
        /// Recurses up the Parent chain. A group with no parent returns null unless a subclass
        /// overrides this.
        /// </summary>
        public virtual IOpcServer GetServer()
        {
            var parent = Parent;
            if (parent == null)
                return null;

            return parent.GetServer();
        }

        public IDataItem ItemGet(string opcAddress)
        {
            IDataItem result = null;
            if (string.IsNullOrEmpty(opcAddress))
                return result;

            // Reads the items field directly, so this lookup does not trigger the lazy load in
            // Items.
            foreach (var leaf in items)
                if (leaf.OpcAddress == opcAddress)
                {
                    result = leaf;
                    break;
                }

            if (result != null)
                return result;

            result = (IDataItem)GetServer().GetLeaf(opcAddress);
            // A leaf whose Value is null is neither cached nor returned.
            if (result == null || result.Value == null)
                return null;

            if (!items.Contains(result))
                items.Add(result);

            return result;
        }

        public object[] ReadValues(string[] opcAddresses)
        {
            return (object[])GetServer().ReadValues(opcAddresses, false);
        }

        public void TriggerUpdateFor(IDataItem item)
        {
            Updated(item);
        }

        public void UseSerializedXmlValues()
        {
            // Both xml lists must have been set, or ToList throws on null. itemsLoaded is left
            // unchanged.
            items = xmlItems.ToList().Cast<IDataItem>().ToList();
            children = xmlChildren.ToList().Cast<IOpcGroup>().ToList();
        }
        #endregion Public Methods

        #region Internal Methods

        internal void Refresh()
        {
            // Replaces, rather than merges, the cached children and items.
            children = GetServer().GetChildren(this);
            items = GetServer().GetLeafs(this);
        }

        #endregion Internal Methods

        #region Private Fields

        private bool onLine;

        #endregion Private Fields
    }
}
