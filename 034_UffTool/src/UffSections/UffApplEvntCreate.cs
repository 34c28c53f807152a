/*
 * Holds a section of application event definitions, each stored as two 32-bit words. Events arrive
 * through AddEvent, which packs a type, a permanent-fault flag and two 16-bit codes, or through
 * DeSerialize, which reads them from a stream. FillClientData rebuilds ClientData from the list
 * before the base class serializes and after this class reads its events. NodeName, NodeInfo and
 * GetNode render the same list as text and tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UffTool.UffSections
{
    public class UffApplEvntCreate : UFFBase
    {
        public UffApplEvntCreate(int numberOfEvents)
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_EVNT_CREATE;
            Events = new List<EventDef>();
            NumberOfEvents = numberOfEvents;
        }

        public List<EventDef> Events;
        /// <summary>
        /// Live count of the list, kept apart from NumberOfEvents, which comes from the constructor
        /// or the stream; NodeName shows them as "in section/total".
        /// </summary>
        public int NumberOfEventsInSection => Events.Count;
        public int NumberOfEvents { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            FillClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            uint[] eventWords;
            int count;
            int index;

            // Stream layout is the event count, then NumberOfEvents, then that many pairs of
            // words; events are appended to whatever the list already holds.
            count = reader.ReadInt32();
            NumberOfEvents = reader.ReadInt32();
            eventWords = new uint[2];
            index = 0;
            while (index < count)
            {
                eventWords[0] = reader.ReadUInt32();
                eventWords[1] = reader.ReadUInt32();

                EventDef eventDef;
                eventDef = new EventDef(eventWords);
                Events.Add(eventDef);

                index++;
            }
            // ClientData must reflect the parsed events before the base class reads the rest of
            // the section.
            FillClientData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get
            {
                return (sectionType + " -- " + " Events: :" + NumberOfEventsInSection.ToString() + "/" + NumberOfEvents);
            }
        }
        public override string NodeInfo
        {
            get
            {
                // Each event adds four lines with no separator between events; an empty list
                // yields an empty string.
                string nodeInfo = Events.Aggregate("", (b, c) => b + "Type: " + c.Type + Environment.NewLine
                                                                   + "Permanent fault: " + c.PermanentFault + Environment.NewLine
                                                                   + "Basic Code: " + c.BasicCode + Environment.NewLine
                                                                   + "FieldBus Code: " + c.FieldBusCode + Environment.NewLine);
                return nodeInfo;
            }
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode task;
            int i;

            task = new UffTreeNode(NodeName, "");
            if (Events.Count > 0)
            {

                UffTreeNode ev;
                
                i = 1;

                foreach (EventDef e in Events)
                {
                    string evType;

                    evType = ("Type: " + e.Type + Environment.NewLine +
                              "Permanent fault: " + e.PermanentFault + Environment.NewLine +
                              "Basic Code: " + e.BasicCode + Environment.NewLine +
                              "FieldBus Code: " + e.FieldBusCode);

                    // Child nodes are labelled from 1 in list order.
                    ev = new UffTreeNode(i.ToString(), "");

                    ev.AddChildNode(new UffTreeNode(evType, ""));
                    i++;
                    task.AddChildNode(ev);
                }
            }
            return task;  
        }

        public eUffSecRetVal AddEvent(EventType eventType, bool permanentFault, ushort basicCode, ushort fieldBusCode)
        {
            int freeWords;
            uint[] eventWords;
            uint word;

            // Capacity is 495 words at two per event: at 246 events 3 words remain and one more
            // fits, at 247 only 1 remains, so 247 is the most.
            freeWords = 495 - (Events.Count * 2);
            if (freeWords < 2)
            {
                return eUffSecRetVal.SectionFull;
            }

            eventWords = new uint[2];
            // The type must fit in bits 0–3 because bit 4 carries the permanent-fault flag.
            if ((byte)eventType > 15 || (int)eventType < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(eventType), eventType, "Event type is out of range.");
            }

            // First word: type in the low four bits, plus 16 for a permanent fault, so type 3 with
            // a fault gives 19.
            word = (byte)eventType;
            if (permanentFault)
            {
                word += 16u;
            }
            eventWords[0] = word;

            // Second word: basic code in the low 16 bits, fieldbus code in the high 16, so 0x0001
            // and 0x0002 give 0x00020001.
            word = basicCode;
            word |= (uint)fieldBusCode << 16;
            eventWords[1] = word;

            Events.Add(new EventDef(eventWords));
            return eUffSecRetVal.Ok;
        }


        // ------------------
        // Private Methods --
        // ------------------
        private void FillClientData()
        {
            int offSet;
            int
                size;
            byte[] bytes;

            // Two header words plus two per event, so three events need 8 words.
            size = (Events.Count * 2) + 2;

            ClientData = new uint[size];
            ClientData[0] = (uint)(NumberOfEventsInSection);
            ClientData[1] = (uint)(NumberOfEvents);

            offSet = 2;

            foreach (EventDef m in Events)
            {
                for (int i = 0; i < 2; i++)
                {
                    // GetBytes followed by ToUInt32 uses the same byte order both ways, so the
                    // stored word equals the event word.
                    bytes = BitConverter.GetBytes(m.Events[i]);

                    ClientData[offSet++] = BitConverter.ToUInt32(bytes, 0);
                }
            }
        }


    }
}
