/*
 * Reads block-definition lists from a binary stream, one field after another, through a shared
 * BinaryReader. A list starts with a ushort item count and a uint size, followed by that many
 * records. Each record starts with its own ushort length, so after reading its known fields the
 * parser can skip the rest and leave the reader at the next record. The reader must be positioned
 * at a list header before Parse is called.
 */
namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
    using System.IO;

    /// <summary>
    /// A record holding a typed text and an array of uint IDs.
    /// </summary>
    public class Group
    {
        /// <summary>
        /// Byte size of the whole record, counting this length field itself.
        /// </summary>
        public ushort Len;
        public BlockDefinitionParser.TextType TextType;
        public ushort TextLen;
        public string TextData;
        public ushort NumOfIDs;
        public uint[] IDdata;

        public void Parse(BinaryReader reader)
        {
            // Running total of the bytes read so far, compared against Len at the end.
            int currentLength = 0;
            this.Len = reader.ReadUInt16();
            currentLength += 2;

            // Two bytes are read, but only the low byte is kept for the enum.
            this.TextType = (BlockDefinitionParser.TextType)(byte)reader.ReadUInt16();
            currentLength += 2;

            this.TextLen = reader.ReadUInt16();
            currentLength += 2;

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            // The text is read as TextLen characters, and the tally counts one byte per character.
            stringBuilder.Append(reader.ReadChars(TextLen));
            currentLength += TextLen;

            this.TextData = stringBuilder.ToString();

            this.NumOfIDs = reader.ReadUInt16();
            currentLength += 2;
            this.IDdata = new uint[NumOfIDs];

            for (int i = 0; i < NumOfIDs; i++)
            {
                IDdata[i] = reader.ReadUInt32();
                currentLength += 4;
            }

            // Example: Len=20, TextLen=4, NumOfIDs=1 gives 2+2+2+4+2+4=16 bytes read, so 4
            // trailing bytes are skipped. If Len is smaller than the bytes read, the result is
            // negative and nothing is skipped.
            int remainingLen = Len - currentLength;

            for (int i = 0; i < remainingLen; i++)
            {
                reader.ReadByte();
            }
        }        
    }

    public class Groups : ItemList
    {
        public System.Collections.Generic.List<Group> Items { get; internal set; }

        public override void Parse(BinaryReader reader)
        {
            // The header is read first, and the loop below runs ListCount times.
            ListCount = reader.ReadUInt16();
            ListSize = reader.ReadUInt32();

            Items = new System.Collections.Generic.List<Group>();
            for (int i = 0; i < ListCount; i++)
            {
               Group x = new Group();
               x.Parse(reader);
               Items.Add(x);
            }
        }
    }

    public class InputItem
    {
        public ushort Len { get; internal set; }
        public PinElement PinElement { get; internal set; }
        public uint Id { get; internal set; }
        public PinElement.PinAddressType PinAddressType { get; internal set; }
        public uint PinAddress { get; internal set; }

        public void Parse(BinaryReader reader)
        {
            int currentLength = 0;
            int remainingLen = 0;

            Len = reader.ReadUInt16();
            currentLength += 2;

            this.PinElement = new PinElement();
            // PinElement.Parse returns the number of bytes it read, which keeps the tally exact.
            currentLength += this.PinElement.Parse(reader);

            Id = reader.ReadUInt32();
            currentLength += 4;

            PinAddressType = (PinElement.PinAddressType)reader.ReadUInt16();
            currentLength += 2;

            PinAddress = reader.ReadUInt32();
            currentLength += 4;

            // Skips the unread tail of the record, as in Group.Parse.
            remainingLen = Len - currentLength;
            
            for (int i = 0; i < remainingLen; i++)
            {                
                reader.ReadByte();
            }
        }
    }

    public class Inputs : ItemList
    {
        public System.Collections.Generic.List<InputItem> Items { get; internal set; }

        public override void Parse(BinaryReader reader)
        {
            ListCount = reader.ReadUInt16();
            ListSize = reader.ReadUInt32();

            Items = new System.Collections.Generic.List<InputItem>();
            for (int i = 0; i < ListCount; i++)
            {
                InputItem item = new InputItem();
                item.Parse(reader);
                Items.Add(item);
            }
        }        
    }

    /// <summary>
    /// Base type for lists, where each subclass's Parse fills ListCount and ListSize from the
    /// stream.
    /// </summary>
    public abstract class ItemList
    {
        public BlockDefinitionParser.ListType ListType { get; internal set; }
        public ushort ListCount { get; internal set; }
        public uint ListSize { get; internal set; }
        public abstract void Parse(BinaryReader reader);
    }
}
