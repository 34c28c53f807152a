/*
 * Round-trips texts through the drive text file format: a DriveTextFileGenerator writes a
 * CustomTextContainer to bytes, and the shared DriveTextFileReader parses them back into a
 * container and a ValidityLevel. Both sides get a logger proxy that ignores every call, so the
 * tests see only the returned values.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Core.Lib.Interface;
using LocalizationEditor.DriveTextFileHandling;
using Xunit;

namespace LocalizationEditor.Tests
{
    public class DriveTextFileTests
    {
        // The shell's logger: every call answered with nothing.
        class NoLogger : RealProxy
        {
            NoLogger() : base(typeof(ICustomLogger)) { }
            /// <summary>
            /// Answers every logger method, whatever its signature, with a null return value and no
            /// out arguments.
            /// </summary>
            public override IMessage Invoke(IMessage m) => new ReturnMessage(null, null, 0, null, (IMethodCallMessage)m);
            public static ICustomLogger Create() => (ICustomLogger)new NoLogger().GetTransparentProxy();
        }

        /// <summary>
        /// One reader per test instance; xUnit creates a new class instance for each test, so no
        /// reader state carries over between tests.
        /// </summary>
        readonly DriveTextFileReader reader = new DriveTextFileReader(NoLogger.Create());

        // As the editor saves the edited texts and reads them back from the drive.
        [Fact]
        public void TextsWrittenToTheDriveFileAreReadBack()
        {
            var texts = new CustomTextContainer();
            texts.AddOrReplaceText(0x01000005UL, "Pump 1");
            // An id wider than 32 bits and a text with non-ASCII letters; both must come back
            // unchanged after the round trip.
            texts.AddOrReplaceText(0x0200000100000007UL, "Überdruck Kühlkreis");
            // An empty text still counts as an entry: the read-back count is 3, and the empty
            // string comes back rather than a missing item.
            texts.AddOrReplaceText(0x01000009UL, "");

            byte[] file = new DriveTextFileGenerator(NoLogger.Create()).GenerateTextFileContent(texts);
            var (read, validity) = reader.ReadDriveTextFile(file);

            // The first two bytes of the written file, read with BitConverter as a UInt16, must
            // equal this fixed value.
            Assert.Equal(43953, BitConverter.ToUInt16(file, 0));
            Assert.Equal(ValidityLevel.Valid, validity);
            Assert.Equal(3, read.Count);
            Assert.Equal("Pump 1", read.GetItem(0x01000005UL));
            Assert.Equal("Überdruck Kühlkreis", read.GetItem(0x0200000100000007UL));
            Assert.Equal("", read.GetItem(0x01000009UL));
        }

        // So many long-id texts that their record table runs past 64 KiB.
        [Fact]
        public void TextsOfARecordTablePast64KiBAreReadBack()
        {
            var texts = new CustomTextContainer();
            for (ulong i = 0; i < 6000; i++)
                texts.AddOrReplaceText(0x0200000100000000UL + i, "Text " + i);

            var (read, _) = reader.ReadDriveTextFile(new DriveTextFileGenerator(NoLogger.Create()).GenerateTextFileContent(texts));

            Assert.Equal(6000, read.Count);
            Assert.Equal("Text 5999", read.GetItem(0x0200000100000000UL + 5999));
        }

        // A file that is missing, too short or of another format is refused without a container.
        [Theory]
        [InlineData(-1)]
        [InlineData(20)]
        [InlineData(0)]
        public void FileOfAnotherFormatIsRefused(int case_)
        {
            // -1 passes null, 20 passes twenty zero bytes, and 0 builds a valid file from an empty
            // container.
            byte[] file = case_ < 0 ? null : case_ > 0 ? new byte[case_] : new DriveTextFileGenerator(NoLogger.Create()).GenerateTextFileContent(new CustomTextContainer());
            // Inverting every bit of the first byte breaks only the leading value of an otherwise
            // valid file, so the reader must refuse it on that alone.
            if (case_ == 0) file[0] ^= 0xFF;
            var (read, validity) = reader.ReadDriveTextFile(file);
            Assert.Equal(ValidityLevel.IncorrectFormat, validity);
            Assert.Null(read);
        }
    }
}
