using System.IO;
using System.Linq;
using Dravevio.NextGenAP.App.ViewModels;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.BinaryIO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Ionic.Zip;
using Newtonsoft.Json;
using Xunit;

// The editor's view model, diagram hosts and program reader are WPF-bound and cannot run under
// Mono, so a project archive is written and opened with the pieces its save and open join below
// them: the program image (checksum word, then the program info), and the program description
// (ProgramMetadata) stored as JSON beside it, in one zip.
public class ProjectArchiveTests
{
    private static byte[] ProgramImage(uint lansara)
    {
        var image = new MemoryStream();
        var writer = new String32AppendBinaryWriter(image);
        writer.Write(lansara);
        var info = new ProgramInfo { UserVersion = 3, EngineVersion = 0x01000000, BlockLibraryVersion = 7, DescText = "Pump" };
        info.ProcessData();
        info.WriteToFile(writer);
        writer.Flush();
        return image.ToArray();
    }

    private static byte[] Archive(byte[] program, ProgramMetadata metadata)
    {
        using (var zip = new ZipFile())
        {
            zip.AddEntry("program", program);
            zip.AddEntry("metadata", metadata.ToJson());
            var bytes = new MemoryStream();
            zip.Save(bytes);
            return bytes.ToArray();
        }
    }

    private static string Entry(ZipFile zip, string name)
    {
        var content = new MemoryStream();
        zip.Entries.First(e => e.FileName.EndsWith(name)).Extract(content);
        content.Seek(0L, SeekOrigin.Begin);
        // Read back as the editor reads the description: a reader that drops the byte order mark
        // the zip writes before the text.
        return new StreamReader(content).ReadToEnd();
    }

    [Fact]
    public void ProjectArchiveIsSavedAndOpenedAgain()
    {
        var metadata = new ProgramMetadata { ProgramVersion = "3", BlockLibVersion = "7", DriveType = "ACS880" };
        metadata.DriveInfo.RobotSerialNumber = "1234";

        using (var zip = ZipFile.Read(new MemoryStream(Archive(ProgramImage(0x2A), metadata))))
        {
            var program = new MemoryStream();
            zip.Entries.First(e => e.FileName.EndsWith("program")).Extract(program);
            program.Position = 0;
            var reader = new BinaryReader(program);
            var checksum = new LansaraGenerator();
            checksum.Parse(reader);
            var info = new ProgramInfo();
            info.Parse(reader);
            var loaded = JsonConvert.DeserializeObject<ProgramMetadata>(Entry(zip, "metadata"));

            Assert.Equal((0x2Au, "Pump", 3u, 7u), (checksum.Lansara, info.DescText.TrimEnd('\0'), info.UserVersion, info.BlockLibraryVersion));
            Assert.Equal(("3", "ACS880", "1234"), (loaded.ProgramVersion, loaded.DriveType, loaded.DriveInfo.RobotSerialNumber));
        }
    }
}
