/*
 * Reads one length-prefixed text record made of a sequence id, a text type and a counted string.
 * It then skips to the end of the declared length so the reader is positioned at the next record.
 */
namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Text;

	public class State
	{
		ushort len;
		uint sequenceId;
		BlockDefinitionParser.TextType textType;
		ushort textLen;
		string textData;
		public ushort Len { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.len; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.len = value; } }
		public uint SequenceId { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.sequenceId; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.sequenceId = value; } }
		public BlockDefinitionParser.TextType TextType { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.textType; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.textType = value; } }
		public ushort TextLen { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.textLen; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.textLen = value; } }
		public string TextData { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.textData; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.textData = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Parse(BinaryReader reader) {
			int bytesRead = 0;
			Len = reader.ReadUInt16();
			bytesRead += 2;
			SequenceId = reader.ReadUInt32();
			bytesRead += 4;
			// The type occupies two bytes in the stream, but the byte cast keeps only the low byte
			// before conversion to TextType. The count still adds both bytes.
			TextType = (BlockDefinitionParser.TextType)(byte)reader.ReadUInt16();
			bytesRead += 2;
			TextLen = reader.ReadUInt16();
			bytesRead += 2;
			StringBuilder sb = new StringBuilder();
			TextData = sb.Append(reader.ReadChars(this.TextLen)).ToString();
			bytesRead += this.TextLen;
			// Example: Len 20 with a 5-character text counts 2+4+2+2+5 = 15 bytes, so 5 bytes are
			// skipped. A negative result skips nothing.
			int remaining = this.Len - bytesRead;
			for (int i = 0; i < remaining; i++) {
				reader.ReadByte();
			}
		}
	}
}
