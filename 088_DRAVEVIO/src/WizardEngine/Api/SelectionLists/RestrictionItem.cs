using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DRAVEVIO.WizardEngine.Api.SelectionLists
{
    /// <summary>
    /// Representation of a set of items in a selection list that shall be restricted from showing
    /// </summary>
    public class RestrictionItem : ICloneable
    {
        /// <summary>
        /// Constructs a new instance of RestrictionItem
        /// </summary>
        public RestrictionItem()
        {
            // Items starts as an empty list so that Clone can call AddRange on it. The
            // XmlSerializer can also fill it in place.
            Items = new List<SelectionListItem>();
        }
        
        /// <summary>
        /// Id of the selection list that the restriction applies to
        /// </summary>
        public virtual string ListId { get; set; }
        
        /// <summary>
        /// Restricted items in the selection list.
        /// Not all selection list items has to be a part of a restriction.
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public virtual List<SelectionListItem> Items { get; set; }

        /// <summary>
        /// Make a new clone of the current object
        /// </summary>
        /// <returns>cloned object</returns>
        public virtual object Clone()
        {
            var clone = new RestrictionItem();
            clone.ListId = ListId;
            // Each item is cloned on its own, so changes to the clone's items do not reach the
            // original. This throws if Items was set to null or holds a null entry.
            clone.Items.AddRange(Items.Select((x) => (SelectionListItem)x.Clone()));
            return clone;
        }
    }
}
