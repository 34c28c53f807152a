/*
 * Holds a parameter disposition list section: a packed header word, a count word and up to 497
 * 32-bit entries. The entry type decides how the entries are read: as unsigned or signed 32-bit
 * values, or as 16-bit values kept in the upper half of each word. The constructor and DeSerialize
 * both pass raw words through Process, which builds the typed queues, and the AddData overloads
 * append to the 32-bit queue for the type while checking entryCount against the 497 limit.
 * PreProcess flattens the header and that queue into ClientData, so Serialize and DeSerialize call
 * it before handing over to the base class. NodeName, NodeInfo and GetNode show the same state as
 * text and as a tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Types = UffTool;

using System.Runtime.CompilerServices;

namespace UffTool.UffSections
{
	public class UffParameterDisclist : UFFBase
	{
		public UffParameterDisclist(byte paramIndex, byte groupIndex, eEntryType type, byte uffSource)
		{
			sectionType = eUFFSectionType.UFFSEC_PARAMETER_DISCLIST;
			this.paramIndex = paramIndex;
			this.groupIndex = groupIndex;
			entryType = type;
			this.uffSource = uffSource;
			// Word 0 packs index, group, type and source as DeSerialize reads them; word 1 is the count.
			header = new uint[] { paramIndex | (uint)groupIndex << 8 | (uint)type << 16 | (uint)uffSource << 24, 0 };
			// Empty input still creates the queues for the type, so the AddData overloads find a
			// non-null queue; an unsupported type throws here.
			Process(new uint[0], type);
		}

		/// <summary>
		/// Word 0 is built only in this constructor, and the property setters and DeSerialize leave
		/// it as is; PreProcess rewrites word 1 from the queue size on each build.
		/// </summary>
		readonly UInt32[] header;

		/// <summary>
		/// Entries counted against the 497 cap: it starts at 0, is set from the count read in
		/// DeSerialize, and each successful AddData raises it.
		/// </summary>
		int entryCount;

		byte paramIndex;

		byte groupIndex;

		eEntryType entryType;

		byte uffSource;

		public Queue<uint> DataUInt32 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public Queue<int> DataInt32 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// Filled only by Process for int16 sections, with the upper halves of DataInt32; AddData
		/// does not touch it.
		/// </summary>
		public Queue<short> DataInt16 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		/// <summary>
		/// Filled only by Process for uint16 sections, with the upper halves of DataUInt32; AddData
		/// does not touch it.
		/// </summary>
		public Queue<ushort> DataUInt16 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		public byte ParamIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return paramIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				paramIndex = value;
			}
		}

		public byte GroupIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return groupIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				groupIndex = value;
			}
		}

		public eEntryType Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return entryType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				entryType = value;
			}
		}

		public byte UffSource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return uffSource;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				uffSource = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Serialize(System.IO.BinaryWriter writer)
		{
			// Rebuilds ClientData from the current queue, so entries appended by AddData since the
			// last build are included in what the base class writes.
			PreProcess();
			base.Serialize(writer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DeSerialize(System.IO.BinaryReader reader)
		{
			ParamIndex = reader.ReadByte();
			GroupIndex = reader.ReadByte();
			Type = (eEntryType)reader.ReadByte();
			UffSource = reader.ReadByte();
			uint count = reader.ReadUInt32();
			// Counts beyond capacity are rejected before the array is allocated, so a corrupt
			// count cannot ask for a huge buffer.
			if (count > 497)
			{
				throw new System.IO.InvalidDataException("Parameter disposition list entry count " + count + " exceeds section capacity of 497.");
			}
			uint[] values = new uint[count];
			// Seeds entryCount so later AddData calls see the room left; for example, 490 read
			// entries leave 7 free.
			entryCount = values.Length;
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = reader.ReadUInt32();
			}
			Process(values, Type);
			// Brings ClientData in line with the entries just read before the base class continues
			// with the reader.
			PreProcess();
			base.DeSerialize(reader);
		}

		public override string NodeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				object[] array = new object[6];
				array[0] = sectionType;
				array[1] = " ";
				array[2] = GroupIndex;
				array[3] = " ";
				array[4] = ParamIndex;
				array[5] = " ";
				// With group 2 and param 5 this gives "UFFSEC_PARAMETER_DISCLIST 2 5 ", including
				// the trailing space.
				return string.Concat(array);
			}
		}

		public override string NodeInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				string[] array = new string[5];
				array[0] = BasicNodeInfo();
				array[1] = Environment.NewLine;
				array[2] = "size";
				array[3] = Environment.NewLine;
				array[4] = ExtendedNodeInfo();
				return string.Concat(array);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override UffTreeNode GetNode()
		{
			// Root node named by NodeName, with one child for the dataset and type line and one
			// titled child holding the value list.
			UffTreeNode uffTreeNode = new UffTreeNode(NodeName, "");
			UffTreeNode uffTreeNode2 = new UffTreeNode(BasicNodeInfo(), "");
			uffTreeNode.AddChildNode(uffTreeNode2);
			uffTreeNode2 = new UffTreeNode("8. Parameter Disposition List", "");
			uffTreeNode2.AddChildNode(new UffTreeNode(ExtendedNodeInfo(), ""));
			uffTreeNode.AddChildNode(uffTreeNode2);
			return uffTreeNode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		string BasicNodeInfo()
		{
			object[] array = new object[5];
			array[0] = "dataset no:";
			array[1] = UffSource;
			array[2] = Environment.NewLine;
			array[3] = " nfo:";
			array[4] = Type;
			return string.Concat(array);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		string ExtendedNodeInfo()
		{
			string nodeInfo = "";
			// For 16-bit types the narrow queue is listed, one value per line, so entries show as
			// recovered 16-bit values and not as shifted words.
			switch (Type)
			{
			case eEntryType.Type_uint16:
				nodeInfo = DataUInt16.Aggregate(nodeInfo, (value, item) => value + item + Environment.NewLine);
				return nodeInfo;
			case eEntryType.Type_int16:
				nodeInfo = DataInt16.Aggregate(nodeInfo, (value, item) => value + item + Environment.NewLine);
				return nodeInfo;
			case eEntryType.Type_int32:
				nodeInfo = DataInt32.Aggregate(nodeInfo, (value, item) => value + item + Environment.NewLine);
				return nodeInfo;
			case eEntryType.Type_uint32:
				nodeInfo = DataUInt32.Aggregate(nodeInfo, (value, item) => value + item + Environment.NewLine);
				return nodeInfo;
			default:
				return "Unknown data type: " + Type;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Process(uint[] values, eEntryType type)
		{
			switch (type)
			{
			case eEntryType.Type_uint32:
				DataUInt32 = new Queue<uint>(values);
				return;
			case eEntryType.Type_int32:
				// Each word's bits are reinterpreted as signed.
				DataInt32 = new Queue<int>(GetDataInt32(values));
				return;
			case eEntryType.Type_uint16:
				DataUInt32 = new Queue<uint>(values);
				DataUInt16 = new Queue<ushort>();
				foreach (uint value in values)
				{
					// Keeps the upper 16 bits, so 0x12340000 gives 0x1234, undoing the shift in
					// AddData(ushort).
					DataUInt16.Enqueue((ushort)(value >> 16));
				}
				return;
			case eEntryType.Type_int16:
			{
				int[] items = GetDataInt32(values);
				DataInt32 = new Queue<int>(items);
				DataInt16 = new Queue<short>();
				foreach (int item in items)
				{
					// The arithmetic shift keeps the sign: 0xFFFE0000 (-131072) gives -2.
					DataInt16.Enqueue((short)(item >> 16));
				}
				return;
			}
			default:
				throw new NotSupportedException("Unknown data type: " + type + " must not appear here.");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static int[] GetDataInt32(uint[] values)
		{
			int[] result = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				// The round trip through bytes reinterprets the bits with no overflow check, so
				// 0xFFFFFFFF becomes -1; both calls use the same byte order.
				byte[] bytes = BitConverter.GetBytes(values[i]);
				result[i] = BitConverter.ToInt32(bytes, 0);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void PreProcess()
		{
			int size = header.Length;
			int index = 0;
			// Signed sections have no DataUInt32, so their DataInt32 is written; 16-bit sections
			// write their 32-bit queue, not the narrow one.
			if (DataUInt32 == null)
			{
				size += DataInt32.Count;
				ClientData = new uint[size];
				header[1] = (uint)DataInt32.Count;
				foreach (uint value in header)
				{
					ClientData[index++] = value;
				}
				foreach (int item in DataInt32)
				{
					byte[] bytes = BitConverter.GetBytes(item);
					// Bits are copied back unchanged, so -1 becomes 0xFFFFFFFF.
					ClientData[index++] = BitConverter.ToUInt32(bytes, 0);
				}
			}
			else
			{
				size += DataUInt32.Count;
				ClientData = new uint[size];
				header[1] = (uint)DataUInt32.Count;
				foreach (uint value in header)
				{
					ClientData[index++] = value;
				}
				foreach (uint item in DataUInt32)
				{
					ClientData[index++] = item;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(uint[] data)
		{
			if (DataUInt32 == null)
			{
				// Signed sections only have DataInt32 and DataInt16, so the unsigned overloads
				// throw on them.
				throw new Exception("DataUInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			int count = data.Length;
			// All or nothing: with entryCount at 495, a three-entry array finds 2 free and adds
			// none.
			if (freeEntries < count)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount += count;
			foreach (uint value in data)
			{
				DataUInt32.Enqueue(value);
			}
			return Types.eUffSecRetVal.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(uint data)
		{
			if (DataUInt32 == null)
			{
				throw new Exception("DataUInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			if (freeEntries < 1)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount++;
			DataUInt32.Enqueue(data);
			return Types.eUffSecRetVal.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(int[] data)
		{
			// Unsigned sections only have DataUInt32 and DataUInt16, so the signed overloads throw
			// on them.
			if (DataInt32 == null)
			{
				throw new Exception("DataInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			int count = data.Length;
			if (freeEntries < count)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount += count;
			foreach (int value in data)
			{
				DataInt32.Enqueue(value);
			}
			return Types.eUffSecRetVal.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(int data)
		{
			if (DataInt32 == null)
			{
				throw new Exception("DataInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			if (freeEntries < 1)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount++;
			DataInt32.Enqueue(data);
			return Types.eUffSecRetVal.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(ushort[] data)
		{
			if (DataUInt32 == null)
			{
				throw new Exception("DataUInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			int count = data.Length;
			if (freeEntries < count)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount += count;
			foreach (ushort value in data)
			{
				// Stores the value in the upper half, 0x1234 becoming 0x12340000, the layout
				// Process reads back for uint16 sections.
				uint shifted = (uint)value << 16;
				DataUInt32.Enqueue(shifted);
			}
			return Types.eUffSecRetVal.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(ushort data)
		{
			if (DataUInt32 == null)
			{
				throw new Exception("DataUInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			if (freeEntries < 1)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount++;
			uint shifted = (uint)data << 16;
			DataUInt32.Enqueue(shifted);
			return Types.eUffSecRetVal.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(short[] data)
		{
			if (DataInt32 == null)
			{
				throw new Exception("DataInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			int count = data.Length;
			if (freeEntries < count)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount += count;
			foreach (short value in data)
			{
				// The shift is done on int, so the sign is kept: -2 becomes -131072 (0xFFFE0000),
				// which Process turns back into -2.
				int shifted = value << 16;
				DataInt32.Enqueue(shifted);
			}
			return Types.eUffSecRetVal.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Types.eUffSecRetVal AddData(short data)
		{
			if (DataInt32 == null)
			{
				throw new Exception("DataInt32 not unitialized");
			}
			int freeEntries = 497 - entryCount;
			if (freeEntries < 1)
			{
				return Types.eUffSecRetVal.SectionFull;
			}
			entryCount++;
			// Same upper-half placement as the array overload, one entry at a time.
			int shifted = data << 16;
			DataInt32.Enqueue(shifted);
			return Types.eUffSecRetVal.Ok;
		}
	}
}
