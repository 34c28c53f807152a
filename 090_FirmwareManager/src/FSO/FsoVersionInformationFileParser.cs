/*
 * Decodes a fixed-length FSO version record into FsoVersInfoData from a file path, a stream or a
 * byte array. The path overload opens a read-only FileStream and passes it to the stream overload.
 * The stream overload reads up to the record length from the start and passes the bytes to the
 * array overload, where the fields are decoded. Each overload returns null instead of throwing
 * when input is missing, too short or unreadable, and logs the reason.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Decodes the fixed 38-byte record using BitConverter, which follows machine byte order. Field
    /// layout: LANSARA at 0 (4 bytes), MRP at 4 (22 bytes), SwId at 26, SwVers at 30, FpgaVers at 34,
    /// FpgaType at 36 (2 bytes each).
    /// </summary>
    public class FsoVersionInformationFileParser : IFsoVersionInformationFileParser
    {
        private const int lansaraFieldOffset = 0;

        private const int fpgaTypeFieldOffset = 36;

        private const int fpgaVersFieldOffset = 34;

        private const int mrpFieldOffset = 4;

        private const int swIdFieldOffset = 26;

        private const int swVersFieldOffset = 30;

        /// <summary>
        /// Minimum accepted record length; the stream overload reads no more than this, and the
        /// array overload ignores any bytes beyond it.
        /// </summary>
        private const int versInfoDataFileExpectedLength = 38;

        private readonly IFileSystem fileSystem;

        private readonly ICustomLogger logger;

        public FsoVersionInformationFileParser(
            ICustomLogger logger,
            IFileSystem fileSystem)
        {
            this.logger = logger;
            this.fileSystem = fileSystem;
        }

        /// <inheritdoc />
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "Stream will close after reader disposal.")]
        public FsoVersInfoData ParseFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                logger.Warn("Unable to parse FSO VersInfoData - incorrect Path");
                return null;
            }

            // A missing file is only logged at this point; the FileStream constructor below then
            // throws, and the catch returns null.
            if (!fileSystem.File.Exists(filePath))
            {
                logger.Warn($"Unable to parse FSO VersInfoData - file '{filePath}' does not exist");
            }

            try
            {
                // The stream is not disposed here, because the BinaryReader in the stream overload
                // closes it when disposed.
                var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                return ParseFile(fileStream);
            }
            catch (Exception e)
            {
                logger.Error($"Error while parsing FSO VersInfoData file: {e}");
                return null;
            }
        }

        /// <inheritdoc />
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "Stream will close after reader disposal.")]
        public FsoVersInfoData ParseFile(Stream file)
        {
            if (file == null)
            {
                logger.Warn("Unable to parse FSO VersInfoData - incorrect stream");
                return null;
            }

            try
            {
                using (var reader = new BinaryReader(file))
                {
                    // Rewinding makes the read start at the head of the record even if the caller
                    // has already moved the stream; an unseekable stream throws here and ends in
                    // the catch.
                    reader.BaseStream.Position = 0;
                    // ReadBytes returns fewer bytes at the end of the stream rather than throwing,
                    // so a short stream is rejected by the length check in the array overload.
                    var fileContent = reader.ReadBytes(versInfoDataFileExpectedLength);
                    return ParseFile(fileContent);
                }
            }
            catch (Exception e)
            {
                logger.Error($"Error while parsing FSO VersInfoData file: {e}");
                return null;
            }
        }

        /// <inheritdoc />
        public FsoVersInfoData ParseFile(byte[] fileContent)
        {
            // Length is checked before any BitConverter call, so every offset read below lies
            // inside the buffer; longer input is accepted and its tail is ignored.
            if (fileContent == null || fileContent.Length < versInfoDataFileExpectedLength)
            {
                logger.Warn("Unable to parse FSO VersInfoData - incorrect format");
                return null;
            }

            // Skip and Take copy bytes 4 to 25 into a new 22-byte array, so MrpData does not share
            // the caller's buffer.
            return new FsoVersInfoData
            {
                Lansara = BitConverter.ToUInt32(fileContent, lansaraFieldOffset),
                MrpData = fileContent.Skip(mrpFieldOffset).Take((int)FsoVersInfoData.LenMrpData).ToArray(),
                SwId = BitConverter.ToUInt32(fileContent, swIdFieldOffset),
                SwVers = BitConverter.ToUInt32(fileContent, swVersFieldOffset),
                FpgaVers = BitConverter.ToUInt16(fileContent, fpgaVersFieldOffset),
                FpgaType = BitConverter.ToUInt16(fileContent, fpgaTypeFieldOffset)
            };
        }
    }
}
