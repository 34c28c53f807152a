/*
 * Turns a byte buffer of mapping text into localizable items. Parse walks the buffer line by line
 * through ReadLine, and when a trimmed line starts with the event or simple-edit prefix it hands
 * the shared read position to ParseEvent or ParseSimpleEdit. Those read header fields from that
 * line, then pull further non-blank lines through ReadSetOfLines for the lists of translation ids
 * and for the closing line, which must equal the item's identifier plus ItemEndSuffix. Every
 * reader advances the same index by ref, so a rejected item still consumes the lines it read and
 * scanning resumes after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LocalizationEditor.Extension;
using System.Text;
using Core.Lib.Interface;

namespace LocalizationEditor.Services
{
    public class MappingFileParser : IMappingFileParser, IDisposable
    {
        /// <summary>
        /// Appended to an item's Identifier to form the closing line that must end every event and
        /// simple-edit block.
        /// </summary>
        private const string ItemEndSuffix = "<item-end-suffix>";

        private bool _disposed;
        private ILocalizationProvider _localizationProvider;
        private ICustomLogger _logger;

        public MappingFileParser(ILocalizationProvider localizationProvider, ICustomLogger logger)
        {
            _localizationProvider = localizationProvider;
            _logger = logger;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns the items in file order; unprefixed lines are skipped, and a block that fails to
        /// parse is dropped without stopping the scan. A null buffer throws with a localized
        /// message, while an empty buffer returns an empty list.
        /// </summary>
        public List<LocalizableItem> Parse(byte[] fileContent)
        {
            if (fileContent == null)
                throw new ArgumentNullException(nameof(fileContent), _localizationProvider.GetTranslation("mappingFileContentIsEmptyException"));

            var result = new List<LocalizableItem>();
            int index = 0;

            while (true)
            {
                int oldIndex = index;
                string line = ReadLine(fileContent, ref index);
                if (line == null)
                    break;
                // Stops if a read returned a line without moving the position, so the loop cannot
                // spin on the same bytes.
                if (oldIndex == index)
                    break;

                // Trimming lets the prefixes match even when a header line is indented.
                line = line.Trim();
                LocalizableItem localizableItem = null;

                if (line.StartsWith(MeddlerFileConfiguration.EventPrefix))
                {
                    oldIndex = index;
                    localizableItem = ParseEvent(line, fileContent, ref index);
                }
                else if (line.StartsWith(MeddlerFileConfiguration.SimpleEditPrefix))
                {
                    oldIndex = index;
                    localizableItem = ParseSimpleEdit(line, fileContent, ref index);
                }
                else
                {
                    continue;
                }

                if (localizableItem != null)
                {
                    result.Add(localizableItem);
                }

                // An item parser that read nothing at the end of the input ends the loop here,
                // which keeps it finite.
                if (oldIndex == index && index >= fileContent.Length)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Zero doubles as the failure value, so callers treat an id of 0 as absent; for example
        /// "12a" logs a warning and yields 0.
        /// </summary>
        private uint ParseId(string value)
        {
            uint id;

            if (uint.TryParse(value, out id) == false)
            {
                _logger.Warn("Could not parse " + value + ". Expected syntax: " + MeddlerFileConfiguration.SimpleEditPrefix + ":<id>,<max_length>,<tag>,<connection_string>+,  " + MeddlerFileConfiguration.EventPrefix + "<id>,<auction title>,<auction description>");
                return 0;
            }

            return id;
        }

        /// <summary>
        /// Splits the header on commas, trims the fields and drops empty ones. The first field,
        /// still carrying the prefix, becomes Identifier, the second the main name id and the third
        /// the help id; later fields are ignored. If MainName reports empty after its id is set,
        /// the header is rejected with null.
        /// </summary>
        private EventLocalizableItem ParseEventWithNoDescription(string line)
        {
            if (!line.StartsWith(MeddlerFileConfiguration.EventPrefix))
                return null;

            List<string> parts = line.Split(',').Select(tag => tag.Trim()).Where(tag => !string.IsNullOrEmpty(tag)).ToList();
            if (parts == null)
                return null;

            var result = new EventLocalizableItem();

            int index = 0;
            foreach (var part in parts)
            {
                switch (index)
                {
                    case 0:
                        result.Identifier = part;
                        break;
                    case 1:
                        result.MainName.Id = ParseId(part);
                        if (result.MainName.IsEmpty())
                            return null;
                        break;
                    case 2:
                        result.Help.Id = ParseId(part);
                        break;
                }
                index++;
            }

            return result;
        }

        /// <summary>
        /// Uses the same field layout as the event header plus a fourth field parsed as MaxLength.
        /// Because empty fields are removed before counting, a blank field shifts later values
        /// forward: "x,,5" puts 5 into the main name id.
        /// </summary>
        private SimpleEditLocalizableItem ParseSimpleEditWithNoDescription(string line)
        {
            if (!line.StartsWith(MeddlerFileConfiguration.SimpleEditPrefix))
                return null;

            List<string> parts = line.Split(',').Select(tag => tag.Trim()).Where(tag => !string.IsNullOrEmpty(tag)).ToList();
            if (parts == null)
                return null;

            var result = new SimpleEditLocalizableItem();

            int index = 0;
            foreach (var part in parts)
            {
                switch (index++)
                {
                    case 0:
                        result.Identifier = part;
                        break;
                    case 1:
                        result.MainName.Id = ParseId(part);
                        if (result.MainName.IsEmpty())
                            return null;
                        break;
                    case 2:
                        result.Help.Id = ParseId(part);
                        break;
                    case 3:
                        result.MaxLength = ParseId(part);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds Translation entries from a comma list of ids and ignores everything after the
        /// first semicolon. For example, with id 5 the tag "5, 7, x;9" is cut to "5, 7, x". Then 5
        /// is dropped as a self-reference and x parses to 0 and is dropped, leaving only 7.
        /// </summary>
        private List<Translation> ToTranslations(uint id, string tag)
        {
            var result = new List<Translation>();

            if (string.IsNullOrEmpty(tag))
            {
                return result;
            }

            int index = tag.IndexOf(';');
            if(index != -1)
            {
                //cut out secondary language
                tag = tag.Substring(0, index);
            }

            foreach (var currentTag in tag.Split(',').Select(currentTag => currentTag.Trim()).Where(currentTag => !string.IsNullOrEmpty(currentTag)).ToList())
            {
                if (!string.IsNullOrEmpty(currentTag))
                {
                    var currentId = ParseId(currentTag);

                    //cut off circular references
                    if (currentId != id && currentId != 0)
                    {
                        result.Add(new Translation(currentId));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Expects two more non-blank lines: the translation id list and the closing line. A
        /// missing or mismatched line returns null, but the lines already read stay consumed, so
        /// Parse resumes after them.
        /// </summary>
        private SimpleEditLocalizableItem ParseSimpleEdit(string line, byte[] fileContent, ref int index)
        {
            var i = ParseSimpleEditWithNoDescription(line);
            if (i == null)
                return null;

            string tag;

            tag = ReadSetOfLines(fileContent, ref index);
            if (tag == null)
                return null;

            i.Texts.AddRange(ToTranslations(i.MainName.Id, tag));

            string endTag = i.Identifier + ItemEndSuffix;

            string closingTag = ReadSetOfLines(fileContent, ref index);
            if (closingTag == null)
                return null;

            closingTag = closingTag.Trim();
            if (closingTag != endTag)
                return null;

            return i;
        }

        /// <summary>
        /// After the header, the first non-blank line lists title ids. The next line is either the
        /// closing line, which ends an item with no description, or a description id list that must
        /// then be followed by the closing line.
        /// </summary>
        private EventLocalizableItem ParseEvent(string line, byte[] fileContent, ref int index)
        {
            string titleTag;
            var result = ParseEventWithNoDescription(line);

            if (result == null)
                return null;

            titleTag = ReadSetOfLines(fileContent, ref index);
            if (titleTag == null)
                return null;

            result.Names.AddRange(ToTranslations(result.MainName.Id, titleTag));

            string descriptionTag;
            descriptionTag = ReadSetOfLines(fileContent, ref index);
            if (descriptionTag == null)
                return null;

            string endTag = result.Identifier + ItemEndSuffix;

            descriptionTag = descriptionTag.Trim();
            if (descriptionTag == endTag)
                return result;

            result.Descriptions.AddRange(ToTranslations(result.MainName.Id, descriptionTag));

            string closingTag = ReadSetOfLines(fileContent, ref index);
            if (closingTag == null)
                return null;

            closingTag = closingTag.Trim();
            if (closingTag != endTag)
                return null;

            return result;
        }

        /// <summary>
        /// Decodes one byte per char until a control character, so each byte maps to the code point
        /// of the same value. Returns null only when the position is already at or past the end, or
        /// when input ends with nothing collected.
        /// </summary>
        private string ReadLine(byte[] content, ref int currentPosition)
        {
            if (currentPosition >= content.Length)
                return null;

            StringBuilder result = new StringBuilder();
            bool keepReading = true;

            while (keepReading)
            {
                try
                {
                    char character = (char)content[currentPosition++];

                    if (!char.IsControl(character))
                    {
                        result.Append(character);
                    }
                    else
                    {
                        keepReading = false;

                        // A line break swallows one following byte if it completes a \r\n or \n\r
                        // pair; otherwise that byte is stepped back over so the next call sees it.
                        if (character == '\r' || character == '\n')
                        {
                            char next = (char)content[currentPosition++];

                            if ((character == '\r' && next != '\n') || (character == '\n' && next != '\r'))
                                currentPosition--;
                        }
                        else if (result.Length > 0)
                        {
                            // Any other control character ends a non-empty line and is left for
                            // the next call, where the branch below returns it alone as a
                            // one-character line.
                            currentPosition--;
                        }
                        else
                        {
                            result.Append(character);
                        }
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    // Reached only when a break is the last byte and the lookahead reads past the
                    // end. Collected text is still returned, while an empty line there yields
                    // null.
                    keepReading = false;
                    //we reached the end of the file
                    if (result.Length == 0)
                        return null;
                }

                if (currentPosition >= content.Length)
                {
                    keepReading = false;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Skips blank lines and one-character control lines and returns the next line with
        /// content. Returns null at end of input or when a read makes no progress.
        /// </summary>
        private string ReadSetOfLines(byte[] fileContent, ref int index)
        {
            string result;
            int oldPosition;

            do
            {
                oldPosition = index;
                result = ReadLine(fileContent, ref index);

                if (result == null)
                    return null;
                if (oldPosition == index)
                    return null;
            } while (string.IsNullOrEmpty(result) || (result.Length == 1 && char.IsControl(result[0])));

            return result;
        }

        /// <summary>
        /// Drops the logger and localization provider references, and the flag makes later calls do
        /// nothing. The public Dispose is the only caller and always passes true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _logger = null;
                    _localizationProvider = null;
                }

                _disposed = true;
            }
        }
    }
}
