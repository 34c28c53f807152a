using System.Collections.Generic;
using Core.Configuration;

namespace Core.Utils
{
    /// <summary>
    /// Represents the configuration for language mapping used in the drive operations.
    /// </summary>
    public class LanguageMapperConfig : SimpleConfiguration<LanguageMapperConfig>
    {
        /// <summary>
        /// Always non-null after construction, but the setter accepts null.
        /// </summary>
        private List<LanguageMap> _languageMapper;

        public List<LanguageMap> LanguageMapper
        {
            set => _languageMapper = value;
            get => _languageMapper;
        }

        /// <summary>
        /// Starts with an empty list so that a configuration with no entries yields no mappings
        /// rather than a null list.
        /// </summary>
        public LanguageMapperConfig()
        {
            LanguageMapper = new List<LanguageMap>();
        }
    }

    /// <summary>
    /// Represents a mapping between a drive language code and a language code.
    /// </summary>
    public class LanguageMap
    {
        /// <summary>
        /// Drive language number; zero until set.
        /// </summary>
        private int _driveLanguageCode;
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private string _languageCode;

        /// <summary>
        /// Gets or sets the language code of the drive, which defines 
        /// the language configuration for the associated drive.
        /// </summary>
        public int DriveLanguageCode
        {
            set => _driveLanguageCode = value;
            get => _driveLanguageCode;
        }

        /// <summary>
        /// Gets or sets the language code, which specifies the language identifier 
        /// associated with the current context.
        /// </summary>
	    public string LanguageCode
        {
            set => _languageCode = value;
            get => _languageCode;
        }
    }
}
