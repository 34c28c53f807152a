/*
 * Exception for a parameter table definition file that cannot be read; its message is a format
 * string filled with the file path.
 */
using System;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    public class GarrotroParameterTableDefinitionReaderException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarrotroParameterTableDefinitionReaderException(string filePath)
            : base(string.Format(nameddecrypt.Splitter.XFxtGhbQ.mSlOxTxY(5774), filePath))
        {
        }
    }
}
