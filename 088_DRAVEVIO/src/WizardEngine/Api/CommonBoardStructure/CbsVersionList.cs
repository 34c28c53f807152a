using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    /// <summary>
    /// Version list.
    /// </summary>
    public class CbsVersionList : ICloneable
    {
        #region Property

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public virtual string Id { get; set; }

        /// <summary>
        /// Gets or sets the board description.
        /// </summary>
        /// <value>The board description.</value>
        public virtual CbsBoardSettingValue BoardDescription { get; set; }

        /// <summary>
        /// Gets or sets the type of the cabinet.
        /// </summary>
        /// <value>The type of the cabinet.</value>
        public virtual CbsVersionListCabinetType CabinetType { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        public virtual CbsBoardSettingValue Product { get; set; }

        /// <summary>
        /// Gets or sets the board setting.
        /// </summary>
        /// <value>The board setting.</value>
        public virtual CbsBoardSettingValue BoardSetting { get; set; }

        /// <summary>
        /// Gets or sets the versions.
        /// </summary>
        /// <value>The versions.</value>
        [XmlArray("Versions")]
        [XmlArrayItem("Version")]
        public virtual List<CbsVersionListVersion> Versions { get; set; }

        #endregion

        #region

        /// <summary>
        /// Initializes a new instance of the <see cref="CbsVersionList"/> class.
        /// </summary>
        public CbsVersionList()
        {
            // Versions starts as an empty list so Clone can AddRange into a new instance and an
            // empty version list is never null.
            this.Versions = new List<CbsVersionListVersion>();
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
            // The properties are copied one by one, so a property added later must also be copied
            // here or clones will silently leave it unset.
            CbsVersionList list = new CbsVersionList();
            list.Id = this.Id;
            // Every reference-typed member except Id and Name is cloned without a null check, so a
            // null BoardDescription, CabinetType, Product or BoardSetting throws
            // NullReferenceException here.
            list.BoardDescription = (CbsBoardSettingValue)this.BoardDescription.Clone();
            // CabinetType is cloned rather than shared so that changing the copy's cabinet type
            // leaves the source unchanged.
            list.CabinetType = (CbsVersionListCabinetType)this.CabinetType.Clone();
            list.Name = this.Name;
            list.Product = (CbsBoardSettingValue)this.Product.Clone();
            list.BoardSetting = (CbsBoardSettingValue)this.BoardSetting.Clone();
            // Each version is cloned so the two lists share no entries; a null entry would throw.
            // The order of versions is kept.
            list.Versions.AddRange(Versions.Select(x => (CbsVersionListVersion)x.Clone()));

            return list;
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Empty.
        /// </summary>
        public static readonly CbsVersionList Empty;

        static CbsVersionList()
        {
            // Empty is shared, but its Versions list and properties can still be set, and any
            // change is seen by every user of Empty.
            Empty = new CbsVersionList();
        }
        #endregion
    }
}
