using System;
using System.Linq;
using System.Xml.Serialization;

namespace DRAVEVIO.WizardEngine.Api.SelectionLists
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines a generic SelectionList
    /// </summary>
    public class SelectionList : ICloneable
    {
        /// <summary>
        /// A single selectionList structure 
        /// </summary>
        public SelectionList()
        {
            // Items starts empty rather than null, so Clone and callers can add without a null
            // check.
            this.Items = new List<SelectionListItem>();
        }

        /// <summary>
        /// Holds an empty Selection List
        /// </summary>
        public static readonly SelectionList Empty = new SelectionList();

        /// <summary>
        /// Gets or sets the id of a selectionList
        /// </summary>
        public virtual string Id { get; set; }

        /// <summary>
        /// Gets or sets the readable name of a selectionList
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the List of items contained in the selection list
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public virtual List<SelectionListItem> Items { get; set; }


        /// <summary>
        /// Creates a copy of a selectionList, cloning each of its items.
        /// </summary>
        /// <returns>Returns a clone of the selectionList</returns>
        public virtual object Clone()
        {
            // Id and Name are strings and are shared, but the Items list and each item in it are
            // new, so editing the clone's items leaves this list unchanged.
            SelectionList clone = new SelectionList();


            clone.Id = this.Id;
            clone.Name = this.Name;
            // A null entry in Items throws here, because Clone is called on every entry.
            clone.Items.AddRange(this.Items.Select(x => (SelectionListItem) x.Clone()));
            
            return clone;
        }
    }
}
