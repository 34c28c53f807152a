/*
 * Groups the display descriptors for a fault log entry: a text ID with one or two format-unit
 * values for each of the base, fbus and aux codes and the three time stamps. Each descriptor class
 * can be built as zero, from values or as a copy, and op_Assign copies fields into an existing
 * instance and returns it. FaultLoggerInterfaceItem owns one descriptor of each kind for its whole
 * life. Getters expose those objects, while setters and op_Assign copy values into them, so no
 * caller object is ever stored. These classes match the event-logger descriptors field for field
 * but are distinct types, so op_Assign cannot mix the two.
 */
using System;
using System.Runtime.InteropServices;

namespace GarrotroCommWrapper
{
/// <summary>
/// Both values are 32-bit and stored unchanged; the parameterless constructor yields an all-zero
/// instance.
/// </summary>
public class BaseCodeInterface
{
    public uint textID;
    public uint formatUnit;

    public BaseCodeInterface(BaseCodeInterface bc)
    {
        formatUnit = bc.formatUnit;
        textID = bc.textID;
    }
    public BaseCodeInterface(uint _textID, uint _formatUnit)
    {
        formatUnit = _formatUnit;
        textID = _textID;
    }
    public BaseCodeInterface()
    {
        formatUnit = 0;
        textID = 0;
    }
    /// <summary>
    /// Copies textID and formatUnit from bc into this object and returns this for chaining; a null
    /// bc throws NullReferenceException.
    /// </summary>
    public BaseCodeInterface op_Assign(BaseCodeInterface bc)
    {
        formatUnit = bc.formatUnit;
        textID = bc.textID;
        return this;
    }
}

public class FbusCodeInterface
{
    public uint textID;
    public uint formatUnit;

    public FbusCodeInterface(FbusCodeInterface fc)
    {
        formatUnit = fc.formatUnit;
        textID = fc.textID;
    }
    public FbusCodeInterface(uint _textID, uint _formatUnit)
    {
        formatUnit = _formatUnit;
        textID = _textID;
    }
    public FbusCodeInterface()
    {
        formatUnit = 0;
        textID = 0;
    }
    public FbusCodeInterface op_Assign(FbusCodeInterface fc)
    {
        formatUnit = fc.formatUnit;
        textID = fc.textID;
        return this;
    }
}

public class AuxCodeInterface
{
    public uint textID;
    public uint formatUnit;

    public AuxCodeInterface(AuxCodeInterface ac)
    {
        formatUnit = ac.formatUnit;
        textID = ac.textID;
    }
    public AuxCodeInterface(uint _textID, uint _formatUnit)
    {
        formatUnit = _formatUnit;
        textID = _textID;
    }
    public AuxCodeInterface()
    {
        formatUnit = 0;
        textID = 0;
    }
    public AuxCodeInterface op_Assign(AuxCodeInterface ac)
    {
        formatUnit = ac.formatUnit;
        textID = ac.textID;
        return this;
    }
}

/// <summary>
/// Holds a text ID with two separate 16-bit format units, one for ticks and one for days.
/// </summary>
public class OnTimeStartInterface
{
    public uint textID;
    public ushort formatUnitTicks;
    public ushort formatUnitDays;

    public OnTimeStartInterface(OnTimeStartInterface ot)
    {
        textID = ot.textID;
        formatUnitTicks = ot.formatUnitTicks;
        formatUnitDays = ot.formatUnitDays;
    }
    public OnTimeStartInterface(uint _textID, ushort _formatUnitTicks, ushort _formatUnitDays)
    {
        textID = _textID;
        formatUnitTicks = _formatUnitTicks;
        formatUnitDays = _formatUnitDays;
    }
    public OnTimeStartInterface()
    {
        textID = 0;
        formatUnitTicks = 0;
        formatUnitDays = 0;
    }
    public OnTimeStartInterface op_Assign(OnTimeStartInterface ot)
    {
        textID = ot.textID;
        formatUnitTicks = ot.formatUnitTicks;
        formatUnitDays = ot.formatUnitDays;
        return this;
    }
}

/// <summary>
/// TimeStartInterface and TimeEndInterface share one layout: a text ID plus format units for a real
/// value and for a date.
/// </summary>
public class TimeStartInterface
{
    public uint textID;
    public ushort formatUnitReal;
    public ushort formatUnitDate;

    public TimeStartInterface(TimeStartInterface ts)
    {
        textID = ts.textID;
        formatUnitReal = ts.formatUnitReal;
        formatUnitDate = ts.formatUnitDate;
    }
    public TimeStartInterface(uint _textID, ushort _formatUnitReal, ushort _formatUnitDate)
    {
        textID = _textID;
        formatUnitReal = _formatUnitReal;
        formatUnitDate = _formatUnitDate;
    }
    public TimeStartInterface()
    {
        textID = 0;
        formatUnitReal = 0;
        formatUnitDate = 0;
    }
    public TimeStartInterface op_Assign(TimeStartInterface ts)
    {
        textID = ts.textID;
        formatUnitReal = ts.formatUnitReal;
        formatUnitDate = ts.formatUnitDate;
        return this;
    }
}

public class TimeEndInterface
{
    public uint textID;
    public ushort formatUnitReal;
    public ushort formatUnitDate;

    public TimeEndInterface(TimeEndInterface te)
    {
        textID = te.textID;
        formatUnitReal = te.formatUnitReal;
        formatUnitDate = te.formatUnitDate;
    }
    public TimeEndInterface(uint _textID, ushort _formatUnitReal, ushort _formatUnitDate)
    {
        textID = _textID;
        formatUnitReal = _formatUnitReal;
        formatUnitDate = _formatUnitDate;
    }
    public TimeEndInterface()
    {
        textID = 0;
        formatUnitReal = 0;
        formatUnitDate = 0;
    }
    public TimeEndInterface op_Assign(TimeEndInterface te)
    {
        textID = te.textID;
        formatUnitReal = te.formatUnitReal;
        formatUnitDate = te.formatUnitDate;
        return this;
    }
}

/// <summary>
/// The readonly fields keep the six descriptor references fixed from construction on; every later
/// change goes through op_Assign on those objects.
/// </summary>
public class FaultLoggerInterfaceItem : IDisposable
{
    private readonly BaseCodeInterface base_code;
    private readonly FbusCodeInterface fbus_code;
    private readonly AuxCodeInterface aux_code;
    private readonly OnTimeStartInterface on_time_start;
    private readonly TimeStartInterface time_start;
    private readonly TimeEndInterface time_end;

    public FaultLoggerInterfaceItem()
    {
        base_code = new BaseCodeInterface();
        fbus_code = new FbusCodeInterface();
        aux_code = new AuxCodeInterface();
        on_time_start = new OnTimeStartInterface();
        time_start = new TimeStartInterface();
        time_end = new TimeEndInterface();
        // The owned descriptors are then reassigned from fresh default instances, so a new item
        // has every textID and format unit at zero.
        TimeEndInterface defaultTimeEnd;
        TimeStartInterface defaultTimeStart;
        OnTimeStartInterface defaultOnTimeStart;
        AuxCodeInterface defaultAuxCode;
        FbusCodeInterface defaultFbusCode;
        BaseCodeInterface defaultBaseCode = new BaseCodeInterface();
        base_code.op_Assign(defaultBaseCode);
        defaultFbusCode = new FbusCodeInterface();
        fbus_code.op_Assign(defaultFbusCode);
        defaultAuxCode = new AuxCodeInterface();
        aux_code.op_Assign(defaultAuxCode);
        defaultOnTimeStart = new OnTimeStartInterface();
        on_time_start.op_Assign(defaultOnTimeStart);
        defaultTimeStart = new TimeStartInterface();
        time_start.op_Assign(defaultTimeStart);
        defaultTimeEnd = new TimeEndInterface();
        time_end.op_Assign(defaultTimeEnd);

    }

    /// <summary>
    /// Copies every descriptor by value, in field order, and returns this for chaining. A null item
    /// throws on its first access before anything changes. Assigning an item to itself leaves the
    /// values unchanged.
    /// </summary>
    public FaultLoggerInterfaceItem op_Assign(FaultLoggerInterfaceItem item)
    {
        base_code.op_Assign(item.base_code);
        fbus_code.op_Assign(item.fbus_code);
        aux_code.op_Assign(item.aux_code);
        on_time_start.op_Assign(item.on_time_start);
        time_start.op_Assign(item.time_start);
        time_end.op_Assign(item.time_end);
        return this;
    }
    /// <summary>
    /// The getter exposes the owned descriptor, so field writes through it alter this item. The
    /// setter copies value in and keeps no reference to it.
    /// </summary>
    public BaseCodeInterface BaseCode
    {
        get
        {
            return base_code;
        }
        set
        {
            base_code.op_Assign(value);
        }
    }
    /// <summary>
    /// Same contract as BaseCode: get shares the owned object, set copies into it.
    /// </summary>
    public FbusCodeInterface FbusCode
    {
        get
        {
            return fbus_code;
        }
        set
        {
            fbus_code.op_Assign(value);
        }
    }
    public AuxCodeInterface AuxCode
    {
        get
        {
            return aux_code;
        }
        set
        {
            aux_code.op_Assign(value);
        }
    }
    public OnTimeStartInterface OnTimeStart
    {
        get
        {
            return on_time_start;
        }
        set
        {
            on_time_start.op_Assign(value);
        }
    }
    public TimeStartInterface TimeStart
    {
        get
        {
            return time_start;
        }
        set
        {
            time_start.op_Assign(value);
        }
    }
    public TimeEndInterface TimeEnd
    {
        get
        {
            return time_end;
        }
        set
        {
            time_end.op_Assign(value);
        }
    }
    /// <summary>
    /// Empty virtual cleanup hook; the attribute makes the flag marshal as a one-byte Boolean.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
    {
    }

    /// <summary>
    /// Calls the hook with true and asks the garbage collector to skip finalization of this object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
}
