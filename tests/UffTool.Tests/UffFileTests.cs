/*
 * Round-trip tests for the UFF container format. Sections are built in memory, turned into bytes
 * by UffContainer.Serialize, and read back by DeSerialize, which reports a checksum mismatch
 * through its ref flag instead of throwing. WriteFile builds a four-section sample file. The other
 * tests read that file back, flip bytes at known offsets, or write single sections to check one
 * field layout at a time. Write and Read are the only paths between sections and bytes in these
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using UffTool.Elements;
using UffTool.Sections;
using UffTool.UffSections;
using Xunit;

namespace UffTool.Tests
{
    public class UffFileTests
    {
        // A file with a parameter store, a parameter flag inside an IF block, a parameter creation
        // section and a version section, as a tool writes it.
        static byte[] WriteFile()
        {
            // Value 1500 is stored as U16 with unit 7 and display format 2, and the read-back test
            // expects those same numbers.
            var store = new UffParameterStoreSection(0, 0);
            store.AddData(3, 20, ValueDataType.U16, 1, 1500u, 7, 2);
            // The signed -5 is kept as its 32-bit two's-complement pattern, which is why the
            // read-back test expects 0xFFFFFFFB.
            store.AddData(4, 20, ValueDataType.Undefined, 1, -5, 0, 0);

            // Group 229 is the field the read-back test checks on the IF section.
            var ifSection = new UffIfSection(1, 229, CompFunc.EQUAL, 2);
            var flag = new UffParFlag(FlagAttribute.param_set_hd_menu, 20);
            flag.AddParams(new byte[] { 3, 4 });
            // The flag becomes a subsection of the IF block, not a top-level section, so the read
            // file still has four top-level sections.
            ifSection.AddSubSection(flag);

            var create = new UffParCreate(1);
            create.AddGroup(2, 20, 1, 0);
            // GetParIdx combines group 20 and parameter 3 into one index, and the read-back GenInt
            // reports ParamIndex 3 and Max 3000.
            create.AddGenInt(0, UffParCreate.GetParIdx(20, 3), 0x11, 8, 0x0203, 1500, 0, 3000);

            // The order of the arguments is the order of SectionList after reading: store, IF,
            // create, version.
            return Write(store, ifSection, create, new UffVersion { Type = eUffVersion.V_PARAMETER, BaseVersionInfo = new[] { 2, 7 } });
        }

        /// <summary>
        /// Returns the container together with the flag that DeSerialize sets by reference, so a
        /// test can check the data and the checksum result separately.
        /// </summary>
        static (UffContainer, bool) Read(byte[] file)
        {
            var container = new UffContainer();
            bool lansaraError = false;
            container.DeSerialize(new MemoryStream(file), ref lansaraError);
            return (container, lansaraError);
        }

        [Fact]
        public void WrittenFileReadsBackSectionBySection()
        {
            // Goes through a real temporary file so that the written bytes are read back from
            // disk, not from the same array.
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, WriteFile());

            var (container, lansaraError) = Read(File.ReadAllBytes(path));
            File.Delete(path);

            Assert.False(lansaraError);
            var sections = container.SectionList;
            Assert.Equal(4, sections.Count);

            var store = Assert.IsType<UffParameterStoreSection>(sections[0]);
            // Data is read back as uint, so -5 shows up as 0xFFFFFFFB.
            Assert.Equal(new uint[] { 1500u, 0xFFFFFFFBu }, store.ParameterData.Select(p => p.Data));
            Assert.Equal(7, store.ParameterData[0].Unit);
            Assert.Equal(2, store.ParameterData[0].DisplayFormat);

            var ifSection = Assert.IsType<UffIfSection>(sections[1]);
            Assert.Equal(229, ifSection.Group);
            // Assert.Single fails unless the IF section holds exactly one subsection.
            var flag = Assert.IsType<UffParFlag>(Assert.Single(ifSection.GetSubSections()));
            Assert.Equal(new byte[] { 3, 4 }, flag.ParamIds);
            Assert.Equal(20, flag.GroupIds[0]);

            var create = Assert.IsType<UffParCreate>(sections[2]);
            Assert.Equal(20, Assert.Single(create.Groups).Index);
            var genInt = Assert.IsType<GenInt>(Assert.Single(create.Params));
            Assert.Equal(3000u, genInt.Max);
            Assert.Equal(3, genInt.ParamIndex);

            var version = Assert.IsType<UffVersion>(sections[3]);
            Assert.Equal(new[] { 2, 7 }, version.BaseVersionInfo);
        }

        [Fact]
        public void ChangedValueIsCaughtByTheSectionChecksum()
        {
            var file = WriteFile();
            // The store's first value, 1500, sits in the section after the header and the store's
            // own first words; change it and leave the stored checksum as it was.
            int at = Enumerable.Range(0, file.Length - 4).First(i => BitConverter.ToUInt32(file, i) == 1500u);
            file[at] ^= 0x01;

            var (container, lansaraError) = Read(file);

            // The reader still returns the section, carrying the changed value 1501, and only
            // raises the flag.
            Assert.True(lansaraError);
            Assert.Equal(1501u, ((UffParameterStoreSection)container.SectionList[0]).ParameterData[0].Data);
        }

        [Theory]
        [InlineData("short", typeof(EndOfStreamException))]
        [InlineData("header type", typeof(Exception))]
        [InlineData("unknown section", typeof(NotImplementedException))]
        [InlineData("IF end without IF", typeof(Exception))]
        public void BrokenFileIsRejected(string fault, Type expected)
        {
            var file = WriteFile();
            // The first section after the header starts at word 5 (checksum, type, size, count).
            const int firstSectionType = 5 * 4;
            // Each case breaks one thing. "short" drops the last 6 bytes, "header type" overwrites
            // the low byte of the header's type word, and the last two write a section type word
            // at byte 20.
            switch (fault)
            {
                case "short": file = file.Take(file.Length - 6).ToArray(); break;
                case "header type": file[4] = 1; break;
                case "unknown section": BitConverter.GetBytes(0x7777).CopyTo(file, firstSectionType); break;
                case "IF end without IF": BitConverter.GetBytes((int)eUFFSectionType.UFFSEC_IF_END).CopyTo(file, firstSectionType); break;
            }

            // Assert.Equal on the type wants an exact match, so typeof(Exception) does not accept
            // a subclass. If nothing is thrown, Record.Exception returns null and the assertion
            // fails.
            Assert.Equal(expected, Record.Exception(() => Read(file))?.GetType());
        }

        [Fact]
        public void StoreSectionTakesNoMoreThan497Words()
        {
            // Each AddData call returns Ok or SectionFull instead of throwing, so the limit can be
            // probed one value at a time.
            var store = new UffParameterStoreSection(0, 0);
            // One header word plus 3 words per formatted value: 165 fit, the 166th does not, but a
            // 2-word value without format still does.
            for (int i = 0; i < 165; i++)
                Assert.Equal(eUffSecRetVal.Ok, store.AddData((byte)i, 1, ValueDataType.U32, 1, (uint)i, 0, 0));

            // After 165 U32 values, the room left is too small for another U32 value but big
            // enough for an Undefined one. That boundary is what this test fixes.
            Assert.Equal(eUffSecRetVal.SectionFull, store.AddData(0, 2, ValueDataType.U32, 1, 0u, 0, 0));
            Assert.Equal(eUffSecRetVal.Ok, store.AddData(0, 2, ValueDataType.Undefined, 1, 0u, 0, 0));
        }

        /// <summary>
        /// Sections are added and serialized in the order given.
        /// </summary>
        static byte[] Write(params UFFBase[] sections)
        {
            var container = new UffContainer();
            foreach (var section in sections)
                container.AddUffSection(section);
            var stream = new MemoryStream();
            container.Serialize(stream);
            return stream.ToArray();
        }

        [Fact]
        public void StoreValueWithoutFormatWordLeavesTheNextSectionReadable()
        {
            var store = new UffParameterStoreSection(0, 0);
            // Stores a value of a type that gets no format word. The version section after it can
            // only be read right if the reader skips exactly the words this value took.
            store.AddData(1, 20, ValueDataType.E_EXT_FLOAT, 1, 0x3F800000u, 0, 0);

            var (container, _) = Read(Write(store, new UffVersion { Type = eUffVersion.V_PARAMETER, BaseVersionInfo = new[] { 2, 7 } }));

            Assert.Equal(0x3F800000u, Assert.IsType<UffParameterStoreSection>(container.SectionList[0]).ParameterData.Single().Data);
            Assert.Equal(new[] { 2, 7 }, Assert.IsType<UffVersion>(container.SectionList[1]).BaseVersionInfo);
        }

        [Fact]
        public void AbsoluteMemoryWithOddWordCountIsWrittenAndReadBack()
        {
            // Three 16-bit words make an odd count. Only the first DataSizeU16 entries are
            // compared, so anything the reader keeps beyond them goes unchecked.
            var memory = new UffAbsMemory(1, 0x1000, 3, new System.Collections.Generic.List<ushort> { 0x1111, 0x2222, 0x3333 });

            var (container, _) = Read(Write(memory));

            var read = Assert.IsType<UffAbsMemory>(Assert.Single(container.SectionList));
            Assert.Equal(3u, read.DataSizeU16);
            Assert.Equal(new ushort[] { 0x1111, 0x2222, 0x3333 }, read.Data.Take(3));
        }

        [Fact]
        public void ScalingWith16BitIndicesKeepsEveryIndex()
        {
            var create = new UffParCreate(1);
            // The indices are above the byte range, so they survive the round trip only if each is
            // kept as a full 16-bit value.
            create.AddCScaleGenInt16(5, 3, new ushort[] { 0x1401, 0x1402, 0x1403 });

            var (container, _) = Read(Write(create));

            var scale = Assert.IsType<CScaleGenInt16>(Assert.Single(Assert.IsType<UffParCreate>(Assert.Single(container.SectionList)).CScales));
            Assert.Equal(new ushort[] { 0x1401, 0x1402, 0x1403 }, scale.ParIdx);
        }

        [Fact]
        public void GenericDataReadsBackUnderItsKeys()
        {
            // Elements are stored under string keys and read back by the same key and type.
            var generic = new UffGenericDataContainer();
            generic.Data.AddU32Element("count", 7u);
            generic.Data.AddStringElement("name", "drive");

            var (container, _) = Read(Write(generic));

            var data = Assert.IsType<UffGenericDataContainer>(Assert.Single(container.SectionList)).Data;
            Assert.Equal(7u, data.GetU32Element("count"));
            Assert.Equal("drive", data.GetStringElement("name"));
        }
    }
}
