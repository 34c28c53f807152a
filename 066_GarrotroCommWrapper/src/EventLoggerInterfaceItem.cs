/*
 * Holds, for each part of a logged event, a text identifier paired with one or two format-unit
 * values, and groups six such descriptors into one EventLoggerInterfaceItem. Each small descriptor
 * class can be built as all zero, from explicit values or as a copy of another instance. Its
 * op_Assign copies fields into an existing instance and returns that instance.
 * EventLoggerInterfaceItem owns one descriptor of each kind for its whole life: getters hand out
 * that owned object, while setters and op_Assign copy values into it, so a caller's object is
 * never stored. onTimeStartEvent is a separate ticks-and-days pair built on the same copy pattern.
 */
using System;
using System.Runtime.InteropServices;

namespace GarrotroCommWrapper
{
/// <summary>
/// textID and formatUnit are stored exactly as given; nothing here checks a range or translates a
/// value.
/// </summary>
public class BaseCodeEventInterface
{
    public uint textID;
    public uint formatUnit;

    /// <summary>
    /// Copy constructor; a null bc throws NullReferenceException as soon as bc.formatUnit is read.
    /// </summary>
    public BaseCodeEventInterface(BaseCodeEventInterface bc)
    {
        formatUnit = bc.formatUnit;
        textID = bc.textID;
    }
    public BaseCodeEventInterface(uint _textID, uint _formatUnit)
    {
        formatUnit = _formatUnit;
        textID = _textID;
    }
    public BaseCodeEventInterface()
    {
        formatUnit = 0u;
        textID = 0u;
    }
    /// <summary>
    /// Overwrites both fields from bc in place and returns this, so calls can be chained. Anyone
    /// already holding a reference to this object sees the new values.
    /// </summary>
    public BaseCodeEventInterface op_Assign(BaseCodeEventInterface bc)
    {
        formatUnit = bc.formatUnit;
        textID = bc.textID;
        return this;
    }
}

public class FbusCodeEventInterface
{
    public uint textID;
    public uint formatUnit;

    public FbusCodeEventInterface(FbusCodeEventInterface fc)
    {
        formatUnit = fc.formatUnit;
        textID = fc.textID;
    }
    public FbusCodeEventInterface(uint _textID, uint _formatUnit)
    {
        formatUnit = _formatUnit;
        textID = _textID;
    }
    public FbusCodeEventInterface()
    {
        formatUnit = 0u;
        textID = 0u;
    }
    public FbusCodeEventInterface op_Assign(FbusCodeEventInterface fc)
    {
        formatUnit = fc.formatUnit;
        textID = fc.textID;
        return this;
    }
}

public class AuxCodeEventInterface
{
    public uint textID;
    public uint formatUnit;

    public AuxCodeEventInterface(AuxCodeEventInterface ac)
    {
        formatUnit = ac.formatUnit;
        textID = ac.textID;
    }
    public AuxCodeEventInterface(uint _textID, uint _formatUnit)
    {
        formatUnit = _formatUnit;
        textID = _textID;
    }
    public AuxCodeEventInterface()
    {
        formatUnit = 0u;
        textID = 0u;
    }
    public AuxCodeEventInterface op_Assign(AuxCodeEventInterface ac)
    {
        formatUnit = ac.formatUnit;
        textID = ac.textID;
        return this;
    }
}

/// <summary>
/// Unlike the code descriptors, the format unit is split into two 16-bit values, one for ticks and
/// one for days, next to a 32-bit text ID.
/// </summary>
public class OnTimeStartEventInterface
{
    public uint textID;
    public ushort formatUnitTicks;
    public ushort formatUnitDays;

    public OnTimeStartEventInterface(OnTimeStartEventInterface ot)
    {
        textID = ot.textID;
        formatUnitTicks = ot.formatUnitTicks;
        formatUnitDays = ot.formatUnitDays;
    }
    public OnTimeStartEventInterface(uint _textID, ushort _formatUnitTicks, ushort _formatUnitDays)
    {
        textID = _textID;
        formatUnitTicks = _formatUnitTicks;
        formatUnitDays = _formatUnitDays;
    }
    public OnTimeStartEventInterface()
    {
        textID = 0;
        formatUnitTicks = 0;
        formatUnitDays = 0;
    }
    public OnTimeStartEventInterface op_Assign(OnTimeStartEventInterface ot)
    {
        textID = ot.textID;
        formatUnitTicks = ot.formatUnitTicks;
        formatUnitDays = ot.formatUnitDays;
        return this;
    }
}

/// <summary>
/// TimeStartEventInterface and TimeEndEventInterface share one layout: a 32-bit text ID plus 16-bit
/// format units for a real value and for a date.
/// </summary>
public class TimeStartEventInterface
{
    public uint textID;
    public ushort formatUnitReal;
    public ushort formatUnitDate;

    public TimeStartEventInterface(TimeStartEventInterface ts)
    {
        textID = ts.textID;
        formatUnitReal = ts.formatUnitReal;
        formatUnitDate = ts.formatUnitDate;
    }
    public TimeStartEventInterface(uint _textID, ushort _formatUnitReal, ushort _formatUnitDate)
    {
        textID = _textID;
        formatUnitReal = _formatUnitReal;
        formatUnitDate = _formatUnitDate;
    }
    public TimeStartEventInterface()
    {
        textID = 0;
        formatUnitReal = 0;
        formatUnitDate = 0;
    }
    public TimeStartEventInterface op_Assign(TimeStartEventInterface ts)
    {
        textID = ts.textID;
        formatUnitReal = ts.formatUnitReal;
        formatUnitDate = ts.formatUnitDate;
        return this;
    }
}

public class TimeEndEventInterface
{
    public uint textID;
    public ushort formatUnitReal;
    public ushort formatUnitDate;

    public TimeEndEventInterface(TimeEndEventInterface te)
    {
        textID = te.textID;
        formatUnitReal = te.formatUnitReal;
        formatUnitDate = te.formatUnitDate;
    }
    public TimeEndEventInterface(uint _textID, ushort _formatUnitReal, ushort _formatUnitDate)
    {
        textID = _textID;
        formatUnitReal = _formatUnitReal;
        formatUnitDate = _formatUnitDate;
    }
    public TimeEndEventInterface()
    {
        textID = 0;
        formatUnitReal = 0;
        formatUnitDate = 0;
    }
    public TimeEndEventInterface op_Assign(TimeEndEventInterface te)
    {
        textID = te.textID;
        formatUnitReal = te.formatUnitReal;
        formatUnitDate = te.formatUnitDate;
        return this;
    }
}

/// <summary>
/// The readonly fields fix each descriptor reference at construction, so every later change reaches
/// the item through op_Assign on the objects it already owns.
/// </summary>
public class EventLoggerInterfaceItem : IDisposable
{
    private readonly BaseCodeEventInterface base_code;
    private readonly FbusCodeEventInterface fbus_code;
    private readonly AuxCodeEventInterface aux_code;
    private readonly OnTimeStartEventInterface on_time_start;
    private readonly TimeStartEventInterface time_start;
    private readonly TimeEndEventInterface time_end;

    public EventLoggerInterfaceItem()
    {
        base_code = new BaseCodeEventInterface();
        fbus_code = new FbusCodeEventInterface();
        aux_code = new AuxCodeEventInterface();
        on_time_start = new OnTimeStartEventInterface();
        time_start = new TimeStartEventInterface();
        time_end = new TimeEndEventInterface();
        // Each owned descriptor is then reassigned from a freshly built default instance; since
        // every default is zero, a new item has every textID and format unit at zero.
        TimeEndEventInterface defaultTimeEnd;
        TimeStartEventInterface defaultTimeStart;
        OnTimeStartEventInterface defaultOnTimeStart;
        AuxCodeEventInterface defaultAuxCode;
        FbusCodeEventInterface defaultFbusCode;
        BaseCodeEventInterface defaultBaseCode = new BaseCodeEventInterface();
        base_code.op_Assign(defaultBaseCode);
        defaultFbusCode = new FbusCodeEventInterface();
        fbus_code.op_Assign(defaultFbusCode);
        defaultAuxCode = new AuxCodeEventInterface();
        aux_code.op_Assign(defaultAuxCode);
        defaultOnTimeStart = new OnTimeStartEventInterface();
        on_time_start.op_Assign(defaultOnTimeStart);
        defaultTimeStart = new TimeStartEventInterface();
        time_start.op_Assign(defaultTimeStart);
        defaultTimeEnd = new TimeEndEventInterface();
        time_end.op_Assign(defaultTimeEnd);
    }
    /// <summary>
    /// Copies values, not references: afterwards this item and item still own distinct descriptors,
    /// so later edits to one do not reach the other. A null item throws on its first field access,
    /// before anything here is changed, and assigning an item to itself leaves every value as it
    /// was.
    /// </summary>
    public EventLoggerInterfaceItem op_Assign(EventLoggerInterfaceItem item)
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
    /// The getter returns the owned descriptor itself, so writing its fields changes this item. The
    /// setter copies value's fields in and keeps no link to value. Setting null throws
    /// NullReferenceException from op_Assign.
    /// </summary>
    public BaseCodeEventInterface BaseCode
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
    public FbusCodeEventInterface FbusCode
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
    public AuxCodeEventInterface AuxCode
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
    public OnTimeStartEventInterface OnTimeStart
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
    public TimeStartEventInterface TimeStart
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
    public TimeEndEventInterface TimeEnd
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
    /// Releases nothing in this class; it is virtual so that a subclass can add cleanup. The
    /// MarshalAs attribute marks the flag to be marshalled as a one-byte Boolean.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
    {
    }

    /// <summary>
    /// Runs the cleanup hook with true, then tells the garbage collector not to finalize this
    /// object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// A bare ticks and days pair with no text ID, using the same constructor set and op_Assign copy as
/// the descriptors above.
/// </summary>
public class onTimeStartEvent
{
    public uint ticks;
    public ushort days;

    public onTimeStartEvent(onTimeStartEvent ot)
    {
        ticks = ot.ticks;
        days = ot.days;
    }
    public onTimeStartEvent(uint _ticks, ushort _days)
    {
        ticks = _ticks;
        days = _days;
    }
    public onTimeStartEvent()
    {
        ticks = 0U;
        days = 0;
    }
    public onTimeStartEvent op_Assign(onTimeStartEvent ot)
    {
        ticks = ot.ticks;
        days = ot.days;
        return this;
    }
}
}
