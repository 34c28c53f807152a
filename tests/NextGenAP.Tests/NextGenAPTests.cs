/*
 * Runs the editor's program binary format and undo history without the WPF hosts. Block builds raw
 * block containers and ReadProgram parses them into a ProgramSection, so every program test
 * depends on Block's byte layout matching what ProgramSection.Parse expects. The tests write
 * sections back and compare them byte for byte, carry block coordinates through an ExtraSection,
 * and encode constants and comments. Definition builds a minimal block-definition stream, which
 * the parser tests read as it is, splice or extend with trailing bytes. The last two tests check
 * the UndoRedoStack's order and capacity.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.BinaryIO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection.DataItems;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.UndoRedo;
using Xunit;

// The editor's WPF hosts cannot run under Mono, so the program and its sections are driven
// through the section classes that the program reader and generator call in turn.
public class NextGenAPTests
{
    // A block container: header, id, type, execution id, output value, its inputs.
    private static byte[] Block(ushort id, ushort type, uint executionId, params (ushort type, ushort connection, uint value)[] inputs)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write((ushort)ContainerType.Block);
        // The size counts 32-bit words of the whole container, including this 4-byte header. A
        // block with one input is 28 bytes, so the field holds 7, which is why blocks.Length / 4
        // gives ReadProgram the total size.
        w.Write((ushort)(5 + 2 * inputs.Length));
        w.Write(id);
        w.Write(type);
        w.Write(executionId);
        w.Write(0f);
        w.Write((ushort)inputs.Length);
        // The zero after the input count brings the fixed part to 16 bytes, a whole number of
        // words.
        w.Write((ushort)0);
        foreach (var input in inputs)
        {
            // Each input is 8 bytes, two words, hence the 2 * inputs.Length in the size.
            w.Write(input.type);
            w.Write(input.connection);
            w.Write(input.value);
        }
        return ms.ToArray();
    }

    private static ProgramSection ReadProgram(BinaryReader reader, ProgramInfo info, int words)
    {
        // Size has to be set before Parse. For the two blocks of the round-trip test it is 7 + 9 =
        // 16 words.
        var section = new ProgramSection { Size = (ushort)words };
        section.Parse(reader, info);
        return section;
    }

    [Fact]
    public void ProgramOfBlocksIsWrittenAndReadBackTheSame()
    {
        // Block 6 takes block 5's output (value 1) and a parameter. The assertion below expects
        // its first input to be typed Numeric.
        var blocks = Block(5, 0, 1, (0, (ushort)ConnectionType.Constant, 1u))
            .Concat(Block(6, 1, 2, (1, (ushort)ConnectionType.OutputOfBlock, 1u), (1, (ushort)ConnectionType.Parameter, 0x10000001u))).ToArray();
        var image = new MemoryStream();
        var writer = new String32AppendBinaryWriter(image);
        var info = new ProgramInfo { UserVersion = 3, EngineVersion = 0x01000000, BlockLibraryVersion = 7, DescText = "Pump" };
        // ProcessData comes before WriteToFile; the reading side only calls Parse.
        info.ProcessData();
        info.WriteToFile(writer);
        writer.Write(blocks);
        // Flush so that everything written reaches the stream before it is rewound.
        writer.Flush();

        image.Position = 0;
        var reader = new BinaryReader(image);
        var readInfo = new ProgramInfo();
        readInfo.Parse(reader);
        // The info and the program are parsed in turn from one reader, so the blocks are read from
        // where info.Parse stopped.
        var program = ReadProgram(reader, readInfo, blocks.Length / 4);

        Assert.Equal(("Pump", 3u, 7u), (readInfo.DescText.TrimEnd('\0'), readInfo.UserVersion, readInfo.BlockLibraryVersion));
        Assert.Equal(new uint[] { 1, 2 }, program.BlockContainers.Select(b => b.ExecutionId));
        Assert.Equal(InputItem.InputType.Numeric, program.BlockContainers[1].InputItems[0].Type);

        var written = new MemoryStream();
        program.WriteToFile(new String32AppendBinaryWriter(written), BinGeneratorWriteMode.Default);
        // Byte-for-byte equality means the writer reproduces the container headers, sizes and
        // padding exactly as Block built them.
        Assert.Equal(blocks, written.ToArray());
    }

    [Fact]
    public void BlockPositionsTravelInTheExtraSection()
    {
        var blocks = Block(5, 0, 1).Concat(Block(6, 0, 2)).ToArray();
        // The blocks are parsed with no info header, and a blank ProgramInfo is enough for that.
        var program = ReadProgram(new BinaryReader(new MemoryStream(blocks)), new ProgramInfo(), blocks.Length / 4);
        program.BlockContainers[1].CoordX = 270;
        program.BlockContainers[1].CoordY = 60;
        var extra = new ExtraSection();
        extra.ProcessData(program);
        var bytes = new MemoryStream();
        extra.WriteToFile(new BinaryWriter(bytes));

        // The blocks are reloaded from the original bytes, so the coordinates asserted below can
        // only come from the extra section.
        var reloaded = ReadProgram(new BinaryReader(new MemoryStream(blocks)), new ProgramInfo(), blocks.Length / 4);
        var reader = new BinaryReader(new MemoryStream(bytes.ToArray()));
        var type = (ContainerType)reader.ReadUInt16();
        // The section's own header, type then size, is read off first and handed to Parse.
        new ExtraSection().Parse(reader, reloaded, type, reader.ReadUInt16());

        Assert.Equal(ContainerType.Extra, type);
        Assert.Equal((270u, 60u), (reloaded.BlockContainers[1].CoordX, reloaded.BlockContainers[1].CoordY));
    }

    [Theory]
    [InlineData(10d, 10, 0)]
    [InlineData(0.5d, 5, 1)]
    [InlineData(0d, 0, 0)]
    public void ConstantKeepsItsDigitsAndDecimalPlaces(double number, int stored, int places)
    {
        var constant = new Constant();
        // The number is formatted in the current UI culture, so its decimal separator is the one
        // this culture uses.
        constant.ProcessData(new IoState { Value = number.ToString(CultureInfo.CurrentUICulture) });

        // Value holds the digits as an Int32 and DisplayFormat's high byte holds the decimal
        // places: 0.5 gives 5 with 1 place, and 10 gives 10 with 0 places.
        Assert.Equal((stored, places), (BitConverter.ToInt32(constant.Value, 0), constant.DisplayFormat >> 8));
    }

    [Fact]
    public void BlankCommentKeepsTheNextCommentInPlace()
    {
        var blocks = Block(5, 0, 1, (0, (ushort)ConnectionType.Constant, 1u));
        var block = ReadProgram(new BinaryReader(new MemoryStream(blocks)), new ProgramInfo(), blocks.Length / 4).BlockContainers[0];
        var bytes = new MemoryStream();
        var writer = new String32AppendBinaryWriter(bytes);
        // A blank comment is written first, so the second one is found only if the blank one's
        // length is recorded correctly.
        foreach (var text in new[] { " ", "Fill" })
        {
            block.InputItems[0].CommentText = text;
            var comment = new Comment();
            comment.ProcessData(block, block.InputItems[0]);
            comment.WriteToFile(writer);
        }
        writer.Flush();

        var reader = new BinaryReader(new MemoryStream(bytes.ToArray()));
        // The first comment is parsed and discarded; how much it consumes decides where the next
        // one starts.
        new Comment().Parse(reader);
        var next = new Comment();
        next.Parse(reader);

        Assert.Equal("Fill", next.Text);
    }

    private static byte[] Definition(params byte[] trailing)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write(2u); w.Write(4096u);
        // This ushort at offset 8 is the list count, which ListWithoutParserIsSkippedWhole
        // overwrites with 2.
        w.Write((ushort)1);
        w.Write((ushort)BlockDefinitionParser.ListType.BlockGroups);
        w.Write((ushort)1); w.Write(0u);
        w.Write((ushort)17); w.Write((ushort)BlockDefinitionParser.TextType.UTF8); w.Write((ushort)5);
        w.Write("Logic".ToCharArray());
        w.Write((ushort)1); w.Write(42u);
        // Any extra bytes go after the last list, for the padding test.
        w.Write(trailing);
        return ms.ToArray();
    }

    [Fact]
    public void BlockDefinitionIsParsed()
    {
        var parser = new BlockDefinitionParser();
        parser.ReadStream(new MemoryStream(Definition()));

        var group = parser.BlockGroups.Items.Single();
        Assert.Equal((2u, "Logic", 42u), (parser.Version, group.TextData, group.IDdata.Single()));
    }

    [Fact]
    public void ListWithoutParserIsSkippedWhole()
    {
        var plain = Definition();
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write(plain, 0, 8);
        w.Write((ushort)2);
        w.Write((ushort)BlockDefinitionParser.ListType.Comments);
        // This is a Comments list with a four-byte body. The parser must step over all of it to
        // find the BlockGroups list that follows.
        w.Write((ushort)1); w.Write(4u); w.Write(0x01020304u);
        // The rest of the plain definition follows from offset 10, which is its BlockGroups list.
        w.Write(plain, 10, plain.Length - 10);
        var parser = new BlockDefinitionParser();
        parser.ReadStream(new MemoryStream(ms.ToArray()));

        Assert.Equal("Logic", parser.BlockGroups.Items.Single().TextData);
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(4, false)]
    public void OnlyZeroPaddingMayFollowTheLists(int trailingBytes, bool accepted)
    {
        var parser = new BlockDefinitionParser();
        Action read = () => parser.ReadStream(new MemoryStream(Definition(new byte[trailingBytes])));

        // Three zero bytes after the lists are accepted and four are rejected. The failure's
        // message is carried on the InnerException.
        if (accepted) read();
        else Assert.Contains("Unexpected data", Assert.Throws<Exception>(read).InnerException.Message);
    }

    [Fact]
    public void EditIsUndoneAndRedone()
    {
        // Each stack holds at most two entries.
        var undo = new UndoRedoStack(2);
        var redo = new UndoRedoStack(2);
        SequenceHostState before = new SequenceHostState(), middle = new SequenceHostState(), after = new SequenceHostState();
        undo.Push(before, "first", 1, 1);
        undo.Push(middle, "second", 2, 2);

        // Undo: the newest entry comes back and the state being left goes to the redo stack.
        var undone = undo.Pop();
        // The redo entry takes the state being left together with the undone entry's name and
        // orders.
        redo.Push(after, undone.ItemName, undone.SelectedSequenceStateOrder, undone.NextSequenceStateOrder);
        var redone = redo.Pop();

        Assert.Same(middle, undone.SequenceHostState);
        Assert.Same(after, redone.SequenceHostState);
        Assert.Equal("second", redone.ItemName);
        // The redo stack held one entry, so popping it again gives null rather than throwing.
        Assert.Null(redo.Pop());
    }

    [Fact]
    public void FullHistoryDropsItsOldestEntry()
    {
        var stack = new UndoRedoStack(2);
        stack.Push(new SequenceHostState(), "a", 1, 1);
        stack.Push(new SequenceHostState(), "b", 2, 2);
        // The third push exceeds the capacity of 2, so "a", the oldest entry, is dropped and the
        // rest enumerate oldest first.
        stack.Push(new SequenceHostState(), "c", 3, 3);

        Assert.Equal(new[] { "b", "c" }, stack.Select(i => i.ItemName));
    }
}
