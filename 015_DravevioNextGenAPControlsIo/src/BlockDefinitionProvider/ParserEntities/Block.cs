/*
 * Reads one block record from a binary stream: a fixed-width header and a counted name, then
 * counted lists of input pin groups and output pins, each element parsed by its own Parse method.
 * Parse keeps a running count of the bytes it consumes. It then skips whatever remains of the
 * declared length, so the reader ends at the start of the next record even when the record carries
 * trailing bytes.
 */
namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Text;

	public class Block
	{
		/// <summary>
		/// Declared size of the whole record in bytes, including this length field itself, since
		/// the count in Parse starts with its two bytes.
		/// </summary>
		ushort len;
		public enum BlockTypeEnum : ushort
		{
			Boolean = 0,
			Numeric = 1,
		}
		Block.BlockTypeEnum blockType;
		uint blockIdentifier;
		uint blockNameTextId;
		ushort blockNameTextLen;
		string blockNameText;
		ushort numberOfInputPinGroups;
		List<PinGroup> inputPinGroups;
		ushort numberOfOutputs;
		List<PinElement> outputPins;
		public ushort Len { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.len; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.len = value; } }
		public Block.BlockTypeEnum BlockType { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.blockType; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.blockType = value; } }
		public uint BlockIdentifier { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.blockIdentifier; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.blockIdentifier = value; } }
		public uint BlockNameTextId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.blockNameTextId; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.blockNameTextId = value; } }
		public ushort BlockNameTextLen { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.blockNameTextLen; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.blockNameTextLen = value; } }
		public string BlockNameText { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.blockNameText; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.blockNameText = value; } }
		public ushort NumberOfInputPinGroups { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.numberOfInputPinGroups; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.numberOfInputPinGroups = value; } }
		public List<PinGroup> InputPinGroups { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.inputPinGroups; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.inputPinGroups = value; } }
		public ushort NumberOfOutputs { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.numberOfOutputs; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.numberOfOutputs = value; } }
		public List<PinElement> OutputPins { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.outputPins; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.outputPins = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Parse(BinaryReader reader) {
			// The running count must match what the reader actually advances, or the final skip
			// lands in the wrong place.
			int bytesRead = 0;
			Len = reader.ReadUInt16();
			bytesRead += 2;
			// The cast accepts any ushort, so values other than 0 and 1 become unnamed enum values
			// rather than an error.
			BlockType = (BlockTypeEnum)reader.ReadUInt16();
			bytesRead += 2;
			BlockIdentifier = reader.ReadUInt32();
			bytesRead += 4;
			BlockNameTextId = reader.ReadUInt32();
			bytesRead += 4;
			BlockNameTextLen = reader.ReadUInt16();
			bytesRead += 2;
			StringBuilder sb = new StringBuilder();
			// ReadChars reads BlockNameTextLen characters in the reader's encoding, while the
			// count below adds the same number as bytes, so the two agree only at one byte per
			// character.
			BlockNameText = sb.Append(reader.ReadChars(this.BlockNameTextLen)).ToString();
			bytesRead += this.BlockNameTextLen;
			NumberOfInputPinGroups = reader.ReadUInt16();
			bytesRead += 2;
			InputPinGroups = new List<PinGroup>();
			for (int i = 0; i < this.NumberOfInputPinGroups; i++) {
				PinGroup pinGroup = new PinGroup();
				// PinGroup.Parse returns the number of bytes it consumed, and that value is added
				// to the running count.
				bytesRead += pinGroup.Parse(reader);
				InputPinGroups.Add(pinGroup);
			}
			NumberOfOutputs = reader.ReadUInt16();
			bytesRead += 2;
			OutputPins = new List<PinElement>();
			for (int i = 0; i < this.NumberOfOutputs; i++) {
				PinElement pinElement = new PinElement();
				bytesRead += pinElement.Parse(reader);
				OutputPins.Add(pinElement);
			}
			// Example: Len 40, a 6-character name, one 8-byte pin group and no outputs counts
			// 14+6+2+8+2 = 32, so 8 bytes are skipped. If the count exceeds Len, the result is
			// negative and nothing is skipped.
			int remaining = this.Len - bytesRead;
			for (int i = 0; i < remaining; i++) {
				reader.ReadByte();
			}
		}
	}
}
