/*
 * Wraps an existing Parameter with the array of enum values it may take, and can also set its
 * default value as a string.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Parameters
{
  public class EnumParameter : Parameter, IEnumParameter
  {
    private EnumValue[] possibleValues;

    public EnumParameter(Parameter parameter, EnumValue[] possibleValues)
      : base(parameter)
    {
      this.possibleValues = possibleValues;
    }

    /// <summary>
    /// Chains to the two-argument constructor first, so DefaultValue is assigned after the base
    /// state and value array are in place.
    /// </summary>
    public EnumParameter(Parameter parameter, EnumValue[] possibleValues, string defaultValue)
      : this(parameter, possibleValues)
    {
      this.DefaultValue = defaultValue;
    }

    /// <summary>
    /// Reads and writes the stored array reference directly, with no copy or validation.
    /// </summary>
    public EnumValue[] PossibleValues
    {
      get => this.possibleValues;
      set => this.possibleValues = value;
    }
  }
}
