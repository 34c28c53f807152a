/*
 * Models a tree of option values, each with a name, a text value and child values. Building a node
 * sets every child's Parent to that node, so the tree can be walked upward as well as downward.
 * Clone copies the tree recursively, and Empty is a shared node with empty strings and no
 * children.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    public class ConfigurationOptionValue
    {
        
        /// <summary>
        /// Gets empty <see cref="ConfigurationOptionValue"/> value.
        /// </summary>
        public static readonly ConfigurationOptionValue Empty;

        /// <summary>
        /// Runs once before first use, so Empty is ready whenever any member of the class is
        /// accessed.
        /// </summary>
        static ConfigurationOptionValue()
        {
            Empty = new ConfigurationOptionValue(string.Empty, string.Empty, Enumerable.Empty<ConfigurationOptionValue>());
        }

        public ConfigurationOptionValue(string name, string value, IEnumerable<ConfigurationOptionValue> relatedItems)
        {
            Name = name;
            Value = value;
            RelatedItems = relatedItems;
            // If the same child is passed to a second parent, its Parent is overwritten and points
            // only to the later one.
            relatedItems.ForEach(d => d.Parent = this);
        }

        public string Name
        {
            get;
            private set;
        }

        public ConfigurationOptionValue Parent
        {
            get;
            internal set;
        }

        public IEnumerable<ConfigurationOptionValue> RelatedItems
        {
            get;
            private set;
        }

        public bool RemoveIfEmpty
        {
            get;
            set;
        }

        public string Unit
        {
            get;
            set;
        }

        public string Value
        {
            get;
            private set;
        }

        public string ValueMeaning
        {
            get;
            set;
        }



        /// <summary>
        /// Deep copy: each child is cloned first, then the new node's constructor sets their Parent
        /// to the copy. Only Name, Value and RemoveIfEmpty carry over, so Unit and ValueMeaning are
        /// null on the clone, and its own Parent is null.
        /// </summary>
        public virtual ConfigurationOptionValue Clone()
        {
            List<ConfigurationOptionValue> clonedChilds;
            clonedChilds = new List<ConfigurationOptionValue>();
            RelatedItems.ForEach(x => clonedChilds.Add(x.Clone()));
            ConfigurationOptionValue retval = new ConfigurationOptionValue(this.Name, this.Value, clonedChilds);
            retval.RemoveIfEmpty = this.RemoveIfEmpty;
            return retval;
        }

        public override string ToString()
        {
            // A value named Speed holding 100 prints as "Speed=100".
            return string.Format("{0}={1}", Name, Value);
        }

    }
}
