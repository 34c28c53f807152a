/*
 * Holds one parameter's descriptive data: its address, description, minimum, maximum, unit and
 * default value as text, plus a display language. Empty is a shared instance with every text field
 * blank and the language set to English.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;

namespace DRAVEVIO.WizardEngine.Api.Configuration
{
    public class ParameterDescription
    {
        public static ParameterDescription Empty = new ParameterDescription
        {
            Address = "",
            Description = "",
            Min = "",
            Max = "",
            Unit = "",
            DefaultValue = "",
            DriveLanguageEnum = DriveLanguageEnum.English,
        };

        public virtual string Address { get; set; }
        public virtual string DefaultValue { get; set; }
        public virtual string Description { get; set; }
        public virtual DriveLanguageEnum DriveLanguageEnum { get; set; }
        public virtual string Max { get; set; }
        public virtual string Min { get; set; }
        public virtual string Unit { get; set; }
    }
}
