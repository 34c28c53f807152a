using System;

namespace Core.Lib.Files
{
    /// <summary>
    /// Exception reserved for the custom text-file handling.
    /// </summary>
    public class ExceptionCustomTextFile : Exception
    {
        /// <summary>
        /// Exception for the CustomTextFile class.
        ///  Created for special exception handling.
        ///  </summary>
        public ExceptionCustomTextFile()
        {

        }
        public ExceptionCustomTextFile(string message) : base(message)
        {

        }
        public ExceptionCustomTextFile(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
