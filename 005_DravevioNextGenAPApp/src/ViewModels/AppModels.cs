namespace Dravevio.NextGenAP.App.ViewModels
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.BlockElements;
    using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
    using Dravevio.NextGenAP.Controls.SequenceElements;
    using global::Core.Lib.BaseClass;
    using Newtonsoft.Json;

    /// <summary>What reading a block library gives the editor.</summary>
    public class BlockFileImportResult
    {
        public IEnumerable<BlockElement> Blocks { get; set; }

        public IEnumerable<BaseBlockIoElement> SystemInputs { get; set; }

        public IEnumerable<BaseDiagramOutputElement> SystemOutputs { get; set; }

        public IEnumerable<SequenceStateElement> States { get; set; }

        public IEnumerable<BaseDiagramOutputElement> StateTransitionOutputs { get; set; }

        public bool SequenceProgrammingSupported { get; set; }

        /// <summary>The block library version.</summary>
        public uint Version { get; set; }
    }

    /// <summary>What reading a project archive (block library and program) gives the editor.</summary>
    public class BlockFileAndProgramFileImportResult : BlockFileImportResult
    {
        public ProgramBinaryParser ProgramBinaryParser { get; set; }

        public uint ChecksumProgram { get; set; }

        public uint BlockFileVersion { get; set; }

        /// <summary>The archive was written for the connected drive.</summary>
        public bool IsDriveMatching { get; set; }

        /// <summary>The archive was written for the connected drive's controller type.</summary>
        public bool IsControllerMatching { get; set; }

        public bool MetadataMatched { get; set; }

        public bool FirmwareTypeAndVersionMatched { get; set; }

        /// <summary>The firmware version the archive's program was written for.</summary>
        public System.Version FirmwareVersion { get; set; }
    }

    /// <summary>The drive a program in a project archive was written for.</summary>
    public class ProgramDriveInfo
    {
        public string OperatorCode { get; set; }

        public string RobotSerialNumber { get; set; }

        public string ControllerType { get; set; }
    }

    /// <summary>The description stored beside a program in a project archive.</summary>
    public class ProgramMetadata
    {
        public ProgramDriveInfo DriveInfo { get; set; } = new ProgramDriveInfo();

        public DriveProperties DriveProperties { get; set; }

        public string Version { get; set; }

        public string ProgramVersion { get; set; }

        public string APEngineVersion { get; set; }

        public string APLibraryVersion { get; set; }

        public string BlockLibVersion { get; set; }

        public string BlockLibNumber { get; set; }

        public string BuildTime { get; set; }

        public string DriveType { get; set; }

        public bool IsDemoMode { get; set; }

        public string ToJson() => JsonConvert.SerializeObject(this);

        public string ToXmlString()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(ProgramMetadata)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static ProgramMetadata FromXml(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (ProgramMetadata)new XmlSerializer(typeof(ProgramMetadata)).Deserialize(reader);
            }
        }
    }
}
