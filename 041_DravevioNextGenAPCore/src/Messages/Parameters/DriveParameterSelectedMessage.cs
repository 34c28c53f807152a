namespace Dravevio.NextGenAP.Core.Messages.Parameters;

using global::Core.Lib.BaseClass;

/// <summary>
/// Announces which drive parameter was selected, with an optional bit and the parameter type
/// filter.
/// </summary>
public class DriveParameterSelectedMessage : BaseDriveConnectionMessage
{
    /// <summary>
    /// Selected parameter object
    /// </summary>
    public ParameterDTO Parameter { get; set; }

    /// <summary>
    /// Selected bit (if needed by control)
    /// </summary>
    public int? Bit { get; set; }

    /// <summary>
    /// Type of parameters
    /// </summary>
    public DriveParameterType Type { get; set; }
    
    /// <summary>
    /// Common constructor
    /// </summary>
    /// <param name="channel">Drive channel</param>
    /// <param name="driveNode">Drive node</param>
    /// <param name="parameter">Parameter object</param>
    /// <param name="bit">Selected bit optionall</param>
    /// <param name="type">Parameter types</param>
    public DriveParameterSelectedMessage(int channel, int driveNode, ParameterDTO parameter, int? bit = 0, DriveParameterType type = DriveParameterType.Unknown) : base(channel, driveNode)
    {
        // Bit defaults to 0, not null. A caller must pass null explicitly to mean no bit. Type
        // defaults to Unknown (no type filter).
        this.Parameter = parameter;
        this.Bit = bit;
        this.Type = type;
    }
}
