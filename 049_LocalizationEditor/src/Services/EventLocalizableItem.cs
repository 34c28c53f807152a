using System.Collections.Generic;

namespace LocalizationEditor.Services
{
    public class EventLocalizableItem : LocalizableItem
    {
        #region Properties

        /// <summary>
        /// These lists start empty; the mapping file parser fills them in place.
        /// </summary>
        public List<Translation> Descriptions { get; set; } = new List<Translation>();

        public List<Translation> Names { get; set; } = new List<Translation>();

        #endregion
    }
}
