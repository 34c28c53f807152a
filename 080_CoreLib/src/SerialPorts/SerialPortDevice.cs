/*
 * Holds read-only facts about a device reached through a ComPort: its type, software, control
 * board, node number and optional application and customization identifiers, all fixed at
 * construction.
 */
namespace Core.Lib.SerialPorts;

public class SerialPortDevice
{
    /// <summary>
    /// Delegates with DeviceNode 0, leaving ApplicationId, InternalApplicationId and
    /// CustomizationPackVersion null.
    /// </summary>
    public SerialPortDevice(ComPort port, string type, string deviceSoftware, string controlBoardType)
        : this(port, type, deviceSoftware, controlBoardType, 0)
    {
    }

    public SerialPortDevice(
        ComPort port,
        string type,
        string deviceSoftware,
        string controlBoardType,
        int deviceNode,
        string applicationId = null,
        string internalApplicationId = null,
        string customizationPackVersion = null)
    {
        // The deviceSoftware argument is stored as SystemSoftware and type as DeviceType.
        SystemSoftware = deviceSoftware;
        ApplicationId = applicationId;
        ControlBoardType = controlBoardType;
        DeviceNode = deviceNode;
        InternalApplicationId = internalApplicationId;
        CustomizationPackVersion = customizationPackVersion;
        Port = port;
        DeviceType = type;
    }

    /// <summary>
    /// Shared placeholder bound to ComPort.Empty, so its Port fails ComPort.IsNullOrInvalid.
    /// </summary>
    public static SerialPortDevice Empty { get; } =
        new(ComPort.Empty, "EmptyString", string.Empty, string.Empty);

    public string ApplicationId { get; }

    public string ControlBoardType { get; }

    public string CustomizationPackVersion { get; }

    public int DeviceNode { get; }

    public string DeviceType { get; }

    public string InternalApplicationId { get; }

    public ComPort Port { get; }

    public string SystemSoftware { get; }
}
