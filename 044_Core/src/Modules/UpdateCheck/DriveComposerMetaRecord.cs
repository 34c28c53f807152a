using System.Collections.Generic;
using System.Xml.Serialization;

namespace Core.Modules.UpdateCheck
{
    /// <summary>
    /// Empty is one shared instance that callers compare by reference, so its Updates list must
    /// stay unfilled.
    /// </summary>
    public class DriveComposerMetaRecord
    {
        /// <summary>
        /// List of updates to be shown.
        /// </summary>
        private List<Update> updates = new List<Update>();


        /// <summary>
        /// Empty drive composer meta data record.
        /// </summary>
        public static DriveComposerMetaRecord Empty { get; } = new DriveComposerMetaRecord();

        public List<Update> Updates => updates;


        [XmlAttribute("version")]
        public string Version { get; set; } = null;
    }
}
