using System;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    /// <summary>
    /// Board setting item.
    /// </summary>
    public class CbsBoardSettingItem : ICloneable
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
        /// Gets or sets the board setting.
        /// </summary>
        /// <value>The board setting.</value>
        public virtual CbsBoardSettingValue BoardSetting { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public virtual string Type { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CbsBoardSettingItem"/> class.
        /// </summary>
        public CbsBoardSettingItem()
        {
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
            CbsBoardSettingItem item = new CbsBoardSettingItem();
            // Id and Type are strings, which are immutable, so copying the reference is enough for
            // a deep copy.
            item.Id = this.Id;
            // BoardDescription and BoardSetting are cloned without a null check, so a null in
            // either throws NullReferenceException here; the copy gets its own values rather than
            // sharing the source's.
            item.BoardDescription = (CbsBoardSettingValue)this.BoardDescription.Clone();
            item.BoardSetting = (CbsBoardSettingValue)this.BoardSetting.Clone();
            item.Type = this.Type;

            return item;
        }

        #endregion
    }
}
