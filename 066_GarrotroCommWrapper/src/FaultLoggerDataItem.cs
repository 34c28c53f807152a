/*
 * Stores the values of one logged fault: numeric base, fbus and aux codes, an event type, three
 * time stamps and two growable lists of extra items. The time-stamp and item classes share one
 * pattern: a copy constructor, a field-wise constructor, a zero constructor, and op_Assign, which
 * copies fields into an existing object and returns it. FaultLoggerDataItem owns its three time
 * objects for its whole life and copies into them on set, while the codes and event type are plain
 * numbers. Extra parameter and file-reference items are appended one at a time with AddItem. They
 * are counted, read by index and cleared with ResetExtraItems.
 */
using System;
using System.Runtime.InteropServices;

namespace GarrotroCommWrapper
{
/// <summary>
/// ticks is 32-bit and days is 16-bit; both are kept as given, and nothing converts between them.
/// </summary>
public class onTimeStart
{
    public uint ticks;
    public ushort days;

    public onTimeStart(onTimeStart ot)
    {
        ticks = ot.ticks;
        days = ot.days;
    }
    public onTimeStart(uint _ticks, ushort _days)
    {
        ticks = _ticks;
        days = _days;
    }
    public onTimeStart()
    {
        ticks = 0;
        days = 0;
    }
    public onTimeStart op_Assign(onTimeStart ot)
    {
        ticks = ot.ticks;
        days = ot.days;
        return this;
    }
}

/// <summary>
/// Holds the same ticks and days as onTimeStart plus a 16-bit src value; timeEnd below has an
/// identical layout.
/// </summary>
public class timeStart
{
    public uint ticks;
    public ushort days;
    public ushort src;

    public timeStart(timeStart ts)
    {
        ticks = ts.ticks;
        days = ts.days;
        src = ts.src;
    }
    public timeStart(uint _ticks, ushort _days, ushort _src)
    {
        ticks = _ticks;
        days = _days;
        src = _src;
    }
    public timeStart()
    {
        ticks = 0u;
        days = 0;
        src = 0;
    }
    public timeStart op_Assign(timeStart ts)
    {
        ticks = ts.ticks;
        days = ts.days;
        src = ts.src;
        return this;
    }
}

public class timeEnd
{
    public uint ticks;
    public ushort days;
    public ushort src;

    public timeEnd(timeEnd ts)
    {
        ticks = ts.ticks;
        days = ts.days;
        src = ts.src;
    }
    public timeEnd(uint _ticks, ushort _days, ushort _src)
    {
        ticks = _ticks;
        days = _days;
        src = _src;
    }
    public timeEnd()
    {
        ticks = 0u;
        days = 0;
        src = 0;
    }
    public timeEnd op_Assign(timeEnd ts)
    {
        ticks = ts.ticks;
        days = ts.days;
        src = ts.src;
        return this;
    }
}

/// <summary>
/// One extra parameter: a 16-bit group index and format unit plus 32 bits of data, copied field by
/// field by op_Assign.
/// </summary>
public class ParameterDataItem
{
    public ushort groupIndex;
    public ushort formatUnit;
    public uint data;

    public ParameterDataItem(ParameterDataItem pd)
    {
        groupIndex = pd.groupIndex;
        formatUnit = pd.formatUnit;
        data = pd.data;
    }
    public ParameterDataItem(ushort _groupIndex, ushort _formatUnit, uint _data)
    {
        groupIndex = _groupIndex;
        formatUnit = _formatUnit;
        data = _data;
    }
    public ParameterDataItem()
    {
        groupIndex = 0;
        formatUnit = 0;
        data = 0;
    }
    public ParameterDataItem op_Assign(ParameterDataItem pd)
    {
        groupIndex = pd.groupIndex;
        formatUnit = pd.formatUnit;
        data = pd.data;
        return this;
    }
}

/// <summary>
/// reserved is copied like the other fields, so whatever value it holds travels with every copy.
/// </summary>
public class FileReferenceDataItem
{
    public uint fileRef;
    public ushort textID;

    public uint reserved;

    public FileReferenceDataItem(FileReferenceDataItem pd)
    {
        fileRef = pd.fileRef;
        textID = pd.textID;
        reserved = pd.reserved;
    }
    public FileReferenceDataItem(uint _fileRef, ushort _textID, uint _reserved)
    {
        fileRef = _fileRef;
        textID = _textID;
        reserved = _reserved;
    }
    public FileReferenceDataItem()
    {
        fileRef = 0;
        textID = 0;
        reserved = 0;
    }
    public FileReferenceDataItem op_Assign(FileReferenceDataItem pd)
    {
        fileRef = pd.fileRef;
        textID = pd.textID;
        reserved = pd.reserved;
        return this;
    }
}

public class FaultLoggerDataItem : IDisposable
{
    private ushort base_code;
    private ushort fbus_code;
    private uint aux_code;
    private readonly onTimeStart on_time_start;
    private readonly timeStart time_start;
    private readonly timeEnd time_end;
    private uint eventType;
    /// <summary>
    /// Both lists start as empty arrays, never null, so a new item reports zero extra items, and
    /// AddItem replaces each array with a longer one.
    /// </summary>
    private ParameterDataItem[] parameterItemList;
    private FileReferenceDataItem[] referenceItemList;

        /// <summary>
        /// Copies the codes, event type and three time stamps by value into newly owned objects.
        /// The copy starts with both extra-item lists empty, so items added to the source are not
        /// carried over.
        /// </summary>
        public FaultLoggerDataItem(FaultLoggerDataItem faultLoggerDataItem)
    {
        on_time_start = new onTimeStart();
        time_start = new timeStart();
        time_end = new timeEnd();
        base_code = faultLoggerDataItem.base_code;
        fbus_code = faultLoggerDataItem.fbus_code;
        aux_code = faultLoggerDataItem.aux_code;
        on_time_start.op_Assign(faultLoggerDataItem.on_time_start);
        time_start.op_Assign(faultLoggerDataItem.time_start);
        time_end.op_Assign(faultLoggerDataItem.time_end);
        eventType = faultLoggerDataItem.eventType;
        parameterItemList = new ParameterDataItem[0];
        referenceItemList = new FileReferenceDataItem[0];
    }
    public FaultLoggerDataItem()
    {
        on_time_start = new onTimeStart();
        time_start = new timeStart();
        time_end = new timeEnd();
        base_code = 0;
        fbus_code = 0;
        aux_code = 0;
        eventType = 0;
        // The time objects are then reset from fresh defaults, leaving every numeric field of a
        // new item at zero.
        timeEnd defaultTimeEnd;
        timeStart defaultTimeStart;
        onTimeStart defaultOnTimeStart = new onTimeStart();
        on_time_start.op_Assign(defaultOnTimeStart);
        defaultTimeStart = new timeStart();
        time_start.op_Assign(defaultTimeStart);
        defaultTimeEnd = new timeEnd();
        time_end.op_Assign(defaultTimeEnd);
        parameterItemList = new ParameterDataItem[0];
        referenceItemList = new FileReferenceDataItem[0];
    }
    public ushort BaseCode
    {
        get
        {
            return base_code;
        }
        set
        {
            base_code = value;
        }
    }
    public ushort FBusCode
    {
        get
        {
            return fbus_code;
        }
        set
        {
            fbus_code = value;
        }
    }
    public uint AuxCode
    {
        get
        {
            return aux_code;
        }
        set
        {
            aux_code = value;
        }
    }
    public uint EventType
    {
        get
        {
            return eventType;
        }
        set
        {
            eventType = value;
        }
    }
    /// <summary>
    /// The getter returns the owned object, so edits made through it change this item. The setter
    /// copies value's fields in and throws NullReferenceException on null.
    /// </summary>
    public onTimeStart OnTimeStart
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
    public timeStart TimeStart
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
    public timeEnd TimeEnd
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
    public int GetNumberOfExtraParameterItems()
    {
        return parameterItemList.Length;
    }
    public int GetNumberOfExtraReferenceItems()
    {
        return referenceItemList.Length;
    }
    /// <summary>
    /// Returns the stored reference itself, not a copy; an i outside 0 to count minus one throws
    /// IndexOutOfRangeException.
    /// </summary>
    public ParameterDataItem GetParameterDataItem(int i)
    {
        return parameterItemList[i];
    }
    public FileReferenceDataItem GetReferenceDataItem(int i)
    {
        return referenceItemList[i];
    }
    /// <summary>
    /// Swaps in new empty arrays. Items already returned by the getters stay usable but are no
    /// longer part of this item.
    /// </summary>
    public void ResetExtraItems()
    {
        parameterItemList = new ParameterDataItem[0];
        referenceItemList = new FileReferenceDataItem[0];
    }
    /// <summary>
    /// Array.Resize allocates an array one slot longer and copies the old references, then pItem
    /// goes into the last slot. For example, with 2 items the array becomes length 3 and pItem
    /// lands at index 2. Each call costs time in proportion to the current count. pItem is stored
    /// by reference, so later changes to it show through GetReferenceDataItem.
    /// </summary>
    public void AddItem(FileReferenceDataItem pItem)
    {
        Array.Resize<FileReferenceDataItem>(ref referenceItemList, referenceItemList.Length + 1);
        FileReferenceDataItem[] items = referenceItemList;
        items.SetValue(pItem, items.Length - 1);
    }
    /// <summary>
    /// The same append as the reference overload, applied to the parameter list; the two lists grow
    /// independently of each other.
    /// </summary>
    public void AddItem(ParameterDataItem pItem)
    {
        Array.Resize<ParameterDataItem>(ref parameterItemList, parameterItemList.Length + 1);
        ParameterDataItem[] items = parameterItemList;
        items.SetValue(pItem, items.Length - 1);
    }
    /// <summary>
    /// Empty virtual hook for subclasses; the public Dispose calls it with true and then suppresses
    /// finalization.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
}
