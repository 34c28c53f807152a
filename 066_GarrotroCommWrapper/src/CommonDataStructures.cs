/*
 * Managed data holders that mirror structures passed to and from unmanaged code: event-log records
 * with start and end time stamps, device information with a raw byte payload, 32-bit bit-field
 * words with named flags, data-log and drive-time records, directory entries, and Bluetooth device
 * data carried in event arguments. Copying goes through op_Assign, which overwrites an existing
 * object's fields in place. Because of this, EventLoggerDataItem keeps its own readonly time
 * objects and never adopts a caller's instance. BitField holds one uint, and its subclasses only
 * map fixed bit positions onto bool properties through SetBitStatus and GetBitStatus. DeviceInfo
 * needs DataLen set before SetData, because setting it allocates a new zeroed buffer.
 */
namespace GarrotroCommWrapper
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Class <c>timeStartEvent</c> describes the declaration for TimeStartEvent class implementation
    /// This class is a ManagedNet representation of TimeStartEvent in CMP unmanaged space
    /// </summary>
    public class timeStartEvent
    {
        public uint ticks;
        public ushort days;
        public ushort src;

        /// <summary>
        /// Copies all three fields from ts, so later changes to either object do not affect the
        /// other; a null ts throws NullReferenceException.
        /// </summary>
        public timeStartEvent(timeStartEvent ts)
        {
            this.ticks = ts.ticks;
            this.days = ts.days;
            this.src = ts.src;
        }

        public timeStartEvent(uint _ticks, ushort _days, ushort _src)
        {
            this.ticks = _ticks;
            this.days = _days;
            this.src = _src;
        }

        public timeStartEvent()
        {
            this.ticks = 0;
            this.days = 0;
            this.src = 0;
        }

        /// <summary>
        /// Overwrites this object's fields with those of ts and returns this. The reference held by
        /// an owner stays the same while its values change, which is how EventLoggerDataItem
        /// updates its readonly time fields.
        /// </summary>
        public timeStartEvent op_Assign(timeStartEvent ts)
        {
            this.ticks = ts.ticks;
            this.days = ts.days;
            this.src = ts.src;
            return this;
        }
    }

    /// <summary>
    /// Class <c>timeEndEvent</c> describes the declaration for TimeEndEvent class implementation
    /// This class is a ManagedNet representation of TimeEndEvent in CMP unmanaged space
    /// </summary>
    public class timeEndEvent
    {
        public uint ticks;
        public ushort days;
        public ushort src;

        /// <summary>
        /// Same field-by-field copy as the timeStartEvent copy constructor; a null ts throws
        /// NullReferenceException.
        /// </summary>
        public timeEndEvent(timeEndEvent ts)
        {
            this.ticks = ts.ticks;
            this.days = ts.days;
            this.src = ts.src;
        }

        public timeEndEvent(uint _ticks, ushort _days, ushort _src)
        {
            this.ticks = _ticks;
            this.days = _days;
            this.src = _src;
        }

        public timeEndEvent()
        {
            this.ticks = 0;
            this.days = 0;
            this.src = 0;
        }

        /// <summary>
        /// Same in-place copy as timeStartEvent.op_Assign, returning this so calls can be chained.
        /// </summary>
        public timeEndEvent op_Assign(timeEndEvent ts)
        {
            this.ticks = ts.ticks;
            this.days = ts.days;
            this.src = ts.src;
            return this;
        }
    }

    /// <summary>
    /// Class <c>EventLoggerDataItem</c> describes the declaration for EventLoggerDataItem class implementation
    /// This class is a ManagedNet representation of EventLoggerDataItem in CMP unmanaged space
    /// </summary>
    public class EventLoggerDataItem : IDisposable
    {
        private uint event_type;
        private ushort base_code;
        private ushort fbus_code;
        private uint aux_code;
        /// <summary>
        /// These three objects are readonly and created by every constructor; the property setters
        /// copy values into them rather than replacing them.
        /// </summary>
        private readonly GarrotroCommWrapper.onTimeStartEvent on_time_start;
        private readonly GarrotroCommWrapper.timeStartEvent time_start;
        private readonly GarrotroCommWrapper.timeEndEvent time_end;
        /// <summary>
        /// Stored as uint, but the EventStatus property reads it back cast to ushort.
        /// </summary>
        private uint event_status;

        /// <summary>
        /// Builds a copy that shares no time object with faultLoggerDataItem: fresh objects are
        /// created first and then filled through op_Assign, which writes into the receiver and so
        /// needs them to exist. A null source throws NullReferenceException.
        /// </summary>
        public EventLoggerDataItem(EventLoggerDataItem faultLoggerDataItem)
        {
            this.on_time_start = new GarrotroCommWrapper.onTimeStartEvent();
            this.time_start = new GarrotroCommWrapper.timeStartEvent();
            this.time_end = new GarrotroCommWrapper.timeEndEvent();
            this.event_status = faultLoggerDataItem.event_status;
            this.event_type = faultLoggerDataItem.event_type;
            this.base_code = faultLoggerDataItem.base_code;
            this.fbus_code = faultLoggerDataItem.fbus_code;
            this.aux_code = faultLoggerDataItem.aux_code;
            this.on_time_start.op_Assign(faultLoggerDataItem.on_time_start);
            this.time_start.op_Assign(faultLoggerDataItem.time_start);
            this.time_end.op_Assign(faultLoggerDataItem.time_end);
        }

        /// <summary>
        /// Zeroes every scalar field and fills the time objects from freshly constructed defaults;
        /// the locals c, i and p only hold those default instances for the op_Assign calls.
        /// </summary>
        public EventLoggerDataItem()
        {
            GarrotroCommWrapper.timeEndEvent c;
            GarrotroCommWrapper.timeStartEvent i;
            GarrotroCommWrapper.onTimeStartEvent p = new GarrotroCommWrapper.onTimeStartEvent();
            this.on_time_start = new GarrotroCommWrapper.onTimeStartEvent();
            this.time_start = new GarrotroCommWrapper.timeStartEvent();
            this.time_end = new GarrotroCommWrapper.timeEndEvent();
            this.event_status = 0;
            this.event_type = 0;
            this.base_code = 0;
            this.fbus_code = 0;
            this.aux_code = 0;
            this.on_time_start.op_Assign(p);
            this.time_start.op_Assign(i = new GarrotroCommWrapper.timeStartEvent());
            this.time_end.op_Assign(c = new GarrotroCommWrapper.timeEndEvent());
        }
        public uint EventType { get { return event_type; } set { event_type = value; } }
        /// <summary>
        /// The setter accepts only a ushort and widens it to the uint field, so the getter's cast
        /// back to ushort returns the value written.
        /// </summary>
        public ushort EventStatus { get { return (ushort)event_status; } set { event_status = value; } }
        public ushort BaseCode { get { return base_code; } set { base_code = value; } }
        public ushort FBusCode { get { return fbus_code; } set { fbus_code = value; } }
        public uint AuxCode { get { return aux_code; } set { aux_code = value; } }
        /// <summary>
        /// The setter calls op_Assign on the existing object instead of storing value; the getter
        /// returns that same live object, so changes made through it alter this item.
        /// </summary>
        public onTimeStartEvent OnTimeStart
        {
            get { return on_time_start; }
            set { on_time_start.op_Assign(value); }
        }

        /// <summary>
        /// As with OnTimeStart, setting copies ticks, days and src into the existing object, so the
        /// caller's instance is not kept; a null value throws NullReferenceException.
        /// </summary>
        public timeStartEvent TimeStart { get { return time_start; } set { time_start.op_Assign(value); } }
        public timeEndEvent TimeEnd { get { return time_end; } set { time_end.op_Assign(value); } }

        /// <summary>
        /// Overridable cleanup hook with an empty body; the public Dispose calls it with true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }

        /// <summary>
        /// Runs Dispose(true), then tells the garbage collector not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            return;
        }

    }

    /// <summary>
    /// Class <c>DeviceInfo</c> describes the declaration for DeviceInfo class implementation
    /// This class is a ManagedNet representation of DeviceInfo in CMP unmanaged space
    /// </summary>
    public class DeviceInfo : IDisposable {
	    private ushort m_interfaceVersion;
        private ushort m_infoEnumNumber;
        private bool m_bInformationAvailable;
        private byte m_type;
        /// <summary>
        /// m_dataLen always matches m_data's length, because only the DataLen setter assigns either
        /// field and it assigns both together.
        /// </summary>
        private uint m_dataLen;
        private byte[] m_data;

	    public DeviceInfo()
	    {
		    // Goes through the DataLen setter so m_data starts as a zero-length array rather than
		    // null.
		    this.DataLen = 0;
		    this.m_interfaceVersion = 0;
		    this.m_infoEnumNumber = 0;
		    this.m_bInformationAvailable = false;
		    this.m_type = 0;
        }
        public ushort InterfaceVersion { get { return m_interfaceVersion; } set { m_interfaceVersion = value; } }
        public ushort InfoEnumNumber { get { return m_infoEnumNumber; } set { m_infoEnumNumber = value; } }
        public bool InformationAvailable { [return : MarshalAs(UnmanagedType.U1)] get { return m_bInformationAvailable; } [param : MarshalAs(UnmanagedType.U1)] set { m_bInformationAvailable = value; } }
        public byte Type { get { return m_type; } set { m_type = value; } }
        /// <summary>
        /// Setting allocates a new zeroed buffer of that size and discards the earlier bytes, even
        /// when the length is unchanged. Set DataLen before any SetData call.
        /// </summary>
        public uint DataLen {  get { return m_dataLen; } set { m_dataLen = value; this.m_data = new byte[value]; } }

        /// <summary>
        /// Returns 0 for any index at or past DataLen instead of throwing, so a 0 result can mean
        /// either a stored zero or an index out of range.
        /// </summary>
        public byte GetData(uint i)
	    {
		    if (i >= this.m_dataLen)
			    return 0;
		    return this.m_data[i];
	    }

	    /// <summary>
	    /// Writes are silently dropped when i is outside the buffer.
	    /// </summary>
	    public void SetData(uint i, byte c)
	    {
		    if (i < this.m_dataLen)
			    this.m_data[i] = c;
	    }

	    /// <summary>
	    /// Reads the first four bytes as a little-endian value: the loop starts at byte 3 and
	    /// multiplies the running total by 256 before adding each lower byte. For example, bytes 01
	    /// 02 03 04 give 0x04030201. With fewer than four bytes the result is 0, and bytes past the
	    /// fourth are ignored.
	    /// </summary>
	    public uint GetDataAsUInt32() {
		    uint u = 0;
		    if (this.m_dataLen > 3) {
			    int i = 3;
                byte[] array = this.m_data;
                do {
				    u = array[i] + u * 256;
				    i--;
			    } while (i >= 0);
		    }
		    return u;
	    }

	    /// <summary>
	    /// Returns an empty string when there is no data but null when m_type is not one of the
	    /// three listed cases, so callers must handle both results.
	    /// </summary>
	    public unsafe string GetDataAsString()
	    {
		    uint u = this.m_dataLen;
		    uint u2;
		    sbyte* ptr;
		    string result;

		    if (u < 1)
			    return "";
		    result = null;
		    switch (this.m_type) {
			    case 34:
			    case 35:
			    case 36:
				    // Module1.vc is called with the data length and its result is used as a byte
				    // buffer. Each byte is copied in, the string is built from exactly DataLen
				    // bytes so no terminator is read, and the pointer is passed to Module1.uo
				    // before returning.
				    ptr = (sbyte*)Module1.vc(u);
				    u2 = 0;
				    while (u2 < this.m_dataLen) {
					    ptr[u2] = (sbyte)this.m_data[u2];
					    u2++;
				    }
				    result = new string(ptr, 0, (int)this.m_dataLen);
				    Module1.uo(ptr);
				    return result;
		    }
		    return result;
	    }

	    /// <summary>
	    /// Overridable cleanup hook with an empty body; the public Dispose calls it with true.
	    /// </summary>
	    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	    {
	    }

	    /// <summary>
	    /// Runs Dispose(true), then suppresses finalization.
	    /// </summary>
	    public void Dispose()
	    {
		    this.Dispose(true);
		    GC.SuppressFinalize(this);
		    return;
	    }
    }

    /// <summary>
    /// Class <c>BitField</c> describes the declaration for BitField class implementation
    /// </summary>
    public class BitField {
	    /// <summary>
	    /// Every subclass reads and writes this single word; bit 0 is the least significant bit.
	    /// </summary>
	    private uint m_word32;

	    public BitField(uint word)
	    {
		    this.m_word32 = word;
	    }

	    public BitField()
	    {
		    this.m_word32 = 0;
	    }

	    /// <summary>
	    /// Copies only the word and returns this so calls can be chained.
	    /// </summary>
	    public BitField op_Assign(BitField bitField)
	    {
		    this.m_word32 = bitField.m_word32;
		    return this;
	    }

	    /// <summary>
	    /// Clears the bit first and sets it again only when status is true, so the result does not
	    /// depend on the bit's previous state. The (uint) cast turns a negative bit into a large
	    /// value, so any bit outside 0 to 31 is ignored. For example, word 0b1010 with
	    /// SetBitStatus(1, false) becomes 0b1000.
	    /// </summary>
	    public void SetBitStatus(int bit, [MarshalAs(UnmanagedType.U1)] bool status)
	    {
		    bool bool_;

		    bool_ = true;
		    if ((uint)bit <= 31) {
			    uint u = 1U << bit;
			    uint v = this.m_word32 & ~u;

			    this.m_word32 = v;
			    if (status == bool_)
				    this.m_word32 = v | u;
		    }
	    }

	    /// <summary>
	    /// Returns false for bits outside 0 to 31 instead of shifting. A C# shift count is masked
	    /// to five bits, so without this check bit 32 would read bit 0.
	    /// </summary>
	    [return: MarshalAs(UnmanagedType.U1)]
	    public bool GetBitStatus(int bit)
	    {
		    if ((uint)bit <= 31) {
			    return (this.m_word32 & 1 << bit) != 0;
		    }
		    return false;
	    }
	    /// <summary>
	    /// Gives raw access to the whole word and bypasses the named bit properties.
	    /// </summary>
	    public uint Word { get { return m_word32; } set { m_word32 = value; } }
    }

    /// <summary>
    /// Class <c>StatusBitField</c> describes the declaration for StatusBitField class implementation
    /// </summary>
    public class StatusBitField : BitField {
	    public StatusBitField()
	    {
	    }
	    /// <summary>
	    /// Each property reads or writes one fixed bit of the inherited word. Bits with no
	    /// property, such as 4, 5 and 8, are reachable only through Word or the BitField methods.
	    /// </summary>
	    public bool BIT_Inititialized { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(0); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(0, value); } }
	    public bool BIT_ReadyToRun { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(1); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(1, value); } }
	    public bool BIT_ReadyForReference { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(2); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(2, value); } }
	    public bool BIT_Modulating { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(3); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(3, value); } }
	    public bool BIT_Inhibit { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(6); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(6, value); } }
	    public bool BIT_Warning { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(7); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(7, value); } }
	    public bool BIT_Fault { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(9); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(9, value); } }
	    public bool BIT_Limit { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(12); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(12, value); } }
	    public bool BIT_ExternalEnable { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(14); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(14, value); } }
	    public bool BIT_Remote { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(15); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(15, value); } }
	    public bool BIT_Started { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(20); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(20, value); } }
	    public bool BIT_ControlGranted { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(29); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(29, value); } }
	    public bool BIT_ReferenceGranted { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(30); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(30, value); } }
	    public bool BIT_SafetyFunctionActive { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(31); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(31, value); } }
    }

    /// <summary>
    /// Class <c>CommandBitField</c> describes the declaration for CommandBitField class implementation
    /// </summary>
    public class CommandBitField : BitField {
	    public CommandBitField()
	    {
	    }
	    /// <summary>
	    /// Packs a three-bit mode into word bits 1 to 3, with value bit 0 going to word bit 1. Only
	    /// the low three bits of value are kept: 5 sets bits 1 and 3 and clears bit 2, and 9 reads
	    /// back as 1. Other bits of the word are untouched.
	    /// </summary>
	    public int StopMode {
            set {
				this.SetBitStatus(1, (value & 1) != 0);
				this.SetBitStatus(2, (value >> 1 & 1) != 0);
				this.SetBitStatus(3, (value >> 2 & 1) != 0);
			}
            // Rebuilds the mode from the same three bits, so the result is always between 0 and 7.
            get
            {
                bool bool_= true;
                int i = 0;
                if (this.GetBitStatus(1) == bool_)
                    i = i | 1;
                if (this.GetBitStatus(2) == bool_)
                    i = i | 2;
                if (this.GetBitStatus(3) == bool_)
                    i = i | 4;
                return i;
            }
        }
        /// <summary>
        /// These single-bit flags use positions 0, 7, 9, 15, 30 and 31, none of which overlap
        /// StopMode's bits 1 to 3.
        /// </summary>
        public bool BIT_Start { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(0); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(0, value); } }
        public bool BIT_Reset { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(7); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(7, value); } }
        public bool BIT_RunEnable { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(9); } [param: MarshalAs(UnmanagedType.U1)] set {  SetBitStatus(9, value); } }
        public bool BIT_Charging { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(15); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(15, value); } }
        public bool BIT_RequestControl { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(30); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(30, value); } }
        public bool BIT_RequestReference { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(31); } [param: MarshalAs(UnmanagedType.U1)] set { SetBitStatus(31, value); } }
    }

    /// <summary>
    /// Class <c>HeartBeatInfo</c> describes the declaration for HeartBeatInfo class implementation
    /// </summary>
    public class HeartBeatInfo : BitField
    {
        public HeartBeatInfo() {}
        /// <summary>
        /// These flags are read-only; the word itself can be loaded only through Word or the
        /// inherited BitField methods.
        /// </summary>
        public bool BIT_Fault { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(0); } }
        public bool BIT_Warning { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(1); } }
        public bool BIT_Notification { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(2); } }
        public bool BIT_BackGroundBusy { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(4); } }
        public bool BIT_PermanentFault { [return: MarshalAs(UnmanagedType.U1)] get { return this.GetBitStatus(5); } }
    }

    public class DLOG_SIGNAL {

	    public ushort type;

	    public uint id;

	    public uint dataformat;

	    public DLOG_SIGNAL()
	    {
	    }
    }

    public class DLOG_TRIGGER_SIGNAL {

        public ushort type;

        public uint id;

        public uint dataformat;

        public uint level;

        public uint hysteresis;

        public DLOG_TRIGGER_SIGNAL()
        {
        }
    }

    public class DLOG_TIME {

        public uint ticks;

        public ushort days;

        public DLOG_TIME()
        {
        }
    }

    /// <summary>
    /// Carries both the raw days and ticks pair and separate calendar fields. Nothing here converts
    /// between them, so the two forms agree only if whoever fills the object sets both.
    /// </summary>
    public class DRIVE_TIME_STRUCT {

        public ushort source;

        public ushort days;

        public uint ticks;

        public int year;

        public int month;

        public int day;

        public int hour;

        public int minute;

        public int second;

        public int millsecond;

        public DRIVE_TIME_STRUCT()
        {
        }
    }

    /// <summary>
    /// Class <c>ConditionalParameter</c> describes the declaration for ConditionalParameter class implementation
    /// This class is a ManagedNet representation of Conditional Parameter in CMP unmanaged space
    /// </summary>
    public class ConditionalParameter
    {
	    public int Group;
	    public int Index;
	    public uint Value;
	    public ConditionalParameter(int group, int index, uint value)
	    {
		    this.Group = group;
		    this.Index = index;
		    this.Value = value;
	    }
    }

    /// <summary>
    /// Class <c>DirListItem</c> describes the declaration for DirListItem class implementation
    /// This class is a ManagedNet representation of DirListItem in CMP unmanaged space
    /// </summary>
    public class DirListItem {
	    public ushort attributes;
	    public string name;
	    public ushort type;
	    public byte[] date;
	    public byte[] time;
	    public byte[] size;
	    public uint lansara;
	    public ushort virtualFolder;
	    public ushort virtualFile;

	    /// <summary>
	    /// Copies exactly the first four bytes from each of date, time and size into new arrays of
	    /// 10, 10 and 8 bytes, leaving the remaining bytes zero, so each pointer must address at
	    /// least four readable bytes. For itemName, only the string reference is stored.
	    /// </summary>
	    unsafe public DirListItem(ushort attributes, string itemName, ushort itemType, uint lansara, ushort virtualFolder, ushort virtualFile, byte* date, byte* time, byte* size)
	    {
		    this.attributes = attributes;
		    this.name = itemName;
		    this.type = itemType;
		    this.lansara = lansara;
		    this.virtualFolder = virtualFolder;
		    this.virtualFile = virtualFile;
		    int i, j, k;
		    byte[] array = new byte[10];
						this.date = array;
						this.time = new byte[10];
		    this.size = new byte[8];
		    k = 0;
		    if (0 < array.Length)
		    {
			    while ((uint)k < 4)
			    {
				    this.date[k] = *(k + date);
				    k++;
				    if (k >= this.date.Length)
				    {
					    break;
				    }
			    }
		    }
		    j = 0;
		    if (0 < this.time.Length)
		    {
			    while ((uint)j < 4)
			    {
				    this.time[j] = *(j + time);
				    j++;
				    if (j >= this.time.Length)
				    {
					    break;
				    }
			    }
		    }
		    i = 0;
		    if (0 < this.size.Length)
		    {
			    while ((uint)i < 4)
			    {
				    this.size[i] = *(i + size);
				    i++;
				    if (i >= this.size.Length)
				    {
					    break;
				    }
			    }
		    }
		    return;
	    }
    }

    public class DeviceStatus {

	    public byte swComponent;

	    public ushort swComponentState;

	    public ushort faultCode;

	    public uint auxCode;

	    public DeviceStatus()
	    {
	    }

    }

    /// <summary>
    /// Plain mutable holder used by the Bluetooth event arguments below; they expose the instance
    /// itself, so a handler's changes are visible to whoever created the event argument.
    /// </summary>
    public class ManagedBluetoothDeviceData
    {
        //Device MAC ID.
        protected UInt64 m_u64Mac;

        //Signal strength the last time we talked to it. It is signed.
        protected int m_nRawSignalStrengthInDBm;
        
        //Friendly name of device.
        protected String m_strLocalName;

        //Pin code we are currently using for authentication.
        protected String m_strPinCode;

        public UInt64 MAC
        {
            get { return m_u64Mac; }
            set { m_u64Mac = value; }
        }
        public int RSSI
        {
            get { return m_nRawSignalStrengthInDBm; }
            set { m_nRawSignalStrengthInDBm = value; }
        }
        public String localName
        {
            get { return m_strLocalName; }
            set { m_strLocalName = value; }
        }
        public String PIN
        {
            get { return m_strPinCode; }
            set { m_strPinCode = value; }
        }
    };

    public class RawScanEventArgs : EventArgs
    {
        protected ManagedBluetoothDeviceData m_mbdd;

        /// <summary>
        /// Wraps the three scan values in a new device data object; its PIN stays null.
        /// </summary>
        public RawScanEventArgs(
                UInt64 ullMac,
                int nRawSignalStrengthInDBm,
                String strLocalName)
        {
            m_mbdd = new ManagedBluetoothDeviceData();
            m_mbdd.MAC = ullMac;
            m_mbdd.RSSI = nRawSignalStrengthInDBm;
            m_mbdd.localName = strLocalName;
        }
        public  ManagedBluetoothDeviceData BluetoothDeviceData
        {
            get { return m_mbdd; }
        }
    };

    public class SelectDeviceEventArgs : EventArgs
    {
        protected List<ManagedBluetoothDeviceData> m_listBluetoothDevices;
        protected int m_nSelectedDevice;
        protected int m_nRescan;

        public int Count
        {
            get { return m_listBluetoothDevices.Count; }
        }
        public int Rescan
        {
            get { return m_nRescan; }
        }
        /// <summary>
        /// The only writable member of this class, so a handler can store a chosen index in it;
        /// nothing here checks that index against Count.
        /// </summary>
        public int Select
        {
            get { return m_nSelectedDevice; }
            set { m_nSelectedDevice = value; }
        }

        /// <summary>
        /// Returns null instead of throwing for a negative index or one at or past Count.
        /// </summary>
        public ManagedBluetoothDeviceData Get(int nIndex)
        {
            if  (nIndex >= 0 && nIndex < m_listBluetoothDevices.Count)
            {
                return m_listBluetoothDevices[nIndex];
            }
            return null;
        }

    };

    public class AuthenticationEventArgs : EventArgs
    {
        protected ManagedBluetoothDeviceData m_mbdd;

        public AuthenticationEventArgs(
                UInt64 ullMac,
                int nRawSignalStrengthInDBm,
                String strLocalName,
                String strPinCode)
        {
            m_mbdd = new ManagedBluetoothDeviceData();
            m_mbdd.MAC = ullMac;
            m_mbdd.RSSI = nRawSignalStrengthInDBm;
            m_mbdd.localName = strLocalName;
            m_mbdd.PIN = strPinCode;
        }
        public ManagedBluetoothDeviceData BluetoothDeviceData
        {
            get { return m_mbdd; }
        }
        /// <summary>
        /// Reads and writes the PIN of the wrapped device data, so a PIN set here is also seen
        /// through BluetoothDeviceData.
        /// </summary>
        public String PIN
        {
            get { return m_mbdd.PIN; }
            set { m_mbdd.PIN = value; }
        }
    };

    public class NotificationEventArgs : EventArgs
    {
        protected E_BluetoothEvent m_eBluetoothEvent;

        public NotificationEventArgs(
                E_BluetoothEvent eBluetoothEvent)
        {
            m_eBluetoothEvent = eBluetoothEvent;
        }
        /// <summary>
        /// Exposes the enum as its underlying integer value rather than as an E_BluetoothEvent.
        /// </summary>
        public Int32 Event
        {
            get { return (Int32)m_eBluetoothEvent; }
        }

    };
}
