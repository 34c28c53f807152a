/*
 * Parses a drive params byte array into a ParamsContainer. ReadDriveParamsFile first calls
 * CheckSanity, which logs and rejects null input, files under 12 bytes, and header lengths that
 * are below 12 or longer than the file. Only after that check does ProcessFileContents copy the
 * header and read the remaining bytes as 5-byte records, each one identifier byte followed by a
 * 32-bit value. The returned tuple holds either a filled container with Valid, or null with
 * IncorrectFormat.
 */
namespace LocalizationEditor.DriveTextFileHandling
{
    using System;
    using System.Linq;

    using Core.Lib.Interface;

    public class DriveParamsFileReader : IDriveParamsFileReader
    {
        #region Constructors and Destructors

        public DriveParamsFileReader ( ICustomLogger logger )
        {
            this._logger = logger;
        }

        #endregion

        #region Fields

        private readonly ICustomLogger _logger;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Null input is rejected here before CheckSanity is called, so both paths give the same
        /// (null, IncorrectFormat) result.
        /// </summary>
        public (ParamsContainer paramsContainer, ValidityLevel validityLevel) ReadDriveParamsFile ( byte [ ] driveParamsFileContents )
        {
            if ( driveParamsFileContents == null )
            {
                return ( null, ValidityLevel.IncorrectFormat );
            }

            var validityLevel = this.CheckSanity ( driveParamsFileContents );

            if ( validityLevel == ValidityLevel.IncorrectFormat )
            {
                return ( null, validityLevel );
            }

            var container = new ParamsContainer ();

            ProcessFileContents ( container, driveParamsFileContents );

            return ( container, ValidityLevel.Valid );
        }

        #endregion

        #region Methods

        private static void ProcessFileContents ( ParamsContainer container, byte [ ] driveParamsFileContents )
        {
            int position = 0;
            // Offset 8 holds the header length as a count of 4-byte words, read in the machine's
            // byte order; a stored 5 means a 20-byte header.
            int readBytes = 4 * ( int ) BitConverter.ToUInt32 ( driveParamsFileContents, position + 8 );

            // The header is taken as at least the 12 bytes that hold this length field.
            if ( readBytes < 12 )
            {
                readBytes = 12;
            }

            position += readBytes;

            container.SetHeader ( driveParamsFileContents.Take ( readBytes ).ToArray () );

            // Records are read while at least 5 bytes remain, and any shorter tail is ignored. For
            // example, a 12-byte header in a 22-byte file gives two records, at offsets 12 and 17.
            while ( driveParamsFileContents.Length - position >= 5 )
            {
                var paramIdentifier = driveParamsFileContents [ position ];

                uint value;

                try
                {
                    if ( paramIdentifier == 0 )
                    {
                        // The continue still runs the finally block, so the position moves past a
                        // zero-identifier record and the loop cannot stall.
                        continue;
                    }

                    value = BitConverter.ToUInt32 ( driveParamsFileContents, position + 1 );
                }
                finally
                {
                    position += 5;
                }

                // The identifier byte is widened to uint, and a later record with the same
                // identifier overwrites the earlier value.
                container.AddOrReplaceValue ( paramIdentifier, value );
            }
        }

        private ValidityLevel CheckSanity ( byte [ ] driveParamsFileContents )
        {
            if ( driveParamsFileContents == null )
            {
                this._logger.Error ( "Invalid drive params file, no content." );

                return ValidityLevel.IncorrectFormat;
            }

            // A shorter file cannot hold the length field at offset 8.
            if ( driveParamsFileContents.Length < 0 + 12 )
            {
                // invalid file, too short
                this._logger.Error ( "Invalid drive params file, too short." );

                return ValidityLevel.IncorrectFormat;
            }

            int position = 0;
            var headerLength = 4 * ( int ) BitConverter.ToUInt32 ( driveParamsFileContents, position + 8 );

            if ( headerLength < 12 )
            {
                this._logger.Error ( "Invalid drive params file, no params sections." );

                return ValidityLevel.IncorrectFormat;
            }

            // This check keeps the header inside the file before ProcessFileContents takes it.
            if ( headerLength > driveParamsFileContents.Length )
            {
                this._logger.Error ( "Invalid drive params file, bad param data." );

                return ValidityLevel.IncorrectFormat;
            }

            return ValidityLevel.Valid;
        }

        #endregion
    }
}
