using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase
{
    /// <summary>
    /// Parses csv-files
    /// </summary>
    /// <remarks>
    /// Does:
    /// * Parsing a buffer into a sequence of fields terminated or separated
    /// by a newline (eg, the end of a record).
    /// * Parsing fields that may be enclosed inside quotes 
    /// * Parsing fields that may contain quotes, escaped as sequences of double-quotes.
    /// * Parsing fields that may contain the separator character.
    /// * Supporting custom separator (eg, Excel sometimes uses ; to separate fields rather than
    /// ,)
    /// Does not:
    /// * Parse anything other than strings; this parser has no knowledge of dates, 
    /// integers or other non-string types.
    /// </remarks>
    internal class CSVParser
    {
        private char separator;
        private string buffer;
        private bool atEndOfBuffer;
        private bool atEndOfLine;
        private int offset;
        /// <summary>
        /// For a quoted field this is the separator or line-break position, not the closing-quote
        /// position. RawLength therefore includes the quotes.
        /// </summary>
        private int tokenEnd;                        // Offset + length of current field
        private int tokenTail;                       // Length of delimiter or newline
        private bool hasEscapedQuotes;
        private int quotePos;
        /// <summary>
        /// Initializes a new instance of the CSVParser class.
        /// </summary>
        /// <param name="buf">The string to parse (must not be null)</param>
        public CSVParser(string buf)
            : this(buf, ',')
        {
        }
        /// <summary>
        /// Initializes a new instance of the CSVParser class.
        /// </summary>
        /// <param name="buffer">The string to parse (must not be null)</param>		
        /// <param name="separator">The character that separates token</param>		
        public CSVParser(string buffer, char separator)
        {
            this.separator = separator;
            this.buffer = buffer;
            offset = 0;
            ClearField();
        }
        /// <summary>
        /// Gets the buffer that is being parsed.
        /// </summary>
        public string Buffer
        {
            get { return buffer; }
        }
        /// <summary>
        /// Gets whether the parser has read to the end of the current line.
        /// </summary>
        public bool AtEndOfLine
        {
            get { return atEndOfLine; }
        }
        /// <summary>
        /// Gets whether the parser has read through all lines in the buffer.
        /// </summary>
        public bool AtEndOfBuffer
        {
            get { return atEndOfBuffer; }
        }
        /// <summary>
        /// Gets whether the current token is quoted.
        /// All to-end-of-line reading methods handle the quoting for you, however in order to support reading one
        /// token at a time this property needs to be made available.
        /// </summary>
        public bool IsQuoted
        {
            // quotePos stays -1 unless a quoted part was closed or the field ended inside quotes.
            get { return quotePos >= 0; }
        }
        /// <summary>
        /// Gets or sets the start of the current field in the buffer.
        /// </summary>
        public int Position
        {
            get { return offset; }
            set
            {
                // This checks the current offset, not the new value, so a negative or too-large
                // value is not rejected here.
                if (offset < 0)
                    throw new ArgumentOutOfRangeException();
                if (offset <= buffer.Length)
                {
                    offset = value;
                    // Clearing the field makes the next MoveNext start exactly at the new
                    // position, because tokenEnd equals offset and tokenTail is 0.
                    ClearField();
                    atEndOfBuffer = (offset == buffer.Length);
                    return;
                }
                throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Gets the substring represented by the current field.
        /// If text has been enclosed in quotes, the quotes are stripped.
        /// If text has been enclosed in quotes, any of the doubled-up quotes inside the field are reduced to single quotes.
        /// </summary>
        public string Text
        {
            get
            {
                string ret;
                if (quotePos < 0)
                    return buffer.Substring(offset, tokenEnd - offset);
                // Skips the opening quote at offset and stops before the closing quote, which sits
                // at quotePos - 1 because quotePos is the first character after it. For "ab"x the
                // field is "ab" plus the trailing x.
                ret = buffer.Substring(offset + 1, quotePos - offset - 2);
                if (hasEscapedQuotes)
                    ret = ret.Replace("\"\"", "\"");
                // Characters after the closing quote but before the separator are appended as they
                // are, without unescaping.
                if (quotePos < tokenEnd)
                    ret = ret + buffer.Substring(quotePos, tokenEnd - quotePos);
                return ret;
            }
        }
        /// <summary>
        /// Gets (or in the case of truncated text, estimates) the number of characters from Position to, but not including,
        /// the end of the current field.
        /// </summary>
        public int RawLength
        {
            get { return tokenEnd - offset; }
        }
        /// <summary>
        /// Reads the fields up to the end of the next line.
        /// Returns null if the end of the buffer is reached.
        /// </summary>
        /// <returns>Returns array of strings representing the fields read, or null if the end of the buffer was reached</returns>
        public string[] ReadToEndOfLine()
        {
            List<string> ret = new List<string>();
            do
            {
                if (!MoveNext() && ret.Count == 0)
                    return null;
                ret.Add(Text);
            }
            while (!AtEndOfLine && !AtEndOfBuffer);
            // Null is returned only when no field could start on this line. A final record
            // without a trailing line break is still returned.
            return ret.ToArray();
        }
        /// <summary>
        /// Moves to the next field and finds its end.
        /// </summary>
        /// <returns>Returns false if the buffer ended before a field could start</returns>
        public bool MoveNext()
        {
            // Fields are read one after another. The next field starts just past the previous
            // field's end and its delimiter or line break.
            offset = tokenEnd + tokenTail;
            tokenTail = 0;
            hasEscapedQuotes = false;
            quotePos = -1;
            bool inQuotes = false;
            bool quoteSeen = false;
            int length = buffer.Length;
            for (int pos = offset; pos < length; pos++)
            {
                char ch = buffer[pos];
                if (ch == '"')
                {
                    // A second quote straight after a closing-candidate quote is an escaped quote,
                    // so the field carries on inside the quotes.
                    if (quoteSeen)
                    {
                        // double quote indicates that we are NOT at field end!
                        hasEscapedQuotes = true;
                        quoteSeen = false;
                    }
                    else if (inQuotes)
                        quoteSeen = true;
                    else if (pos == offset)
                        inQuotes = true;
                    continue;
                }
                // Any character other than a quote after a lone quote means that quote closed the
                // quoted part. This is checked before the separator test, so "a", ends the field
                // at the comma.
                if (quoteSeen)
                {
                    // the previous quote closed the quoted part
                    quotePos = pos;
                    quoteSeen = false;
                    inQuotes = false;
                }
                if (inQuotes)
                    continue;
                if (ch == separator)
                {
                    tokenTail = 1;
                    atEndOfLine = false;
                    tokenEnd = pos;
                    return true;
                }
                if (ch == '\n')
                {
                    tokenTail = 1;
                    atEndOfLine = true;
                    tokenEnd = pos;
                    return true;
                }
                if (ch == '\r')
                {
                    // CRLF is one line break. tokenTail = 2 makes the next MoveNext step over both
                    // characters, so no empty field is read between them.
                    if (pos < length - 1 && buffer[pos + 1] == '\n')
                        tokenTail = 2;
                    else
                        tokenTail = 1;
                    atEndOfLine = true;
                    tokenEnd = pos;
                    return true;
                }
            }
            if (inQuotes)
                quotePos = quoteSeen ? length : length + 1;
            tokenEnd = length;
            atEndOfBuffer = true;
            atEndOfLine = true;
            // Returns false only when the field started at or past the end of the buffer. A last
            // field without a trailing newline still returns true.
            return offset < length;
        }
        /// <summary>
        /// Resets the parser so that the next Read will start from the beginning of the buffer again.
        /// </summary>
        public void Reset()
        {
            Position = 0;
        }
        /// <summary>
        /// Makes the current field empty at the current position.
        /// </summary>
        private void ClearField()
        {
            // An empty field at offset, so the first MoveNext begins reading at offset.
            tokenEnd = offset;
            atEndOfLine = false;
            quotePos = -1;
            tokenTail = 0;
        }
    }
}
