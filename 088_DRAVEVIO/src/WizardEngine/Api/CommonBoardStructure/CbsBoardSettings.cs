using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    /// <summary>
    /// Board settings.
    /// </summary>
    public class CbsBoardSettings : ICloneable
    {
        #region Property

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public virtual string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public virtual List<CbsBoardSettingItem> Items { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CbsBoardSettings"/> class.
        /// </summary>
        public CbsBoardSettings()
        {
            // Items starts as an empty list so Clone can call AddRange on a new instance and
            // callers never meet a null list.
            this.Items = new List<CbsBoardSettingItem>();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            // The new instance already holds an empty Items list from its constructor, so items
            // are appended rather than assigned.
            CbsBoardSettings list = new CbsBoardSettings();
            list.Id = this.Id;
            list.Name = this.Name;
            // Each item is cloned so the copy shares no items with the source; a null entry in
            // Items would throw here.
            list.Items.AddRange(Items.Select(x => (CbsBoardSettingItem)x.Clone() ));

            return list;
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Empty.
        /// </summary>
        public static readonly CbsBoardSettings Empty;

        /// <summary>
        /// Initializes the <see cref="CbsBoardSettings"/> class.
        /// </summary>
        static CbsBoardSettings()
        {
            // Empty is one shared instance whose Items list can still be changed, and any change
            // shows up for every caller using Empty.
            Empty = new CbsBoardSettings();
        }
        #endregion
    }
}
