/*
 * Declares the parameter editing states and a source item that holds one parameter's definition
 * data, language and state.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    /// <summary>
    /// Released is 0, the default value of the enum type.
    /// </summary>
    public enum ParameterState { Released = 0, Modyfied = 1, Accepted = 2, NotConfigured = 3, Forbidden = 4, GeneratedFromMotorNameplateData = 5 }

    /// <summary>
    /// Represents the source item of a parameter definition.
    /// </summary>
    public interface IParameterSourceItem
    {
        void Accept();

        string Address { get; }

        BitDescription[] BitDescriptions { get; set; }

        string DefaultValue { get; set; }

        DriveLanguageEnum DriveLanguage { get; set; }

        string LanguageId { get; set; }

        string[] GetSubKeys();

        string Max { get; set; }

        string Min { get; set; }

        string Name { get; set; }

        /// <summary>
        /// Read-only link to the parameter object this item describes, while the definition fields
        /// are settable.
        /// </summary>
        IParameter Parameter { get; }

        EnumValue[] PossibleValues { get; set; }

        ParameterState State { get; set; }

        string Unit { get; set; }
    }
}
