/*
 * Reads a list header made of a 16-bit item count and a 32-bit size, then parses that many Block
 * records in sequence. Each record's own skip leaves the reader at the start of the next one.
 */
namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;

	public class Blocks : ItemList
	{
		List<Block> items;
		public List<Block> Items { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.items; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.items = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Parse(BinaryReader reader) {
			base.ListCount = reader.ReadUInt16();
			ListSize = reader.ReadUInt32();
			Items = new List<Block>();
			// A count of zero yields an empty list, not null.
			for (int i = 0; i < this.ListCount; i++) {
				Block block = new Block();
				block.Parse(reader);
				Items.Add(block);
			}
		}
	}
}
