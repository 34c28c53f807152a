/*
 * Reads tab-separated drive software export files into one dictionary of parameters keyed by each
 * address's unified form, which every lookup method then reads. Load first checks the file's
 * header line and parses all rows into a temporary dictionary. It then resolves the software
 * through SoftwareInfoProvider from one parameter's default value, stamps that board type on every
 * address and merges the rows into the shared dictionary. Read parses a file straight into that
 * dictionary with a caller-given address prefix. Both paths turn each row into a plain, bit or
 * enumeration parameter through the static ReadParameter. SoftwareInfoProvider must be set before
 * Load, and Clear empties everything either path added.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase
{
    /// <summary>
    /// Lookups and listings ignore the language argument, and reading live values is not supported.
    /// </summary>
    public class DriveSoftwareExportReader : IParametersProvider
    {
        /// <summary>
        /// One row of a bit definition: the bit number, whether the row describes the bit set (1)
        /// or cleared (0), and the name and meaning for that state.
        /// </summary>
        private class BitValue
        {
            internal BitValue(int bitNumber, int value, string name, string meaning)
            {
                // Only 0 and 1 are accepted, so a row with any other numeric value makes the whole
                // description fail to parse.
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("Value", bitNumber, "BitValue constructor arguments are out of range");
                }

                BitNumber = bitNumber;
                Value = value;
                Name = name;
                Meaning = meaning;
            }

            internal int BitNumber { get; private set; }
            internal string Meaning { get; private set; }
            internal string Name { get; private set; }
            internal int Value { get; private set; }
        }

        protected readonly IDSLoggerManager m_loggerManager;
        protected readonly IParameterFactory m_parameterFactory;

        /// <summary>
        /// Captures the text between the first '[' and the next ']' of a bit cell, so "Bit[3]"
        /// yields "3".
        /// </summary>
        private static readonly Regex BIT_MATCHER;

        /// <summary>
        /// Holds every parameter added by Load or Read; an address already present keeps its first
        /// parameter, and later rows with that address are logged and dropped.
        /// </summary>
        private readonly Dictionary<string, IParameter> _allParameters;

        /// <summary>
        /// Stays false unless a derived class sets it.
        /// </summary>
        private bool _isMultilanguageSource = false;

        private ISoftwareInfoProvider _softwareInfoProvider;

        private IList<IDriveLanguageSourceItem> _supportedDriveLanguages;

        public DriveSoftwareExportReader(IParameterFactory parameterFactory, IDSLoggerManager loggerManager)
        {
            m_loggerManager = loggerManager;
            m_parameterFactory = parameterFactory;
            _allParameters = new Dictionary<string, IParameter>();
            // The language list starts with English only.
            SupportedDriveLanguagesList = new List<IDriveLanguageSourceItem>() { GetDefaultDriveLanguage() };
        }

        protected IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));
        }

        public void Clear()
        {
            _allParameters.Clear();
        }

        public bool IsMultilanguageSource
        {
            get => _isMultilanguageSource;
            protected set => _isMultilanguageSource = value;
        }

        public void Load(string filePath)
        {
            if (_isDrivesoftwareExportFile(filePath))
            {
                var parameters = LoadXlsx(filePath);
                string boardType = null;

                // The parameter at group 99, index 7 is the one whose default value identifies the
                // software; if it is absent or no provider is set, the load fails before anything
                // is merged.
                IParameter softwareParameter = parameters.Values.FirstOrDefault(q => q.Address.GroupNumber == 99 && q.Address.Index == 7);
                if (softwareParameter == null || SoftwareInfoProvider == null)
                {
                    throw new Exception(string.Format(Resources.DriveSWBoardTypeCouldNotBeEstablished, filePath));
                }

                ISoftwareInfo sw = SoftwareInfoProvider.GetSoftware(softwareParameter.DefaultValue);

                // An unknown software ends the load silently, and none of the file's parameters
                // are kept.
                if (sw == null)
                {
                    return;
                }

                boardType = sw.BoardType;

                // The board identifier taken from the software replaces the empty prefix that
                // LoadXlsx gave each address.
                foreach (var p in parameters.Values)
                {
                    ((p as Parameter).Address as DriveAddress).BoardIdentyfier = boardType;

                    // Duplicates are checked against parameters from earlier loads as well, so
                    // loading the same file twice logs every row the second time.
                    if (!_allParameters.ContainsKey(p.Address.UnifiedForm))
                    {
                        _allParameters.Add(p.Address.UnifiedForm, p);
                    }
                    else
                    {
                        m_loggerManager.LogErrorFormat(Resources.ParameterDuplicateLoadFailed, new object[] { p });
                    }
                }
            }
            else
            {
                throw new IOException(filePath + " is not a drive software export file");
            }

        }

        public ISoftwareInfoProvider SoftwareInfoProvider
        {
            get => _softwareInfoProvider;
            set => _softwareInfoProvider = value;
        }

        public IList<IDriveLanguageSourceItem> SupportedDriveLanguagesList
        {
            get => _supportedDriveLanguages;
            protected set => _supportedDriveLanguages = value;
        }

        /// <summary>
        /// Unlike Load, this skips the header check and the software lookup and tags every address
        /// with the given prefix.
        /// </summary>
        public void Read(string fileName, string addressPrefix)
        {
            using (var textReader = new StreamReader(fileName))
            {
                // The whole file is split on tabs; the first row is the header and is discarded.
                var csvReader = new CSVParser(textReader.ReadToEnd(), '\t');
                // Consume first line
                csvReader.ReadToEndOfLine();

                string[] parameterSource;
                while ((parameterSource = csvReader.ReadToEndOfLine()) != null)
                {
                    var parameter = ReadParameter(parameterSource, addressPrefix);
                    // Rows that failed to parse, whose parameter is null, reach the same logging
                    // branch as duplicates, with the raw row text attached.
                    if (parameter != null && !_allParameters.ContainsKey(parameter.Address.UnifiedForm))
                    {
                        _allParameters.Add(parameter.Address.UnifiedForm, parameter);
                    }
                    else
                    {
                        m_loggerManager.LogErrorFormat(Resources.ParameterDuplicateLoadFailed, new object[] { parameter, string.Join("\t", parameterSource) });
                    }
                }
            }
        }

        /// <summary>
        /// Builds a parameter from one split row. Column 2 names the parameter for the factory, and
        /// columns 3 and 5 to 9 fill unit, min, max, default, scaling and description. The
        /// description decides whether a bit or enumeration parameter wraps it. Any exception,
        /// including bit or enumeration parse errors, is logged and gives null.
        /// </summary>
        internal static IParameter ReadParameter(string[] line, IParameterFactory parameterFactory, IDSLoggerManager loggerManager)
        {
            Parameter p = null;
            try
            {
                // Rows with fewer than ten cells are logged as malformed and skipped.
                if (line.Length >= 10)
                {
                    p = parameterFactory.FromName(line[2]) as Parameter;

                    // The factory gives Parameter.Empty for a name it does not know, and such rows
                    // are skipped with a warning.
                    if (p == Parameter.Empty)
                    {
                        loggerManager.LogWarning(Resources.driveSoftwareExportParseError_UnknowIDs, line, line[2]);
                        return null;
                    }

                    p.Unit = line[3];
                    p.Min = line[5];
                    p.Max = line[6];
                    p.DefaultValue = line[7];
                    p.Scaling = line[8];
                    p.Description = line[9];

                    // A "DST-BITS" marker is checked before "DST-ENUM", so a description holding
                    // both becomes a bit parameter.
                    if (TryExtractBits(p.Description, out int ndx))
                    {
                        //create bitset
                        return new BitParameter(p, ParseBitParameters(p.Description, ndx));
                    }
                    else if (TryExtractEnum(p.Description, out ndx))
                    {
                        // Every row after the marker must have exactly three cells, or the whole
                        // parameter is dropped by the catch below.
                        return new EnumParameter(p, Create<EnumValue>(ExtractCells, p.Description, ndx));
                    }
                    else
                    {
                        return p;
                    }
                }
                else
                {
                    loggerManager.LogWarning(string.Join("\t", line) + Resources.DriveSoftwareExportParseError);
                    return null;
                }
            }
            catch (Exception e)
            {
                loggerManager.LogError(e?.ToString() + Resources.driveSoftwareExportReadLineFailedMessage + string.Join("\t", line));
            }
            return null;
        }

        /// <summary>
        /// The out value is the marker's position in the description, which Create uses as the
        /// start of the definition rows.
        /// </summary>
        static bool TryExtractBits(object o, out int b)
        {
            b = (o as string).IndexOf("DST-BITS");

            return b > -1;
        }

        static bool TryExtractEnum(object o, out int b)
        {
            b = (o as string).IndexOf("DST-ENUM");

            return b > -1;
        }

        /// <summary>
        /// Turns one cell array of the form definition, name, meaning into an EnumValue; any other
        /// cell count throws.
        /// </summary>
        private static EnumValue ExtractCells(object o)
        {
            if ((o as Array).Length != 3) throw new DriveSoftwareExportParseException(string.Join("\t", (string[])o) + " doesn't look like enumeration value definition");

            var arr = (o as object[]);
            var enumDef = arr[0];
            var name = arr[1] as string;
            var meaning = arr[2] as string;
            var factory = new EnumValue(enumDef as string)
            {
                Name = name as string,
                Meaning = meaning as string
            };
            return factory;
        }
        /// <summary>
        /// Turns a four-cell row of bit, name, value, meaning into a BitValue; the bit cell must
        /// hold a bracketed integer such as "[2]", or the row throws.
        /// </summary>
        private static BitValue ExtractBits(object o)
        {
            if ((o as Array).Length != 4) throw new DriveSoftwareExportParseException(string.Join("\t", (string[])o) + " doesn't look like enumeration value definition");

            var arr = (o as object[]);
            var bitNumberStr = BIT_MATCHER.Match(arr[0] as string);
            if (!bitNumberStr.Success) throw new Exception(arr[0] + " doesn't look like bit number");
            int bitNumber = int.Parse(bitNumberStr.Value);
            var name = arr[1] as string;
            // A value cell that is not an integer counts as the set state.
            if (!int.TryParse(arr[2] as string, out int value))
                value = 1;// if the value is illegal, the bit is turned on by default
            var meaning = arr[3] as string;
            return new BitValue(bitNumber, value, name, meaning);
        }

        /// <summary>
        /// Merges the rows for each bit number into one BitDescription with on and off meanings.
        /// Only the first two rows per bit are used, and a third is ignored.
        /// </summary>
        private static BitDescription[] ParseBitParameters(object o, int ndx)
        {
            var bitValues = Create<BitValue>(ExtractBits, o, ndx);

            Dictionary<int, List<BitValue>> states = bitValues.GroupBy(bv => bv.BitNumber).ToDictionary(i => i.Key, i => i.ToList()); // collect all value definitions per bit
            List<BitDescription> bits = new List<BitDescription>();

            foreach (var keyValue in states)
            {
                var activeBit = keyValue.Value.First();
                var inactiveBit = keyValue.Value.SecondOrDefault(); // can be null

                string activeMeaning;
                string inactiveMeaning;

                // Two rows giving the same state for one bit throw, which drops the parameter in
                // ReadParameter.
                if (inactiveBit != null && inactiveBit.Value == activeBit.Value)
                {
                    throw new DriveSoftwareExportParseException(
                        String.Format(Resources.DriveSoftwareExportParseError_MultipleStatesOfABit_BitNumber0_BitValue1,
                                                      activeBit.Name, activeBit.Value), (string)o);
                }

                // The rows may come in either order. For rows "[2]\tRun\t0\tStopped" then
                // "[2]\tRun\t1\tRunning", the first has value 0, so OnMeaning becomes "Running"
                // and OffMeaning "Stopped". A lone row leaves the other meaning empty.
                if (activeBit.Value != 1)
                {
                    activeMeaning = inactiveBit == null ? string.Empty : inactiveBit.Meaning;
                    inactiveMeaning = activeBit.Meaning;
                }
                else
                {
                    activeMeaning = activeBit.Meaning;
                    inactiveMeaning = inactiveBit == null ? string.Empty : inactiveBit.Meaning;
                }

                bits.Add(new BitDescription(activeBit.BitNumber, activeBit.Name)
                {
                    Name = activeBit.Name,
                    OnMeaning = activeMeaning,
                    OffMeaning = inactiveMeaning,
                });
            }


            return bits.ToArray();
        }

        /// <summary>
        /// Cuts the description at the marker, splits it into lines and skips the marker line
        /// itself. Each remaining line is trimmed and split on tabs for the creator. For
        /// "DST-ENUM\n0\tOff\tDisabled\n1\tOn\tEnabled" this gives two three-cell rows. A trailing
        /// newline would produce an empty row that the creators reject.
        /// </summary>
        private static T[] Create<T>(Func<string[], T> creator, object o, int ndx)
        {
            return ((string)o).Substring(ndx)
                .Split('\n')
                .Skip(1)
                .Select(row => creator.Invoke(row.Trim().Split('\t')))
                .ToArray();
        }

        private bool _isDrivesoftwareExportFile(string filePath)
        {
            using (var textReader = new StreamReader(filePath))
            {
                // Only an exact match of this header line qualifies, with no tolerance for
                // different case or spacing.
                return textReader.ReadLine() == "DriveAddress\tUnitSystem\tid\tdescription\tminSpeed\tmaxSpeed\texample\tScaling";
            }
        }

        /// <summary>
        /// Parses the tab-separated text into a new dictionary, not the shared one, so Load can
        /// stamp board types and check the software before merging.
        /// </summary>
        private Dictionary<string, IParameter> LoadXlsx(string filePath)
        {
            Dictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();
            using (var textReader = new StreamReader(filePath))
            {
                var csvReader = new CSVParser(textReader.ReadToEnd(), '\t');
                // Consume first line
                csvReader.ReadToEndOfLine();

                string[] parameterSource;
                while ((parameterSource = csvReader.ReadToEndOfLine()) != null)
                {
                    var parameter = ReadParameter(parameterSource, string.Empty);
                    if (parameter != null && !parameters.ContainsKey(parameter.Address.UnifiedForm))
                    {
                        parameters.Add(parameter.Address.UnifiedForm, parameter);
                    }
                    else
                    {
                        m_loggerManager.LogErrorFormat(Resources.ParameterDuplicateLoadFailed, new object[] { parameter, string.Join("\t", parameterSource) });
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="addr">The addr.</param>
        /// <returns></returns>
        public IParameter GetParameter(ParameterAddress addr)
        {
            return GetParameter(addr, DriveLanguageEnum.English);
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="addr">Parameter address</param>
        /// <param name="driveLanguage">Drive Language</param>
        /// <returns></returns>
        public IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            // The string overloads use the given text directly as the key, so it must already be
            // in unified form to match.
            _allParameters.TryGetValue(addr.UnifiedForm, out IParameter ret);
            return ret;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="address">Address</param>
        /// <param name="driveLanguage">Drive Language</param>
        /// <returns></returns>
        public IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            _allParameters.TryGetValue(address, out IParameter ret);
            return ret;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="address">Address</param>
        /// <returns></returns>
        public IParameter GetParameter(string address)
        {
            return GetParameter(address, DriveLanguageEnum.English);
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <param name="addresses">The addresses.</param>
        /// <returns></returns>
        public Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            // The result is keyed by each address's ToString(), while the lookup uses its unified
            // form. Addresses with an equal string are looked up once, and missing parameters are
            // left out.
            var parameters = new Dictionary<string, IParameter>();

            foreach (var addr in addresses)
            {
                if (!parameters.ContainsKey(addr.ToString()))
                {
                    IParameter param = GetParameter(addr);

                    if (param != null)
                    {
                        parameters.Add(addr.ToString(), param);
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Lists the parameters.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IParameter> ListParameters()
        {
            var _defaultDriveLanguage = GetDefaultDriveLanguage();
            return ListParameters(_defaultDriveLanguage.DriveLanguageEnum);
        }

        /// <summary>
        /// List parameters for specified language
        /// </summary>
        /// <param name="driveLanguage"></param>
        /// <returns></returns>
        public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            // Returns the dictionary's live value collection, so later loads or Clear show through
            // to the caller.
            return _allParameters.Values;
        }

        public void ReadValue(IParameter parameter)
        {
            throw new NotSupportedException();
        }

        public void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Every parsed address is assumed to be a DriveAddress, whose board identifier is
        /// overwritten with the prefix.
        /// </summary>
        private IParameter ReadParameter(string[] line, string addressPrefix)
        {
            var p = ReadParameter(line, m_parameterFactory, m_loggerManager);
            if (p == null)
            {
                return null;
            }
            (p.Address as DriveAddress).BoardIdentyfier = addressPrefix;
            return p;
        }

        static DriveSoftwareExportReader()
        {
            BIT_MATCHER = new Regex("(?<=\\[)(.*?)(?=\\])");
        }
    }

}
