using System.Collections.Generic;

namespace LocalizationEditor.Services
{
    public class EventLocalizableItem : LocalizableItem
    {
        #region Properties

        /// <summary>
        /// These lists are not set by the base constructor and stay null until assigned.
        /// </summary>
        public List<Translation> Descriptions { get; set; }

        public List<Translation> Names { get; set; }

        #endregion
    }
}
