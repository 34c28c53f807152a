using System;
using System.Linq;
using System.Xml.Serialization;

namespace DRAVEVIO.WizardEngine.Api.SelectionLists
{
    using System.Collections.Generic;

    /// <summary>
    /// Generic SelectionListItem.
    /// </summary>
    public class SelectionListItem : ICloneable
    {

        /// <summary>
        /// A single selectionListItem structure that is used within a selection list.
        /// </summary>
        public SelectionListItem()
            : base()
        {
            // Restrictions starts empty rather than null, so Clone can append to it directly.
            this.Restrictions = new List<RestrictionItem>();
        }

        /// <summary>
        /// Gets or sets the ID of a selectionListItem.
        /// </summary>
        public virtual string Id { get; set; }

        /// <summary>
        /// Gets or sets the Name of a selectionListItem.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the Restrictions list of a selectionListItem
        /// </summary>
        [XmlArray("Restrictions")]
        [XmlArrayItem("Restriction")]
        public virtual List<RestrictionItem> Restrictions { get; set; }
        

        /// <summary>
        /// Creates a copy of an instance of the SelectionListItem class, cloning each of its restrictions
        /// </summary>
        /// <returns>Returns a copy of an instance of the SelectionListItem class</returns>
        public virtual object Clone() 
        {
            // Id and Name are shared strings, while each restriction is cloned into a new list, so
            // the copy's restrictions can change independently.
            SelectionListItem clone = new SelectionListItem();

            clone.Id = this.Id;
            clone.Name = this.Name;
            
            // A null entry in Restrictions throws here, because Clone is called on every entry.
            clone.Restrictions.AddRange(this.Restrictions.Select(x => (RestrictionItem)x.Clone()));
            
            return clone;
        }
    }
}
