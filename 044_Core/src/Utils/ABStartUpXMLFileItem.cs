using System.Linq;

namespace Core.Utils
{
    /// <summary>
    /// An item representing one Adaptation Builder startup command from an xml file.
    /// </summary>
    public partial class ABStartUpXMLFileItem
    {
        public ABStartUpXMLFileItem()
        {
            // Every property starts from the values ResetValues assigns, not the type defaults,
            // because the constructor calls it before any caller can set them.
            this.ResetValues();
        }

        public string InstanceIdentifier { get; set; }
        public string ParameterFileOpenLocation { get; set; }
        /// <summary>
        /// ParameterFiles is a single string, so a caller that needs several files has to split it.
        /// </summary>
        public string ParameterFiles { get; set; }
        public string ParameterFileSaveLocation { get; set; }
        public string StartUpMode { get; set; }
        public string TargetDriveId { get; set; }

        /// <summary>
        /// Clears every setting to an empty text, the "not given" state the readers check for.
        /// </summary>
        public void ResetValues()
        {
            InstanceIdentifier = string.Empty;
            ParameterFileOpenLocation = string.Empty;
            ParameterFiles = string.Empty;
            ParameterFileSaveLocation = string.Empty;
            StartUpMode = string.Empty;
            TargetDriveId = string.Empty;
        }
    }
}
