/*
 * Extends the base item with a length limit, an enabled flag and a getter-only translation list.
 */
using System.Collections.Generic;

namespace LocalizationEditor.Services
{
    public class ContactInfoLocalizableItem : LocalizableItem
    {
        #region Properties

        public uint MaxLength { get; set; }

        public List<Translation> Texts { get; } = new List<Translation>();

        public bool IsEnabled { get; set; }

        #endregion
    }
}
