/*
 * Describes a serial port by its name, such as COM5, plus a display label; validity and port
 * number are recomputed from the name on each read, and equality matches names ignoring case along
 * with those numbers.
 */
namespace Core.Lib.SerialPorts;

using System;

public class ComPort : IEquatable<ComPort>
{
    public const string SerialPortPrefix = "COM";

    public ComPort()
    {
    }

    public ComPort(string serialPortName, string displayName)
    {
        Name = serialPortName;
        // For example, ("COM3", "USB Serial") gives "USB Serial (COM3)"; the one-argument
        // constructor gives "COM3 (COM3)".
        DisplayName = $"{displayName} ({serialPortName})";
    }

    public ComPort(string serialPortName)
        : this(serialPortName, serialPortName)
    {
    }

    public string DisplayName { get; set; }

    public bool IsValid => !string.IsNullOrEmpty(Name) && Name.Contains(SerialPortPrefix);

    public string Name { get; set; }

    /// <summary>
    /// Strips every "COM" and parses the rest, so "COM12" yields 12; invalid names yield -1.
    /// </summary>
    public int Number => !IsValid
        ? -1
        : int.Parse(Name.Replace(SerialPortPrefix, string.Empty));

    public static bool IsNullOrInvalid(ComPort port)
    {
        // Empty and ImproperType are matched by reference, since the class defines no == operator.
        return (port is null) || (port == Empty) || (port == ImproperType) || !port.IsValid;
    }

    public ComPort Clone()
    {
        return (ComPort)MemberwiseClone();
    }

    public override bool Equals(object obj)
    {
        return obj is ComPort port ? Equals(port) : false;
    }

    public bool Equals(ComPort other)
    {
        if (this == other)
        {
            return true;
        }

        if (other != null)
            return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) && Number.Equals(other.Number);
        else
            return false;
    }

    public override int GetHashCode()
    {
        return Name?.GetHashCode() ?? 0 ^ Number.GetHashCode();
    }

    public static ComPort Empty { get; } = new();
    public static ComPort ImproperType { get; } = new();
}
