/*
 * Decodes a firmware version header into an FsoVersInfoData from its first 38 bytes. The path
 * overload checks the path and its existence through the injected file system, opens the file and
 * passes the stream on. The stream overload rewinds, reads up to 38 bytes and passes them to the
 * byte overload, which decodes fixed offsets. Each overload logs and returns null on bad input or
 * a caught exception instead of throwing.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace FirmwareManager.FSO {
    public class FsoVersionInformationFileParser : IFsoVersionInformationFileParser
    {
        #region private Variables

        private readonly IFileSystem _fileSystem;
        private readonly ICustomLogger _logger;

        #endregion
        #region c'tor

        [MethodImpl(MethodImplOptions.NoInlining)] public FsoVersionInformationFileParser(ICustomLogger logger, IFileSystem fileSystem) {
            _logger = logger;
            _fileSystem = fileSystem;
        }

		#endregion

		#region public Methods

		[MethodImpl(MethodImplOptions.NoInlining)] public FsoVersInfoData ParseFile(string filePath) {
                        if (string.IsNullOrWhiteSpace(filePath)) {
                _logger.Warn("Invalid file path argument passed to parser");
                return null;
            }

            if (!_fileSystem.File.Exists(filePath)) {
                _logger.Warn("The firmware path '" + filePath + "' specified could not be found");
                return null;
            }

            try {
                var file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                return ParseFile(file);
            }
            catch (Exception ex) {
                _logger.Error(string.Format("Error occurred opening the file: {0}", ex));
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public FsoVersInfoData ParseFile(Stream file) {
            if (file == null) {
                _logger.Warn("Invalid file argument passed to parser");
                return null;
            }

            try {
                // Disposing the BinaryReader also closes the stream it wraps, so the caller's
                // stream is unusable after parsing.
                using (var reader = new BinaryReader(file)) {
                    // Rewinding parses from the first byte even if the stream was already read
                    // from; a non-seekable stream throws here and ends up as null via the catch.
                    reader.BaseStream.Position = 0;
                    byte[] data;

                    // ReadBytes returns fewer bytes on a short stream rather than throwing, so a
                    // truncated file reaches the length check in the byte overload and yields
                    // null.
                    data = reader.ReadBytes(38);

                    return ParseFile(data);
                }
            }
            catch (Exception ex) {
                _logger.Error(string.Format("Error occurred opening the file: {0}", ex));
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public FsoVersInfoData ParseFile(byte[] fileContent) {
            // 38 bytes is the whole header: 4 LANSARA, 22 product data, 4 SW id, 4 SW version, 2 FPGA
            // version, 2 FPGA type.
            if (fileContent == null || fileContent.Length < 38) {
                _logger.Warn("Invalid fileContent argument passed to parser");
                return null;
            }

            var result = new FsoVersInfoData();

            // BitConverter follows the host byte order, so on a little-endian machine bytes 01 00
            // 00 00 at offset 0 give Lansara 1.
            result.Lansara = BitConverter.ToUInt32(fileContent, 0); //Bytes 0-3
            // Skip(4).Take(22) copies bytes 4 to 25 into a new array, replacing the empty one the
            // constructor allocated.
            result.MrpData = fileContent.Skip(4).Take((int) FsoVersInfoData.LenMrpData)
                           .ToArray(); //Bytes 4-25
            result.SwId = BitConverter.ToUInt32(fileContent, 26); //Bytes 26-29
            result.SwVers = BitConverter.ToUInt32(fileContent, 30); //Bytes 30-33
            result.FpgaVers = BitConverter.ToUInt16(fileContent, 34); //Bytes 34-35
            result.FpgaType = BitConverter.ToUInt16(fileContent, 36); //Bytes 36-37

            return result;
        }

		#endregion
	}
}
