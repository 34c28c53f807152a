namespace LocalizationEditor.DriveTextFileHandling
{
    /// <summary>
    /// Describes constants used to construct and parse binaries using the DRAVEVIO1 format.
    /// In addition see <see cref="Dravevio1FormatHeaderOffset"/>.
    /// </summary>
    internal class Dravevio1FormatConstants
    {
        /// <summary>
        /// The preamble used to identify a file using the DRAVEVIO1 format.
        /// </summary>
        public const ushort Dravevio1FormatPreamble = 43953;

        /// <summary>
        /// The file format version to be used as a value for <see cref="Dravevio1FormatHeaderOffset.FileFormatVersion"/>.
        /// </summary>
        public const uint FileFormatVersion = 3;

        /// <summary>
        /// Value used to put in for the LANSARA, because the LANSARA calculation algorithm is not definitely defined.
        /// </summary>
        public const ulong LansaraStubValue = 0xCCCCCCCCCCCCCCCC; // 0xCCCC .. CC is implementation specific but zero is a bad idea so we'd like to use something else

        /// <summary>
        /// The number of bytes used to represent the LANSARA in a file using the DRAVEVIO1 format.
        /// </summary>
        public const int BytesInLansaraSection = sizeof(ulong);

        /// <summary>
        /// Size in bytes of the length of a data entry in a file using the DRAVEVIO1 format.
        /// </summary>
        public const int SizeOfDataEntryLength = sizeof(ushort);

        /// <summary>
        /// The size of the header of a file using the DRAVEVIO1 format in bytes.
        /// </summary>
        public const int HeaderSize = 58;

        /// <summary>
        /// The default value for the target drive. (0 means independent from the drive)
        /// </summary>
        public const ushort TargetDriveDefaultValue = 0;

        /// <summary>
        /// The value for the <see cref="Dravevio1FormatHeaderOffset.FileType"/> of XC-Texts.
        /// </summary>
        public const ushort EndUserTextsFileType = 5;

        /// <summary>
        /// The default text version value.
        /// </summary>
        public const uint TextVersionDefaultValue = 0;

        /// <summary>
        /// The default target drive version value. (0 means independent from the drive)
        /// </summary>
        public const uint TargetDriveVersionDefaultValue = 0;

        /// <summary>
        /// The expected value of the offset in the header at which the data block starts after the identifier and data mapping tables.
        /// </summary>
        public const ushort OffsetTo32BitTypeSummary = HeaderSize;

        /// <summary>
        /// The data size of a data mapping item.
        /// </summary>
        public const ushort SizeOf32BitDataMappingItem = 4 + 4;

        /// <summary>
        /// The data size of a type record.
        /// </summary>
        public const ushort SizeOf32BitPointerTypeRecord = 4 + 4;

        /// <summary>
        /// The data size of a data mapping item.
        /// </summary>
        public const ushort SizeOf64BitDataMappingItem = 8 + 4;

        /// <summary>
        /// The data size of a type record.
        /// </summary>
        public const ushort SizeOf64BitPointerTypeRecord = 4 + 4;
    }
}
