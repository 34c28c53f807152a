/*
 * Turns a binary drive text file into a CustomTextContainer and reports how well its header
 * checked out. ReadDriveTextFile first runs the header checks, and only an IncorrectFormat result
 * stops parsing, so an Inconsistent file still yields filled texts. The fill step reads two lookup
 * tables, one with 4-byte keys and one with 8-byte keys, into a single key-to-offset map. It then
 * reads each length-prefixed UTF-8 text at its offset plus a data-area base. Errors and warnings
 * go to the injected logger.
 */
using Core.Lib.Extensions;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LocalizationEditor.DriveTextFileHandling
{
    public class DriveTextFileReader : IDriveTextFileReader
    {
        private readonly ICustomLogger logger;

        public DriveTextFileReader(ICustomLogger logger)
        {
            this.logger = logger;
        }

        public (CustomTextContainer, ValidityLevel) ReadDriveTextFile(byte[] driveTextFileContents)
        {
            // A null container is returned only for IncorrectFormat; Valid and Inconsistent both
            // go on to parsing.
            var validityCode = GetValidTdsFileHeader(driveTextFileContents);
            if (validityCode == ValidityLevel.IncorrectFormat) { return (null, validityCode); }

            var newContainer = new CustomTextContainer();
            FillCustomContainerWithDriveFileTexts(newContainer, driveTextFileContents);

            return (newContainer, validityCode);
        }

        private ValidityLevel GetValidTdsFileHeader(byte[] file)
        {
            if (file == null)
            {
                logger.Error("DriveFile error: No file data given");
                return ValidityLevel.IncorrectFormat;
            }

            // The 58-byte minimum keeps every fixed-position header read in bounds, including
            // those in the fill step, whose highest field starts at offset 50.
            if (file.Length < 58)
            {
                logger.Error("DriveFile error: Too small, probably incorrect format");
                return ValidityLevel.IncorrectFormat;
            }

            // Failing hard checks do not return at once, so every bad field is logged before the
            // method returns.
            var validityLevel = ValidityLevel.Valid;

            if (BitConverter.ToUInt16(file, 0) != 43953)
            {
                logger.Error($@"DriveFile error: Unexpected Header fields encountered");
                validityLevel = ValidityLevel.IncorrectFormat;
            }

            if (BitConverter.ToUInt16(file, 6) != 5)
            {
                logger.Error("DriveFile error: Version number unexpected");
                validityLevel = ValidityLevel.IncorrectFormat;
            }

            if (BitConverter.ToUInt32(file, 8) != 3)
            {
                logger.Error($@"DriveFile error: Structure version number unexpected");
                validityLevel = ValidityLevel.IncorrectFormat;
            }

            var eventLogOffset = BitConverter.ToUInt32(file, 2);

            if (eventLogOffset > file.Length)
            {
                logger.Error($@"DriveFile error: Eventlog offset lies beyond the end of the file");
                validityLevel = ValidityLevel.IncorrectFormat;
            }

            if (BitConverter.ToUInt16(file, 22) != ':')
            {
                logger.Error($@"DriveFile error: Unexpected header separator");
                validityLevel = ValidityLevel.IncorrectFormat;
            }

            // The softer checks below run only when all hard checks pass, and they can lower the
            // result only to Inconsistent.
            if (validityLevel != ValidityLevel.Valid)
            {
                return validityLevel;
            }

            if (BitConverter.ToUInt32(file, 12) != 0 || BitConverter.ToUInt16(file, 16) != 0 || BitConverter.ToUInt32(file, 18) != 0)
            {
                logger.Warn($@"DriveFile error: Unexpectedly detected TPM structure. This is not a TDS");
                validityLevel = ValidityLevel.Inconsistent;
            }

            // The < 8 test short-circuits so the index never goes negative, and the earlier offset
            // check keeps this 8-byte read, which ends at eventLogOffset, inside the array.
            if (eventLogOffset < 8 || BitConverter.ToUInt64(file, (int)eventLogOffset - 8) != 14757395258967641292)
            {
                logger.Warn($@"DriveFile error: Could not find eventlog at expected offset...");
                validityLevel = ValidityLevel.Inconsistent;
            }

            if (eventLogOffset < file.Length)
            {
                logger.Warn($@"DriveFile warning: Eventlog offset differs. Octal numbers detected");
                validityLevel = ValidityLevel.Inconsistent;
            }

            return validityLevel;
        }

        private void FillCustomContainerWithDriveFileTexts(CustomTextContainer container, byte[] driveTextFile)
        {
            // Both tables write into this one map, so a records-table entry replaces a short-table
            // entry with the same key.
            var offsetMap = new Dictionary<UInt64, UInt32>();
            // Table sizes are stored in bytes and divided by the entry width: 40 bytes of short
            // entries gives 5 entries of 8 bytes.
            var shortRecordCount = BitConverter.ToUInt32(driveTextFile, 38) / 8;
            int shortRecordOffset = BitConverter.ToUInt16(driveTextFile, 34);
            var recordCount = BitConverter.ToUInt32(driveTextFile, 46) / 12;
            int currentRecordOffset = BitConverter.ToUInt16(driveTextFile, 42);
            var dataAreaOffset = BitConverter.ToUInt32(driveTextFile, 50);

            // A table that overruns the file has its count set to zero rather than aborting, so
            // the other table still loads.
            if (shortRecordOffset > driveTextFile.Length || shortRecordCount > (driveTextFile.Length - shortRecordOffset) / 8)
            {
                logger.Error("DriveFile error: Short record table lies beyond the end of the file");
                shortRecordCount = 0;
            }

            if (currentRecordOffset > driveTextFile.Length || recordCount > (driveTextFile.Length - currentRecordOffset) / 12)
            {
                logger.Error("DriveFile error: Record table lies beyond the end of the file");
                recordCount = 0;
            }

            for (int i = 0; i < shortRecordCount; i++)
            {
                // The key bytes are reversed before conversion, so keys are read in the opposite
                // byte order from values, which BitConverter reads in native order.
                var currentIndex = BitConverter.ToUInt32(
                    driveTextFile.Skip(shortRecordOffset).Take(4).Reverse().ToArray(), 0
                    );
                var currentValue = BitConverter.ToUInt32(driveTextFile, shortRecordOffset + 4);
                shortRecordOffset += 8;
                offsetMap[currentIndex] = currentValue;
            }

            for (int i = 0; i < recordCount; i++)
            {
                var currentIndex = BitConverter.ToUInt64(
                    driveTextFile.Skip(currentRecordOffset).Take(8).Reverse().ToArray(), 0
                    );
                var currentValue = BitConverter.ToUInt32(driveTextFile, currentRecordOffset + 8);
                // Each entry is an 8-byte key followed by a 4-byte offset, 12 bytes in all.
                currentRecordOffset += 12;
                offsetMap[currentIndex] = currentValue;
            }

            void AddEntryText(KeyValuePair<UInt64, UInt32> mapEntry)
            {
                // Computed as long so a large offset plus base cannot overflow; e.g. value 16 with
                // base 200 puts the length at 216 and the text at 218.
                long textOffset = (long)mapEntry.Value + dataAreaOffset;
                if (textOffset + 2 > driveTextFile.Length)
                {
                    logger.Error("DriveFile error: Text offset lies beyond the end of the file");
                    return;
                }

                UInt16 strLen = BitConverter.ToUInt16(driveTextFile, (int)textOffset);
                // Take stops at the end of the array, so a length running past the file yields a
                // shorter text instead of an exception.
                var currentText = driveTextFile.Skip((int)textOffset + 2).Take(strLen).ToArray();
                // Trailing NUL padding is removed after decoding.
                var readText = Encoding.UTF8.GetString(currentText).TrimEnd('\0');

                container.AddOrReplaceText(mapEntry.Key, readText);
            }

            Core.Lib.Extensions.LINQExtensions.ForEach(offsetMap, AddEntryText);
        }

    }
}
