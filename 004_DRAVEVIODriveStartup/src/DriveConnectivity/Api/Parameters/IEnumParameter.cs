namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    /// <summary>
    ///     Represents the enumerated drive parameter
    /// </summary>
    public interface IEnumParameter : IParameter
    {
        /// <summary>
        ///     Gets the enumeration values
        /// </summary>
        EnumValue[] PossibleValues { get; }
    }
}
