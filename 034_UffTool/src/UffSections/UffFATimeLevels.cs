/*
 * Holds a list of time-level entries and mirrors them into ClientData as a flat uint array for the
 * base class. Each entry is an id, interval and opening id triple. Entries come from Add, which
 * caps the list size, or from DeSerialize, which reads them from a stream. Both Serialize and
 * DeSerialize rebuild ClientData from the list before calling the base class. For display, the
 * entry count goes into the node name and the entries go into one child node's text.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using sysEnv = System.Environment;

using static System.Runtime.CompilerServices.MethodImplOptions;
namespace UffTool.UffSections
{
    public class UffFATimeLevels : UFFBase
    {
        public UffFATimeLevels(uint id, uint interval, uint opening_id) : this()
        {
            Add(id, interval, opening_id);
        }

        public UffFATimeLevels()
        {
            sectionType = eUFFSectionType.UFFSEC_FA_TIMELEVELS;
            TimeLevels = new List<TimeLevel>();
        }

        public List<TimeLevel> TimeLevels { [MethodImpl(NoInlining)] get; [MethodImpl(NoInlining)] private set; }

        [MethodImpl(NoInlining)]
        public eUffSecRetVal Add(uint id, uint interval, uint opening_id)
        {
            // Each entry uses two units of a 496 budget. At Count 247, space is 2 and the entry is
            // added; at Count 248, space is 0 and SectionFull is returned, so the list holds at
            // most 248 entries.
            int space = 496 - TimeLevels.Count * 2;
             
            if (space >= 2)
                TimeLevels.Add(new TimeLevel(id, interval, opening_id));
            else
                return eUffSecRetVal.SectionFull;

            return eUffSecRetVal.Ok;
        }

        [MethodImpl(NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilding first makes base.Serialize write the current list rather than stale
            // ClientData.
            _setData();

            base.Serialize(writer);
        }

        [MethodImpl(NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            // Entries are appended to any already in the list. A count of zero or less reads no
            // entries.
            int nTimeLvls = reader.ReadInt32();

            for (int i = 0; i < nTimeLvls; ++i)
                TimeLevels.Add(new TimeLevel(reader.ReadUInt32(), reader.ReadUInt32(), reader.ReadUInt32()));

            _setData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            [MethodImpl(NoInlining)]
            get
            {
                return (sectionType.ToString() + " (" + TimeLevels.Count + ")");
            }
        }

        public override string NodeInfo
        {
            [MethodImpl(NoInlining)]
            get
            {
                string  aggregate;

                aggregate = TimeLevels.Aggregate<TimeLevel, string>
                    (
                        "",
                        (b, c) => b + "Id: " + c.Id + sysEnv.NewLine +
                                  "Interval: " + c.Interval + sysEnv.NewLine +
                                  "Opening Id: " + c.OpeningId
                    );

                return (aggregate);
            }
        }

        [MethodImpl(NoInlining)]
        public override UffTreeNode GetNode()
        {
            UffTreeNode node1;
            UffTreeNode node2;

            node1 = new UffTreeNode(NodeName, "");
            node2 = new UffTreeNode("", NodeInfo);
            node1.AddChildNode(node2);

            return (node1);
        }

        #region methods
        [MethodImpl(NoInlining)]
        private void _setData()
        {
            int idxData;

            // The layout is the count followed by one triple per entry, so two levels give a
            // seven-element array.
            ClientData = new uint[1 + TimeLevels.Count * 3];

            idxData = 0;
            ClientData[idxData++] = (uint)TimeLevels.Count;

            foreach (TimeLevel t in TimeLevels)
            {
                ClientData[idxData++] = t.Id;
                ClientData[idxData++] = t.Interval;
                ClientData[idxData++] = t.OpeningId;
            }
        }
        #endregion
    }
}
