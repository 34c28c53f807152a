using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;

namespace Core.Lib.BaseClass;

/// <summary>
/// Drive reported display type number
/// </summary>
public sealed class ACSX80DisplayFormat
{
    /// <summary>
    /// Private constructor: this class only holds static mapping methods and is never instantiated.
    /// </summary>
    private ACSX80DisplayFormat()
    {
    }

    /// <summary>
    /// Drive parameter raw display format based on its InfoGlobal::DisplayFormat value
    /// </summary>
    /// <param name="par"></param>
    /// <returns></returns>
    public static int GetACSX80DisplayFormat(IDriveParameter par)
    {
        // Decimal has no fixed format number: the format is the decimal count itself, so 3
        // decimals gives format 3, which is why 0-9 is reserved for Decimal.
        if (par.Type == DriveParameterType.Decimal)
        {
            if (par.DisplayDecimals >= 0 && par.DisplayDecimals <= 9)
            {
                return par.DisplayDecimals;
            }
            // A decimal count outside 0-9 would collide with the fixed format numbers from 20
            // upward, so it yields -1 instead of a format.
            return -1;
        }
        // Enum values 101 through 131 are their own display format numbers, so they pass through
        // unchanged; GetType relies on the same identity to map them back.
        if ((int)par.Type >= 101 && (int)par.Type <= 131)
        {
            return (int)par.Type;
        }
        var format = (int)-1;
        switch (par.Type)
        {
            // The bit mask flag picks between two format numbers for the same type; GetType folds
            // both back to Binary, so the flag does not survive a round trip.
            case DriveParameterType.Binary:
                if (par.BitMask)
                {
                    format = 20;
                }
                else
                {
                    format = 22;
                }
                break;
            // Same pairing as Binary: 21 with a bit mask, 23 without, and both map back to Hex.
            case DriveParameterType.Hex:
                if (par.BitMask)
                {
                    format = 21;
                }
                else
                {
                    format = 23;
                }
                break;
            case DriveParameterType.TextList:
                // TextList reuses the 0-9 decimal range, so GetType maps those numbers back to
                // Decimal, not TextList; a count outside 0-9 leaves the format at -1.
                if (par.DisplayDecimals >= 0 && par.DisplayDecimals <= 9)
                {
                    format = par.DisplayDecimals;
                }
                break;
            case DriveParameterType.ParameterIndex:
                format = 29;
                break;
            case DriveParameterType.BitPointer:
                format = 27;
                break;
            case DriveParameterType.ParameterPointer:
                format = 28;
                break;
            case DriveParameterType.Version:
                format = 37;
                break;
            case DriveParameterType.Uint8Mask:
                format = 30;
                break;
            case DriveParameterType.Hex8Mask:
                format = 31;
                break;
            case DriveParameterType.Date:
                format = 40;
                break;
            case DriveParameterType.ParameterIndexAndDataType:
                format = 26;
                break;
            case DriveParameterType.PasscodeMask:
                format = 32;
                break;
            case DriveParameterType.StringASCII:
                format = 34;
                break;
            case DriveParameterType.StringAscii5:
                format = 39;
                break;
            case DriveParameterType.StringUTF8:
                format = 35;
                break;
            case DriveParameterType.ShortStringUTF8:
                format = 36;
                break;
            case DriveParameterType.StringID:
                format = 38;
                break;
            case DriveParameterType.TimeOfDay:
                format = 42;
                break;
            case DriveParameterType.ShortDate:
                format = 41;
                break;
            case DriveParameterType.Duration:
                format = 43;
                break;
            // -1 means the type has no drive display format; callers must check for it before
            // sending the value to a drive.
            default:
                format = -1;
                break;
        }
        return format;
    }
    /// <summary>
    /// Parameter type based on display type number
    /// </summary>
    /// <param name="displayFormat"></param>
    /// <returns></returns>
    public static DriveParameterType GetType(int displayFormat)
    {
        // This is the inverse of GetACSX80DisplayFormat, with the two one-way cases noted there:
        // the bit mask choice and TextList are lost.
        switch (displayFormat)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return DriveParameterType.Decimal;
            case 20:
            case 22:
                return DriveParameterType.Binary;
            case 21:
            case 23:
                return DriveParameterType.Hex;
            case 29:
                return DriveParameterType.ParameterIndex;
            case 27:
                return DriveParameterType.BitPointer;
            case 28:
                return DriveParameterType.ParameterPointer;
            case 37:
                return DriveParameterType.Version;
            case 30:
                return DriveParameterType.Uint8Mask;
            case 31:
                return DriveParameterType.Hex8Mask;
            case 40:
                return DriveParameterType.Date;
            case 26:
                return DriveParameterType.ParameterIndexAndDataType;
            case 32:
                return DriveParameterType.PasscodeMask;
            case 34:
                return DriveParameterType.StringASCII;
            case 39:
                return DriveParameterType.StringAscii5;
            case 35:
                return DriveParameterType.StringUTF8;
            case 36:
                return DriveParameterType.ShortStringUTF8;
            case 38:
                return DriveParameterType.StringID;
            case 42:
                return DriveParameterType.TimeOfDay;
            case 41:
                return DriveParameterType.ShortDate;
            case 43:
                return DriveParameterType.Duration;
            default:
                // 101 + (displayFormat - 101) is just displayFormat. The Enum.IsDefined check
                // stops a gap in the 101-131 range from becoming an undefined enum value; such
                // gaps fall to Unknown.
                if (displayFormat >= 101 && displayFormat <= 131 && Enum.IsDefined(typeof(DriveParameterType), (int)(101 + (displayFormat - 101))))
                {
                    return (DriveParameterType)(101 + (displayFormat - 101));
                }
                else
                {
                    // Unlisted numbers, including -1 and those from 10 to 19, give Unknown rather
                    // than throwing.
                    return DriveParameterType.Unknown;
                }
        }
    }
}
/// <summary>
/// Profile parameter status flags. Defines specific parameter auto-read, write protection
/// and presentation properties.
/// </summary>
public sealed class ACSX80ParameterStatusWord
{
    /// <summary>
    /// Indexed parameter. Index is defined in parameter's ForcedIndex field.
    /// </summary>
    public const uint AT_DEFAULT = 0x01;
    /// <summary>
    /// Parameter is seen as collection of single bits.
    /// </summary>
    public const uint BIT_MASK = 0x02;
    /// <summary>
    /// Parameter can be changed when drive is running.
    /// </summary>
    public const uint CONT_CHANGING = 0x1000;
    /// <summary>
    /// Parameters with this flag will be shown "disabled" in parameter UI.
    /// </summary>
    public const uint DEFAULT_DISABLE = 0x0400;
    /// <summary>
    /// Showing different values in drop-down list box instead of exact value derived from value. 
    /// </summary>
    public const uint DISCRETE_LIST = 0x04;
    /// <summary>
    /// Drive application can hide parameters from UI from user.
    /// </summary>
    public const uint HIDE_UI_H = 0x20;
    /// <summary>
    /// Parameter does not have a value predefined at configuration validation.
    /// </summary>
    public const uint NO_COMPARE = 0x8000;
    /// <summary>
    /// When selected in a drop-down list, a pop-up dialog tells the customer that parameter is not applicable.
    /// </summary>
    public const uint NON_APPLICABLE = 0x80;
    /// <summary>
    /// A special class of parameters whose values are continuously changing.
    /// </summary>
    public const uint SIGNAL = 0x4000;
    /// <summary>
    /// Parameter can be used as source selection.
    /// </summary>
    public const uint SOURCE = 0x0800;
    /// <summary>
    /// Parameter has triggering properties.
    /// </summary>
    public const uint TRIGGER = 0x2000;
    /// <summary>
    /// WP property only. Parameter is write protected by drive.
    /// </summary>
    public const uint WP = 0x08;
    /// <summary>
    /// Parameter can be written when drive remains in runnning mode.
    /// </summary>
    public const uint WP_STARTACT = 0x0200;
    /// <summary>
    /// WP property only. User interface or PC-tool write protection flag.
    /// </summary>
    public const uint WP_UI_H = 0x10;
    /// <summary>
    /// Parameter status is write protected in drive.
    /// Once user changes write protection status to "writable" in drive control panel user iterface,
    /// then write protection  is no longer valid.
    /// </summary>
    public const uint WP0 = 0x40;

    /// <summary>
    /// Holds only flag constants, so it is not meant to be instantiated.
    /// </summary>
    private ACSX80ParameterStatusWord()
    {
    }
}

/// <summary>
/// Each property reads one bit of the heartbeat word by bit position: 0 fault, 1 warning, 2
/// notification, 4 background busy, 5 permanent fault. Bit 3 has no property here.
/// </summary>
public class ACSX80HeartBeatInfo : BitField
{
    /// <summary>
    /// Drive is booting or busy with background housekeeping.
    /// </summary>
    public bool BIT_BackGroundBusy => GetBitStatus(4);

    /// <summary>
    /// Drive tripped to a fault state.
    /// </summary>
    public bool BIT_Fault => GetBitStatus(0);
    /// <summary>
    /// Drive provides information for user.
    /// </summary>
    public bool BIT_Notification => GetBitStatus(2);
    /// <summary>
    /// Permanent fault can be released only by power cycling the drive.
    /// </summary>
    public bool BIT_PermanentFault => GetBitStatus(5);
    /// <summary>
    /// Drive remains operational despite a warning condition.
    /// </summary>
    public bool BIT_Warning => GetBitStatus(1);

    public ACSX80HeartBeatInfo()
    {
    }
}

/// <summary>
/// Holds a drive reply together with the command that produced it, so the reply words can be read
/// in the context of that command.
/// </summary>
public class AdaptiveManagementResp
{
    private AdaptiveManagementCommands _command;
    /// <summary>
    /// Starts as null; Data stays null until a caller assigns it.
    /// </summary>
    private List<ushort> _blockContent;

    public AdaptiveManagementResp()
    {
    }

    /// <summary>
    /// Sent command information
    /// </summary>
    public virtual AdaptiveManagementCommands Command
    {
        get
        {
            return this._command;
        }
        set
        {
            _command = value;
        }
    }

    /// <summary>
    /// Response data
    /// </summary>
    public virtual List<ushort> Data
    {
        get
        {
            return _blockContent;
        }
        set
        {
            _blockContent = value;
        }
    }

}

/// <summary>
/// Plain data holder for one adaptive block pin; it does no scaling or checking of its own.
/// </summary>
public class AdaptivePin
{
    /// <summary>
    /// Stored as ushort, while GetACSX80DisplayFormat returns int and can return -1, so -1 cannot
    /// be stored here without conversion.
    /// </summary>
    private ushort _displayFormat;
    private ushort _pinType;
    private uint _rawValue;
    private AdaptivePinType _type;
    private ushort _unit;
    /// <summary>
    /// Nullable, so a pin that has not been read yet can be told apart from a real value of zero.
    /// </summary>
    private double? _value;

    /// <summary>
    /// Pin display type definition, number comes from drive profile
    /// </summary>
    public ushort DisplayFormat
    {
        get
        {
            return _displayFormat;
        }
        set
        {
            _displayFormat = value;
        }
    }

    /// <summary>
    /// Pin-specific information for external devices (PC-tools, panels..), and used to configure data transmission between other devices.
    /// </summary>
    public ushort PinConnectionType
    {
        get
        {
            return _pinType;
        }
        set
        {
            _pinType = value;
        }
    }

    /// <summary>
    /// Data value as value. "Data" if network type Profinet
    /// </summary>
    public uint RawValue
    {
        get
        {
            return _rawValue;
        }
        set
        {
            _rawValue = value;
        }
    }

    /// <summary>
    /// Type of the pin. Multiple of the same type won't be allowed
    /// </summary>
    public AdaptivePinType Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }
    /// <summary>
    /// Drive unit. Ex: 1553
    /// </summary>
    public ushort Unit
    {
        get
        {
            return _unit;
        }
        set
        {
            _unit = value;
        }
    }
    /// <summary>
    /// Scaled parameter value. If not able to scale, equals to "Raw_value"
    /// </summary>
    public double? Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }
}
/// <summary>
/// Base members return null; derived classes are expected to override them with the real drive
/// traffic, and callers must handle a null result.
/// </summary>
public class AdaptiveProgram
{
    /// <summary>
    /// Method that will query and handle Adaptive block specific pin connections and return a formatted
    /// list of AdaptivePin
    /// </summary>
    /// <param name="queryType">Pin connections needed</param>
    /// <param name="blockID">Specific block id</param>
    /// <returns>List of AdaptivePin</returns>
    public virtual List<AdaptivePin> AdaptiveBlockConnections(AdaptivePinType queryType, uint blockID)
    {
        // The base implementation returns null, not an empty list.
        return null;
    }

    /// <summary>
    /// Write command to the drive and process the response
    /// </summary>
    /// <param name="cmd">Command type</param>
    /// <param name="commandData">Additionnal data in an AC510 slave address</param>
    /// <returns>Response from the drive</returns>
    public virtual AdaptiveManagementResp WriteCommand(AdaptiveManagementCommands cmd, ushort[] commandData)
    {
        // The base implementation sends nothing to the drive and returns null.
        return null;
    }
}
