/*
 * Holds a list of fault data items (Id, Group, Parameter and a log-always flag) for the
 * FDATA_ITEMS section and converts it between three forms: the binary stream, the ClientData word
 * array, and tree nodes and text for display. DeSerialize reads items from a BinaryReader into the
 * list. Add and AddFaultData append items within a fixed space budget kept in
 * myUffSectionByteCount. ClientDataGenerator packs the whole list into ClientData, and both
 * DeSerialize and Serialize call it, so ClientData matches the list after a read and just before
 * the base class serializes. Each item carries either signed or unsigned values, chosen by its
 * Unsigned flag.
 */
namespace UffTool.UffSections
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using System.Text;
	using UffTool;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using System.Resources;
	using System.ComponentModel;
	using System.CodeDom.Compiler;

	public class UffFDataItems : UFFBase
    {
		public UffFDataItems()
		{
			// The section type set here is the label NodeName shows in front of the item count.
			sectionType = eUFFSectionType.UFFSEC_FDATA_ITEMS;
			FaultDataItems = new List<FaultDataItem>();
		}

        /// <summary>
        /// Space already used in the section, counted as 2 per item. Add and AddFaultData check it
        /// against 497, and DeSerialize sets it from the list size.
        /// </summary>
        private int myUffSectionByteCount;

        public List<FaultDataItem> FaultDataItems { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        //--------------------------------------------------------------------------
        //
        //
        //     Function:    Serialize
        //
        //     Args:        writer:       A reference to a binary writer.
        //
        //     RetVal:      void.
        //
        //     Description: This function creates the binary data to be written to the .Uff file.
        //
        //
        //--------------------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilding first puts items added through Add or AddFaultData since the last read
            // into ClientData before base.Serialize runs.
            ClientDataGenerator();
            base.Serialize(writer);
        }

        
        //--------------------------------------------------------------------------
        //
        //
        //     Function:    DeSerialize
        //
        //     Args:        reader:       A reference to a binary reader.
        //
        //     RetVal:      void.
        //
        //     Description: This function processes the UFF binary data.
        //
        //
        //--------------------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            var n1 = 0;
            FaultDataItem item;

            // The stream starts with an Int32 item count, followed by four Int16 values per item.
            // A count of zero or less reads no items.
            n1 = reader.ReadInt32();

            for (int x = 0; x < n1; x++)
            {
                item = new FaultDataItem();
                item.Id = reader.ReadInt16();
                item.Group = reader.ReadInt16();
                item.Parameter = reader.ReadInt16();

                // Only the GetBits result for position 0 and width 1 of the fourth word decides
                // the flag. Items read here are always marked signed, so ClientDataGenerator packs
                // Id, Group and Parameter rather than the U fields.
                item.LogDisplayInfoAlways = Globals.GetBits(reader.ReadInt16(), 0, 1) == 1;
                item.Unsigned = false;

                // Entries are appended to the existing list.
                FaultDataItems.Add(item);
            }
            // The entries read count against the space left for Add and AddFaultData.
            myUffSectionByteCount = 2 * FaultDataItems.Count;

            // Rebuilds ClientData from the whole list, including any items it held before this
            // read.
            ClientDataGenerator();
        }

        //--------------------------------------------------------------------------
        //
        //
        //     Function:    NodeName
        //
        //     Args:        void.
        //
        //     RetVal:      The UffSection text.
        //
        //     Description: This function builds the UffSection text.
        //
        //
        //--------------------------------------------------------------------------
        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return string.Concat(
                    base.sectionType,
                    " (FaultDataItems.Count = ",
                    FaultDataItems.Count,
                    ")"
                    );
            }
        }

        public override string NodeInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get {
                // Appends four lines per item, one item after another. An empty list gives an
                // empty string.
                return FaultDataItems.Aggregate("", (b, c) => b + $"Id = {c.Id}{Environment.NewLine}Group = {c.Group}{Environment.NewLine}Parameter = {c.Parameter}{Environment.NewLine}Log Always = {c.LogDisplayInfoAlways}{Environment.NewLine}");
            }
         }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UffTreeNode GetNode()
        {
            // The root is labelled with NodeName. Each item becomes a child labelled with its
            // Group and Parameter, and that child holds one grandchild with the Id and the log
            // flag.
            UffTreeNode treeNode = new UffTreeNode(NodeName, "");
            string nodeText;
            UffTreeNode childNode;

            foreach (FaultDataItem cantFaultData in FaultDataItems)
            {
                nodeText =  string.Concat(
                            "Group = "    ,  cantFaultData.Group,
                            " Parameter = " ,  cantFaultData.Parameter,
                            ""
                );

                childNode = new UffTreeNode(nodeText, "");

                nodeText =  string.Concat(
                            "Id = "        ,  cantFaultData.Id,
                            Environment.NewLine,
                            " Log Always = ",  cantFaultData.LogDisplayInfoAlways
                );

                childNode.AddChildNode(new UffTreeNode(nodeText, ""));
                treeNode.AddChildNode(childNode);
            }

            return treeNode;
        }

#region ClientData generation...
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClientDataGenerator()
        {
            // One count word plus two words per item; for example, 3 items give 7 words.
            ClientData = new UInt32[(FaultDataItems.Count * 2)+1];
            ClientData[0] = (UInt32)FaultDataItems.Count;

            var x = 1;
            byte[] b;
            foreach (var f in FaultDataItems)
            {
                if (f.Unsigned)
                {
                    // Word one holds UId in the low 16 bits and UGroup in the high 16 bits. x
                    // advances only after the group is merged, so the next lines fill word two.
                    ClientData[x] = f.UId;
                    ClientData[x++] |= ((UInt32)f.UGroup) << 16;

                    ClientData[x] = f.UParameter;
                }
                else
                {
                    // GetBytes followed by ToUInt16 reinterprets the signed 16-bit value's bits
                    // without sign extension. Id = -1 becomes 0x0000FFFF rather than 0xFFFFFFFF,
                    // which leaves the high half free for Group.
                    ClientData[x] = (UInt32)BitConverter.ToUInt16(b = BitConverter.GetBytes(f.Id), 0);
                    ClientData[x++] |= ((UInt32)BitConverter.ToUInt16(b = BitConverter.GetBytes(f.Group), 0)) << 16;

                    // Word two holds Parameter in its low 16 bits.
                    ClientData[x] = BitConverter.ToUInt16(b = BitConverter.GetBytes(f.Parameter), 0);
                }

                // The log flag takes bit 16 of word two. For example, Id 3, Group 2, Parameter 5
                // with the log flag set gives the words 0x00020003 and 0x00010005.
                ClientData[x++] |= (f.LogDisplayInfoAlways ? 1u << 16 : 0);
            }
        }
        #endregion

        //--------------------------------------------------------------------------
        //
        //
        //     Function:    Add
        //
        //     Args:        id:       The Id of the Fault.
        //                  group:    The Group the fault belongs to.
        //                  param:    The Paramater Associated with the FaultId.
        //                  logDisplayInfoAlways:   
        //
        //     RetVal:      eUffSecRetVal.
        //
        //     Description: This function is public access method that
        //                  adds a cantFaultData element tp the UffFDataItems
        //                  class.
        //
        //
        //--------------------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal Add( UInt16 id, UInt16 group, UInt16 param, bool logDisplayInfoAlways)
        {
            // Each item costs 2 of 497. Starting from 0, the check passes while the count is at
            // most 495, so 248 items fit before SectionFull is returned, at a count of 496 with 1
            // left.
            Int32 remainingSpace = 497 - myUffSectionByteCount;

            if (remainingSpace < 2)
            {
                return eUffSecRetVal.SectionFull;
            }

            myUffSectionByteCount = myUffSectionByteCount + 2;

            try
            {
                // Stores the values in the unsigned fields and sets Unsigned, so
                // ClientDataGenerator packs UId, UGroup and UParameter directly.
                FaultDataItem cantFda = new FaultDataItem
                {
                    UId = id,
                    UGroup = group,
                    UParameter = param,
                    LogDisplayInfoAlways = logDisplayInfoAlways,
                    Unsigned = true
                };

                FaultDataItems.Add(cantFda);
            }
            catch(Exception)
            {
                // Any exception raised while building or appending the item is rethrown as an
                // ArgumentException with the Strings.textUffFdNullCatch message, and the original
                // exception is not attached.
                throw new ArgumentException(Strings.textUffFdNullCatch);
            }

            return eUffSecRetVal.Ok;
        }

        //--------------------------------------------------------------------------
        //
        //
        //     Function:    AddFaultData
        //
        //     Args:        id:       The Id of the Fault.
        //                  group:    The Group the fault belongs to.
        //                  param:    The Paramater Associated with the FaultId.
        //
        //     RetVal:      eUffSecRetVal.
        //
        //     Description: This function is public access method that
        //                  adds a cantFaultData element tp the UffFDataItems
        //                  class.
        //
        //
        //--------------------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddFaultData(Int16 id, Int16 group, Int16 param, bool logDisplayInfoAlways)
        {
            // Uses the same budget as Add, so signed and unsigned items share the one counter.
            Int32 remainingSpace = 497 - myUffSectionByteCount;
            
            if (remainingSpace < 2)
            {
                return eUffSecRetVal.SectionFull;
            }

            myUffSectionByteCount = myUffSectionByteCount + 2;

            try
            {
                // Unsigned = false makes ClientDataGenerator reinterpret these signed values, the
                // same way it handles items read by DeSerialize.
                FaultDataItem cantFda = new FaultDataItem();

                cantFda.Id = id;
                cantFda.Group = group;
                cantFda.Parameter = param;
                cantFda.LogDisplayInfoAlways = logDisplayInfoAlways;
                cantFda.Unsigned = false;
                FaultDataItems.Add(cantFda);
            }
            catch(Exception)
            {
                 throw new ArgumentException(Strings.textUffFdNullCatch);
            }

            return eUffSecRetVal.Ok;
        }
	}
}
