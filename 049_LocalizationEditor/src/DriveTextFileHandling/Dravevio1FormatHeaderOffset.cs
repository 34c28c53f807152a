namespace LocalizationEditor.DriveTextFileHandling
{
    /// <summary>
    /// Describes the byte offset of a file's header to access certain information.
    /// In addition see <see cref="Dravevio1FormatConstants"/>.
    /// </summary>
    internal class Dravevio1FormatHeaderOffset
    {
        /// <summary>
        /// The offset to the preamble.
        /// Size is <value>2</value> byte and value <see cref="Dravevio1FormatConstants.Dravevio1FormatPreamble"/> is expected.
        /// </summary>
        public const int Preamble = 0;

        /// <summary>
        /// The offset to information about the file size (size is 4 bytes).
        /// </summary>
        public const int FileSize = 2;

        /// <summary>
        /// The offset to the file type.
        /// Size is <value>2</value> byte and value <see cref="Dravevio1FormatConstants.EndUserTextsFileType"/> is expected.
        /// </summary>
        public const int FileType = 6;

        /// <summary>
        /// The offset to the file format version.
        /// Size is <value>4</value> byte and value <see cref="Dravevio1FormatConstants.FileFormatVersion"/> is expected.
        /// </summary>
        public const int FileFormatVersion = 8;

        /// <summary>
        /// The offset to the text version of the END_USER_TEXT file defined by the user interface team.
        /// Size is <value>4</value> byte.
        /// </summary>
        public const int TextVersion = 12;

        /// <summary>
        /// The offset to the number of the drive for which the text was made for (can be 0 to be drive independent)
        /// Size is <value>2</value> bytes.
        /// </summary>
        public const int TargetDrive = 16;

        /// <summary>
        /// The offset to the target drive version.
        /// Size is <value>4</value> byte.
        /// </summary>
        public const int TargetDriveVersion = 18;

        /// <summary>
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int OffsetTo32BitTypeSummary = 22;

        /// <summary>
        /// The offset to the number of items of a specified type (as another 16 bit offset is the information package).
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int NumberOf32BitTypeItems = 24;

        /// <summary>
        /// The offset to the size in bytes of a type item.
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int DataLengthOf32BitTypeItem = 26;

        /// <summary>
        /// The offset to the summary of the 64 bit types, that are present in the file.
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int OffsetTo64BitTypeSummary = 28;

        /// <summary>
        /// The offset to the number of items of a specified 64 bit type (as another 16 bit offset is the information package).
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int NumberOf64BitTypeItems = 30;

        /// <summary>
        /// The offset to the size in bytes of a type item.
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int DataLengthOf64BitTypeItem = 32;

        /// <summary>
        /// The offset to the 32 bit offset to identifier data mapping table. 
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int OffsetTo32BitIdentifierDataMapping = 34;

        /// <summary>
        /// The offset to the size in bytes of a identifier data mapping item.
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int DataLengthOf32BitMapItem = 36;

        /// <summary>
        /// The offset to the total size of the identifier data mapping table.
        /// Size is <value>4</value> byte.
        /// </summary>
        public const int SizeOf32BitIdentifierDataMapping = 38;

        /// <summary>
        /// The offset to the 64bit type identifier data mapping table.
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int OffsetTo64BitIdentifierDataMapping = 42;

        /// <summary>
        /// The offset to the size in bytes of a identifier data mapping item.
        /// Size is <value>2</value> byte.
        /// </summary>
        public const int DataLengthOf64BitMapItem = 44;

        /// <summary>
        /// The offset to the total size of the identifier data mapping table.
        /// Size is <value>4</value> byte.
        /// </summary>
        public const int SizeOf64BitIdentifierDataMapping = 46;

        /// <summary>
        /// The offset to the data section (identifier data mapping tables) in the file.
        /// Size is <value>4</value> byte.
        /// </summary>
        public const int OffsetToData = 50;

        /// <summary>
        /// The offset describes the size of the data area from the end of the header (or the start of the data area).
        /// It describes the real length of the data area without the LANSARA at the end.
        /// Size is <value>4</value> byte.
        /// </summary>
        public const int SizeOfDataArea = 54;
    }
}
