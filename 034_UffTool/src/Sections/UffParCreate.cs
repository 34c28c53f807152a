/*
 * Builds and parses a section that creates parameters for one client: typed elements (resets,
 * groups, parameters, lists, hooks, scalings, limits and ready markers) packed into 32-bit words.
 * Callers add elements one at a time through the Add methods, and each one first reserves room in
 * a shared word budget kept in usedSize and ElemAmountTotal. DeSerialize fills the same lists from
 * a binary stream instead. Before Serialize, and at the end of DeSerialize, PrepareClientData
 * flattens the lists into ClientData: a header word followed by each element's words in a fixed
 * category order. GetNode shows the same content as a tree, in that same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using UffTool.Elements;
using UffTool.UffSections;

namespace UffTool.Sections
{
	/// <summary>
	/// Elements are kept in separate lists by category, not in the order they arrived. The words
	/// written out therefore follow category order, whatever order the Add calls or the input
	/// stream supplied.
	/// </summary>
	public class UffParCreate : UFFBase
	{
		/// <summary>
		/// Starts an empty section for the given client with every list empty. Only the header word
		/// is counted, so an empty section flattens to a single word holding a zero count and the
		/// client id.
		/// </summary>
		public UffParCreate(ushort clientId)
		{
			sectionType = eUFFSectionType.UFFSEC_PAR_CREATE;
			ClientId = clientId;
			Groups = new List<Group>();
			Params = new List<ElemHeader>();
			Lists = new List<ElemHeader>();
			Hooks = new List<ElemHeader>();
			CScales = new List<ElemHeader>();
			CLimits = new List<ElemHeader>();
			Resets = new List<ResetElem>();
			Readys = new List<ReadyElem>();
			// The first word holds the element count and the client id.
			usedSize = 1;
		}

		/// <summary>
		/// Number of 32-bit words the section occupies, header included. PrepareClientData sizes
		/// ClientData from it, so it has to match one plus the words of all held elements. The Add
		/// methods keep that true by growing it by each element's Data.Length.
		/// </summary>
		private int usedSize;

		/// <summary>
		/// Element count across all lists, stored in the low 16 bits of the header word. The Add
		/// methods raise it by one for each accepted element. DeSerialize takes it straight from
		/// the stream without any capacity check.
		/// </summary>
		public ushort ElemAmountTotal { get; private set; }
		/// <summary>
		/// Stored in the high 16 bits of the header word built by PrepareClientData.
		/// </summary>
		public ushort ClientId { get; private set; }

		public List<Group> Groups { get; private set; }
		public List<ElemHeader> Params { get; private set; }
		public List<ElemHeader> Lists { get; private set; }
		public List<ElemHeader> Hooks { get; private set; }
		public List<ElemHeader> CScales { get; private set; }
		public List<ElemHeader> CLimits { get; private set; }
		/// <summary>
		/// Unlike the other lists, this is a public field, so callers can replace it. GetNode and
		/// PrepareClientData read whatever list it holds at the time they run.
		/// </summary>
		public List<ResetElem> Resets;
		public List<ReadyElem> Readys { get; private set; }

        /// <summary>
        /// Joins the section type's enum name with the count and client, for example
        /// "UFFSEC_PAR_CREATE (3 Params) ClientId: 5". The count is ElemAmountTotal, so groups,
        /// resets and ready markers are included in it, not only parameters.
        /// </summary>
        public override string NodeName
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.sectionType + CalcNodeName(); }
		}

        public override string NodeInfo
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ""; }
		}

        /// <summary>
        /// Builds a display tree in the same category order that PrepareClientData uses. Reset and
        /// ready elements become single leaf nodes. Every other element gets a two-level entry
        /// through AddSubNode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UffTreeNode GetNode()
		{
			UffTreeNode node = new UffTreeNode(NodeName, NodeInfo);
			Resets.ForEach(s => node.AddChildNode(new UffTreeNode(s.NodeName, s.NodeInfo)));
			Groups.ForEach(g => AddSubNode(g, node));
			Params.ForEach(p => AddSubNode(p, node));
			Lists.ForEach(l => AddSubNode(l, node));
			Hooks.ForEach(h => { AddSubNode(h, node); });
			CScales.ForEach(c => { AddSubNode(c, node); });
			CLimits.ForEach(cl => AddSubNode(cl, node));
			Readys.ForEach(rd => node.AddChildNode(new UffTreeNode(rd.NodeName, rd.NodeInfo)));

			return node;
		}

        /// <summary>
        /// Adds a node named after the element, with one unnamed child that carries the element's
        /// NodeInfo. Both arguments are cast at run time, so the first must be an ElemHeader and
        /// the second a UffTreeNode, or the cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddSubNode(object e, object node)
		{
			UffTreeNode subNode = new UffTreeNode(((ElemHeader)e).NodeName, "");
			subNode.AddChildNode(new UffTreeNode("", ((ElemHeader)e).NodeInfo));
			((UffTreeNode)node).AddChildNode(subNode);
		}

        /// <summary>
        /// Rebuilds ClientData from the current lists before the base class writes, so elements
        /// added since any earlier call are included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
		{
			PrepareClientData();
			base.Serialize(writer);
		}

        /// <summary>
        /// Reads the element count and client id, then one record per element: a 16-bit type, a
        /// 16-bit byteSize, and a body read by the matching element class. New elements are
        /// appended to the existing lists, and usedSize grows on top of its current value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
		{
			int i;
			eElementType type;
			ushort byteSize;
			Group group;
			GenInt genInt;
			VirtualReal virtualReal;
			VirtualReal16 virtualReal16;
			VirtualRealC virtualRealC;
			GenIntC genIntC;
			PackedBool packedBool;
			ValuePtr valuePtr;
			BitPtr bitPtr;
			Raw32 raw32;
			Raw16 raw16;
			FloatingPoint floatingPoint;
			FloatingPointC floatingPointC;
			Par16Bit par16Bit;
			Par16BitC par16BitC;
			List16 list16;
			List32 list32;
			ListFw listfw;
			Hook hook;
			HookFw hookfw;
			CScaleFloat cScaleFloat;
			CScaleFw cScaleFw;
			CScaleGenInt cScaleGenInt;
			CScaleGenInt16 cScaleGenInt16;
			CScaleVirtReal32 cScaleVirtReal32;
			CScaleVirtRealBoth cScaleVirtRealBoth;
			CLimitFloat cLimitFloat;
			CLimit32 cLimit32;
			CLimit16 cLimit16;
			CLimitFw cLimitFw;

			// The header is read as two 16-bit values, count first and then client id. This
			// matches the packing PrepareClientData gives to word 0.
			ElemAmountTotal = reader.ReadUInt16();
			ClientId = reader.ReadUInt16();
			for (i = 0; i < ElemAmountTotal; i += 1)
			{
				type = (eElementType)reader.ReadUInt16();
				// byteSize is used only for the word budget. The reader is never advanced by it,
				// so each element's own DeSerialize must consume exactly its body.
				byteSize = reader.ReadUInt16();
				// Integer division, so a byteSize of 12 adds 6 and a byteSize of 7 adds 3.
				usedSize += byteSize / 2;
				switch (type)
				{
					// Ready and reset records read no body here; the element is created with its
					// default content. This break leaves only the switch, and nothing follows the
					// switch in the loop, so it behaves the same as the continue used elsewhere.
					case eElementType.Ready:
						Readys.Add(new ReadyElem());
						break;
					case eElementType.VirtualReal:
						virtualReal = new VirtualReal();
						virtualReal.DeSerialize(reader);
						Params.Add(virtualReal);
						continue;
					case eElementType.Reset:
						Resets.Add(new ResetElem());
						continue;
					case eElementType.VirtualReal16:
						virtualReal16 = new VirtualReal16();
						virtualReal16.DeSerialize(reader);
						Params.Add(virtualReal16);
						continue;
					// These string element types are refused, and the whole parse stops with an
					// exception. The elements read so far stay in the lists.
					case eElementType.StringId:
					case eElementType.StringPtr:
						throw new Exception("UffParCreate DeSerialize: invalid eElementType: " + type + " for PC");
					case eElementType.BitPtr:
						bitPtr = new BitPtr();
						bitPtr.DeSerialize(reader);
						Params.Add(bitPtr);
						continue;
					case eElementType.GenInt:
						genInt = new GenInt();
						genInt.DeSerialize(reader);
						Params.Add(genInt);
						continue;
					case eElementType.CScaleVirtReal32:
						cScaleVirtReal32 = new CScaleVirtReal32();
						cScaleVirtReal32.DeSerialize(reader);
						CScales.Add(cScaleVirtReal32);
						continue;
					case eElementType.Par16Bit:
						par16Bit = new Par16Bit();
						par16Bit.DeSerialize(reader);
						Params.Add(par16Bit);
						continue;
					case eElementType.CScaleFloat:
						cScaleFloat = new CScaleFloat();
						cScaleFloat.DeSerialize(reader);
						CScales.Add(cScaleFloat);
						continue;
					case eElementType.ValuePtr:
						valuePtr = new ValuePtr();
						valuePtr.DeSerialize(reader);
						Params.Add(valuePtr);
						continue;
					case eElementType.VirtualRealC:
						virtualRealC = new VirtualRealC();
						virtualRealC.DeSerialize(reader);
						Params.Add(virtualRealC);
						continue;
					case eElementType.CLimitFloat:
						cLimitFloat = new CLimitFloat();
						cLimitFloat.DeSerialize(reader);
						CLimits.Add(cLimitFloat);
						continue;
					case eElementType.CLimitFw:
						cLimitFw = new CLimitFw();
						cLimitFw.DeSerialize(reader);
						CLimits.Add(cLimitFw);
						continue;
					case eElementType.ListFw:
						listfw = new ListFw();
						listfw.DeSerialize(reader);
						Lists.Add(listfw);
						continue;
					case eElementType.Group:
						group = new Group();
						group.DeSerialize(reader);
						Groups.Add(group);
						continue;
					case eElementType.Raw16:
						raw16 = new Raw16();
						raw16.DeSerialize(reader);
						Params.Add(raw16);
						continue;
					case eElementType.CLimit32:
						cLimit32 = new CLimit32();
						cLimit32.DeSerialize(reader);
						CLimits.Add(cLimit32);
						continue;
					case eElementType.List16:
						list16 = new List16();
						list16.DeSerialize(reader);
						Lists.Add(list16);
						continue;
					case eElementType.CScaleGenInt16:
						cScaleGenInt16 = new CScaleGenInt16();
						cScaleGenInt16.DeSerialize(reader);
						CScales.Add(cScaleGenInt16);
						// As with the ready case, break here only ends the switch and the loop
						// goes on to the next record.
						break;
					case eElementType.Hook:
						hook = new Hook();
						hook.DeSerialize(reader);
						Hooks.Add(hook);
						continue;
					case eElementType.CScaleVirtRealBoth:
						cScaleVirtRealBoth = new CScaleVirtRealBoth();
						cScaleVirtRealBoth.DeSerialize(reader);
						CScales.Add(cScaleVirtRealBoth);
						continue;
					case eElementType.PackedBool:
						packedBool = new PackedBool();
						packedBool.DeSerialize(reader);
						Params.Add(packedBool);
						continue;
					case eElementType.List32:
						list32 = new List32();
						list32.DeSerialize(reader);
						Lists.Add(list32);
						continue;
					case eElementType.GenIntC:
						genIntC = new GenIntC();
						genIntC.DeSerialize(reader);
						Params.Add(genIntC);
						continue;
					case eElementType.Par16BitC:
						par16BitC = new Par16BitC();
						par16BitC.DeSerialize(reader);
						Params.Add(par16BitC);
						continue;
					case eElementType.CLimit16:
						cLimit16 = new CLimit16();
						cLimit16.DeSerialize(reader);
						CLimits.Add(cLimit16);
						continue;
					case eElementType.FloatingPoint:
						floatingPoint = new FloatingPoint();
						floatingPoint.DeSerialize(reader);
						Params.Add(floatingPoint);
						continue;
					case eElementType.CScaleGenInt:
						cScaleGenInt = new CScaleGenInt();
						cScaleGenInt.DeSerialize(reader);
						CScales.Add(cScaleGenInt);
						break;
					case eElementType.CScaleFw:
						// The element type is passed to the constructor, as AddCScaleFw also does.
						cScaleFw = new CScaleFw(eElementType.CScaleFw);
						cScaleFw.DeSerialize(reader);
						CScales.Add(cScaleFw);
						continue;
					case eElementType.Raw32:
						raw32 = new Raw32();
						raw32.DeSerialize(reader);
						Params.Add(raw32);
						continue;
					case eElementType.FloatingPointC:
						floatingPointC = new FloatingPointC();
						floatingPointC.DeSerialize(reader);
						Params.Add(floatingPointC);
						continue;
					case eElementType.HookFw:
						hookfw = new HookFw();
						hookfw.DeSerialize(reader);
						Hooks.Add(hookfw);
						continue;
					// Any unlisted type stops the parse. Its body length is known but not used to
					// skip ahead, so reading cannot resume past it.
					default:
						throw new Exception("UffParCreate DeSerialize: invalid eElementType: " + type + " for PC");
				}
			}

			// ClientData is rebuilt from the parsed elements before the base class continues
			// reading. The words it holds therefore come from the lists, not from the raw input.
			PrepareClientData();
			base.DeSerialize(reader);
		}

        /// <summary>
        /// Fills ClientData with the header word, then the words of every element in the order
        /// resets, groups, parameters, lists, hooks, scalings, limits, ready markers. The array
        /// length is usedSize, so writes only fit while the element words add up to usedSize minus
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrepareClientData()
		{
			int i = 0;

			this.ClientData = new uint[this.usedSize];
			// Packs the header, for example a count of 3 with client id 5 gives 0x00050003. The
			// post-increment below writes into index 0 and then moves i to 1 for the element
			// words.
			this.ClientData[i] = ElemAmountTotal;
			this.ClientData[i++] |= (uint)(((uint)this.ClientId) << 16);

			// SelectMany concatenates each element's Data in list order. The categories follow one
			// another with nothing between them.
			foreach (uint dat in Resets.SelectMany(s => s.Data))
			{
				this.ClientData[i++] = dat;
			}

			foreach (uint dat in Groups.SelectMany(g => g.Data))
			{
				this.ClientData[i++] = dat;
			}

			foreach (uint dat in Params.SelectMany(p => p.Data))
			{
				this.ClientData[i++] = dat;
			}

			foreach (uint dat in Lists.SelectMany(l => l.Data))
			{
				this.ClientData[i++] = dat;
			}

			foreach (uint dat in Hooks.SelectMany(h => h.Data))
			{
				this.ClientData[i++] = dat;
			}

			foreach (uint dat in CScales.SelectMany(c => c.Data))
			{
				this.ClientData[i++] = dat;
			}

			foreach (uint dat in CLimits.SelectMany(cl => cl.Data))
			{
				this.ClientData[i++] = dat;
			}

			foreach (uint dat in Readys.SelectMany(rd => rd.Data))
			{
				this.ClientData[i++] = dat;
			}
		}

        /// <summary>
        /// Reserves elemsize words if they fit within the 497-word limit, counting the header word
        /// already in usedSize. With usedSize 490, an element of 7 words fits and brings usedSize
        /// to 497, after which every element of one word or more is refused. On refusal neither
        /// usedSize nor the count changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckElemAndSizeAevailable(int elemsize)
		{
			if ((497 - this.usedSize) >= elemsize)
			{
				this.usedSize += elemsize;
				this.ElemAmountTotal += 1;
				return true;
			}
			return false;
		}

        /// <summary>
        /// Each Add method builds its element first and only then asks for room. When the section
        /// is full, the new element is dropped, the lists stay as they were, and SectionFull is
        /// returned. On success, the element is appended to its category list and Ok is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddReset()
		{
			ResetElem reset = new ResetElem();
			if (CheckElemAndSizeAevailable(reset.Data.Length))
			{
				this.Resets.Add(reset);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddReady()
		{
			ReadyElem rdy = new ReadyElem();
			if (CheckElemAndSizeAevailable(rdy.Data.Length))
			{
				this.Readys.Add(rdy);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Groups are stored in their own list and come right after resets in the flattened words.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddGroup(ushort parAmount, ushort groupIndex, ushort firstPar, uint flags)
		{
			Group group = new Group(parAmount, groupIndex, firstPar, flags);
			if (CheckElemAndSizeAevailable(group.Data.Length))
			{
				this.Groups.Add(group);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// The 16-bit list's word size comes from its own Data, which the List16 constructor builds
        /// from the given values and indexes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddList16(UInt16 valueAmount, UInt16 parAmount, UInt16[] values, UInt16[] parIdx)
		{
			List16 list16 = new List16(valueAmount, parAmount, values, parIdx);
			if (CheckElemAndSizeAevailable(list16.Data.Length))
			{
				this.Lists.Add(list16);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Goes into the same Lists collection as List16 and ListFw, so the three kinds are
        /// flattened together in the order they were added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddList32(UInt16 valueAmount, UInt16 parAmount, UInt32[] values, UInt16[] parIdx)
		{
			List32 list32 = new List32(valueAmount, parAmount, values, parIdx);
			if (CheckElemAndSizeAevailable(list32.Data.Length))
			{
				this.Lists.Add(list32);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Scalings of every kind share the CScales list and are flattened after hooks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCScaleFloat(
			UInt16 dispTypeUnit,
			UInt32 int2ExtMul32,
			UInt32 ext2IntMul32,
			UInt32 int2ExtMul16,
			UInt32 ext2IntMul16,
			UInt16 parAmount,
			UInt16[] parIdx)
		{
			CScaleFloat cscale_float = new CScaleFloat(dispTypeUnit, int2ExtMul32, ext2IntMul32, int2ExtMul16, ext2IntMul16, parAmount, parIdx);
			if (CheckElemAndSizeAevailable(cscale_float.Data.Length))
			{
				this.CScales.Add(cscale_float);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Has the same arguments and budget rule as AddCScaleGenInt16, but builds the CScaleGenInt
        /// element type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCScaleGenInt(UInt16 dispTypeUnit, UInt16 parAmount, UInt16[] parIdx)
		{
			CScaleGenInt cscale_genInt = new CScaleGenInt(dispTypeUnit, parAmount, parIdx);
			if (CheckElemAndSizeAevailable(cscale_genInt.Data.Length))
			{
				this.CScales.Add(cscale_genInt);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCScaleGenInt16(UInt16 dispTypeUnit, UInt16 parAmount, UInt16[] parIdx)
		{
			CScaleGenInt16 cscale_genInt16 = new CScaleGenInt16(dispTypeUnit, parAmount, parIdx);
			if (CheckElemAndSizeAevailable(cscale_genInt16.Data.Length))
			{
				this.CScales.Add(cscale_genInt16);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Budget rule as for the other scalings; only the element's own Data length decides
        /// whether it fits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCScaleVirtReal32(
			UInt16 dispTypeUnit,
			UInt32 int2ExtMul32,
			UInt32 ext2IntDiv32,
			UInt16 parAmount,
			UInt16[] parIdx)
		{
			CScaleVirtReal32 cscale_virtReal32 = new CScaleVirtReal32(dispTypeUnit, int2ExtMul32, ext2IntDiv32, parAmount, parIdx);
			if (CheckElemAndSizeAevailable(cscale_virtReal32.Data.Length))
			{
				this.CScales.Add(cscale_virtReal32);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCScaleVirtRealBoth(
			UInt16 dispTypeUnit,
			UInt32 int2ExtMul32,
			UInt32 int2ExtDiv32,
			UInt32 int2ExtMul16,
			UInt32 int2ExtDiv16,
			UInt16 parAmount,
			UInt16[] parIdx)
		{
			CScaleVirtRealBoth cscale_virtRealBoth = new CScaleVirtRealBoth(dispTypeUnit, int2ExtMul32, int2ExtDiv32, int2ExtMul16, int2ExtDiv16, parAmount, parIdx);
			if (CheckElemAndSizeAevailable(cscale_virtRealBoth.Data.Length))
			{
				this.CScales.Add(cscale_virtRealBoth);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Limits of every kind share the CLimits list and are flattened after all scalings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCLimitFloat(UInt16 parAmount, UInt32 min, UInt32 max, UInt16[] parIdx)
		{
			CLimitFloat climit_float = new CLimitFloat(parAmount, min, max, parIdx);
			if (CheckElemAndSizeAevailable(climit_float.Data.Length))
			{
				this.CLimits.Add(climit_float);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCLimit32(UInt16 parAmount, UInt32 min, UInt32 max, UInt16[] parIdx)
		{
			CLimit32 cLimit32 = new CLimit32(parAmount, min, max, parIdx);
			if (CheckElemAndSizeAevailable(cLimit32.Data.Length))
			{
				this.CLimits.Add(cLimit32);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Takes min and max before parAmount, unlike AddCLimit32 and AddCLimitFloat. It also takes
        /// a List instead of an array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCLimit16(
			UInt32 min,
			UInt32 max,
			UInt16 parAmount,
			List<UInt16> parIdx)
		{
			// parIdx is copied to an array here, so later changes to the caller's list do not
			// reach the element. A null list throws before any budget is reserved.
			CLimit16 cLimit16 = new CLimit16(min, max, parAmount, parIdx.ToArray());
			if (CheckElemAndSizeAevailable(cLimit16.Data.Length))
			{
				this.CLimits.Add(cLimit16);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Hooks share their list with HookFw elements and are flattened after all lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddHook(
			UInt16 parAmount,
			UInt32 fwPreOffset,
			UInt32 fwPostOffsetTL,
			UInt32 fwPostOffsetBG,
			UInt16[] parIdx)
		{
			Hook hook = new Hook(parAmount, fwPreOffset, fwPostOffsetTL, fwPostOffsetBG, parIdx);
			if (CheckElemAndSizeAevailable(hook.Data.Length))
			{
				this.Hooks.Add(hook);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Every parameter kind from here down to AddPar16BitC goes into the single Params list.
        /// Parameters are flattened after groups, in the order they were accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddVirtualReal(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt16 dispTypeUnit,
			UInt32 defaultVal,
			UInt32 min,
			UInt32 max,
			UInt32 int2ExtMul32,
			UInt32 int2ExtDiv32)
		{
			VirtualReal virtualReal = new VirtualReal(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit,
													  defaultVal, min, max, int2ExtMul32, int2ExtDiv32);
			if (CheckElemAndSizeAevailable(virtualReal.Data.Length))
			{
				this.Params.Add(virtualReal);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Takes the same values as AddVirtualReal plus a 16-bit multiplier and divisor pair, so
        /// its Data is sized by the VirtualReal16 constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddVirtualReal16(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt16 dispTypeUnit,
			UInt32 defaultVal,
			UInt32 min,
			UInt32 max,
			UInt32 int2ExtMul32,
			UInt32 int2ExtDiv32,
			UInt32 int2ExtMul16,
			UInt32 int2ExtDiv16)
		{
			VirtualReal16 virtualReal16 = new VirtualReal16(intVarMemCr, parIdx, flags, varOffset,
															dispTypeUnit, defaultVal, min, max, int2ExtMul32, int2ExtDiv32, int2ExtMul16, int2ExtDiv16);
			if (CheckElemAndSizeAevailable(virtualReal16.Data.Length))
			{
				this.Params.Add(virtualReal16);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Takes only the reduced argument set with a default value and no range or scaling, which
        /// the VirtualRealC constructor turns into its own Data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddVirtualRealC(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt32 defaultVal)
		{
			VirtualRealC virtualRealC = new VirtualRealC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
			if (CheckElemAndSizeAevailable(virtualRealC.Data.Length))
			{
				this.Params.Add(virtualRealC);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Carries a range and display unit but no scaling factors. It is budgeted by whatever Data
        /// length GenInt produces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddGenInt(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt16 dispTypeUnit,
			UInt32 defaultVal,
			UInt32 min,
			UInt32 max)
		{
			GenInt genInt = new GenInt(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max);
			if (CheckElemAndSizeAevailable(genInt.Data.Length))
			{
				this.Params.Add(genInt);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddGenIntC(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt32 defaultVal)
		{
			GenIntC genIntC = new GenIntC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
			if (CheckElemAndSizeAevailable(genIntC.Data.Length))
			{
				this.Params.Add(genIntC);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// defaultVal and activeBitMask are 16-bit here, while several other parameter kinds take a
        /// 32-bit default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddPackedBool(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt16 dispTypeUnit,
			UInt16 defaultVal,
			UInt16 activeBitMask)
		{
			PackedBool packedBool = new PackedBool(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit,
												   defaultVal, activeBitMask);
			if (CheckElemAndSizeAevailable(packedBool.Data.Length))
			{
				this.Params.Add(packedBool);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddValuePtr(UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset, UInt32 defaultVal)
		{
			ValuePtr valuePtr = new ValuePtr(intVarMemCr, parIdx, flags, varOffset, defaultVal);
			if (CheckElemAndSizeAevailable(valuePtr.Data.Length))
			{
				this.Params.Add(valuePtr);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddBitPtr(UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset, UInt32 defaultVal)
		{
			BitPtr bitPtr = new BitPtr(intVarMemCr, parIdx, flags, varOffset, defaultVal);
			if (CheckElemAndSizeAevailable(bitPtr.Data.Length))
			{
				this.Params.Add(bitPtr);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddRaw32(UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset)
		{
			Raw32 raw32 = new Raw32(intVarMemCr, parIdx, flags, varOffset);
			if (CheckElemAndSizeAevailable(raw32.Data.Length))
			{
				this.Params.Add(raw32);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddRaw16(UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset)
		{
			Raw16 raw16 = new Raw16(intVarMemCr, parIdx, flags, varOffset);
			if (CheckElemAndSizeAevailable(raw16.Data.Length))
			{
				this.Params.Add(raw16);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Takes two pairs of 32-bit and 16-bit factors, passed in the order the FloatingPoint
        /// constructor expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddFloatingPoint(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt16 dispTypeUnit,
			UInt32 defaultVal,
			UInt32 min,
			UInt32 max,
			UInt32 int2ExtMul32,
			UInt32 ext2IntMul32,
			UInt32 int2ExtMul16,
			UInt32 ext2IntMul16)
		{
			FloatingPoint floatingPoint = new FloatingPoint(intVarMemCr, parIdx, flags, varOffset,
															dispTypeUnit, defaultVal, min, max, int2ExtMul32, ext2IntMul32, int2ExtMul16, ext2IntMul16);
			if (CheckElemAndSizeAevailable(floatingPoint.Data.Length))
			{
				this.Params.Add(floatingPoint);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddFloatingPointC(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt32 defaultVal)
		{
			FloatingPointC floatingPoint = new FloatingPointC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
			if (CheckElemAndSizeAevailable(floatingPoint.Data.Length))
			{
				this.Params.Add(floatingPoint);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Range and default are 16-bit values here, unlike the 32-bit ones of AddGenInt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddPar16Bit(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt16 dispTypeUnit,
			UInt16 defaultVal,
			UInt16 min,
			UInt16 max)
		{
			Par16Bit par16bit = new Par16Bit(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit,
											 defaultVal, min, max);
			if (CheckElemAndSizeAevailable(par16bit.Data.Length))
			{
				this.Params.Add(par16bit);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddPar16BitC(
			UInt16 intVarMemCr,
			UInt16 parIdx,
			UInt32 flags,
			UInt32 varOffset,
			UInt16 defaultVal)
		{
			Par16BitC par16bit = new Par16BitC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
			if (CheckElemAndSizeAevailable(par16bit.Data.Length))
			{
				this.Params.Add(par16bit);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Each of the four forwarding kinds below takes a target count, a source index and target
        /// indexes. Each lands in the list of its own category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCLimitFw(
			UInt16 targets,
			UInt16 srcParIdx,
			UInt16[] tgtParIdx)
		{
			CLimitFw cLimitFw = new CLimitFw(targets, srcParIdx, tgtParIdx);
			if (CheckElemAndSizeAevailable(cLimitFw.Data.Length))
			{
				this.CLimits.Add(cLimitFw);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddCScaleFw(
			UInt16 targets,
			UInt16 srcParIdx,
			UInt16[] tgtParIdx)
		{
			// The element type is passed explicitly, matching how DeSerialize builds this element.
			CScaleFw cScaleFw = new CScaleFw(targets, srcParIdx, tgtParIdx, eElementType.CScaleFw);
			if (CheckElemAndSizeAevailable(cScaleFw.Data.Length))
			{
				this.CScales.Add(cScaleFw);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddListFw(
			UInt16 targets,
			UInt16 srcParIdx,
			UInt16[] tgtParIdx)
		{
			ListFw listFw = new ListFw(targets, srcParIdx, tgtParIdx);
			if (CheckElemAndSizeAevailable(listFw.Data.Length))
			{
				this.Lists.Add(listFw);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddHookFw(
			UInt16 targets,
			UInt16 srcParIdx,
			UInt16[] tgtParIdx)
		{
			HookFw hookFw = new HookFw(targets, srcParIdx, tgtParIdx);
			if (CheckElemAndSizeAevailable(hookFw.Data.Length))
			{
				this.Hooks.Add(hookFw);
				return eUffSecRetVal.Ok;
			}
			else
				return eUffSecRetVal.SectionFull;
		}

        /// <summary>
        /// Combines a byte-sized group and parameter number into one index with the group in the
        /// high byte. For example, group 2 and parameter 5 give 0x0205, or 517. Both inputs are
        /// bytes, so the result never exceeds 65535.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UInt16 GetParIdx(byte g, byte p)
		{
			return (UInt16)((g << 8) + p);
		}
        /// <summary>
        /// Supplies the suffix NodeName appends after the section type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CalcNodeName()
		{
			return (" (" + this.ElemAmountTotal + " Params) ClientId: " + this.ClientId);
		}
    }
}
