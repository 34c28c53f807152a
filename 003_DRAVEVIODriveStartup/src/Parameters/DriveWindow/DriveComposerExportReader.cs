/*
 * Reads a zipped export archive, loads one XML document from it and turns its parameter elements
 * into IParameter objects, keyed by each parameter's unified address. Load must run first: it
 * checks the file, keeps the XML in content, gets the board type from the recognizer and fills the
 * parameters dictionary. The GetParameter and ListParameters overloads only read that dictionary,
 * and they ignore the language argument. ReadDriveGroups, ReadDriveName and ReadGroupParameters
 * walk the stored XML again, and ReadGroupParameters builds new parameters with the board type
 * remembered from Load. Reading values is not supported.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Parameters;
using DRAVEVIO.Model.Parameters;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    public class DriveComposerExportReader : Services.Parameters.ParametersReader, IParametersProvider
    {

        private readonly DriveParametersContainer container = new DriveParametersContainer();
        private readonly IParameterFactory parFactory;
        /// <summary>
        /// Keyed by Address.UnifiedForm. It is never cleared, so a second Load adds to and
        /// overwrites the entries of the first.
        /// </summary>
        private readonly Dictionary<string, DriveConnectivity.Api.Parameters.IParameter> parameters;
        private readonly DRAVEVIO.DriveStartup.Services.Parameters.IBoardTypeInParametersFileRecognizer boardTypeRecognizer;
        /// <summary>
        /// Set by Load and reused by ReadGroupParameters; it stays null until Load gets this far.
        /// </summary>
        private string boardType;
        private XDocument content;

        public DriveComposerExportReader(IParameterFactory parFactory, DRAVEVIO.DriveStartup.Services.Parameters.IBoardTypeInParametersFileRecognizer boardTypeRecognizer)
        {
            this.parFactory = parFactory;
            this.boardTypeRecognizer = boardTypeRecognizer;
            parameters = new Dictionary<string, DriveConnectivity.Api.Parameters.IParameter>();
        }

        private ISoftwareInfoProvider softwareInfoProvider;
        /// <summary>
        /// Must be set before Load, otherwise the board type stays empty and Load fails.
        /// </summary>
        public ISoftwareInfoProvider SoftwareInfoProvider { get => softwareInfoProvider; set => softwareInfoProvider = value; }

        /// <summary>
        /// Return all parameters except those of the ignored groups.
        /// </summary>
        /// <param name="ignoreList">Numbers of the groups to skip.</param>
        /// <returns>Return all IParameters of the parameter file</returns>
        public IEnumerable<IParameter> ListParameters(IEnumerable<int> ignoreList)
        {
            // Lazy query over the live dictionary, and ignoreList is enumerated again for every
            // parameter tested.
            return parameters.Values.Where(x => !ignoreList.Contains(x.Address.GroupNumber));
        }

        /// <summary>
        /// Load parameters
        /// </summary>
        /// <param name="filePath">Path of the export file.</param>
        public void Load(string filePath)
        {
            try
            {
                // string.Equals compares ordinally, so the extension check is case-sensitive and
                // "file.DCEXT" is rejected.
                if (String.IsNullOrWhiteSpace(filePath) || !string.Equals(Path.GetExtension(filePath), ".dcext"))
                {
                    // Caught by the catch below, like every other failure in this method, so
                    // callers only ever see the IOException.
                    throw new DriveComposerExportReaderException(filePath);
                }

                var zipFile = new ZipFile(filePath);
                var zipEntry = zipFile[@"XMLs\XLPT\DocumentStructures.xml"];

                content = XDocument.Load(zipEntry.OpenReader());
                var xRoot = content.Root.Element("xLPT");
                // Root elements at any depth under DriveProgram. The sequence is lazy and is
                // enumerated both by the recognizer and by the loop below.
                var drivesAndMotors = content.Root.Element("DriveProgram").Descendants("Root");

                boardType = SoftwareInfoProvider != null ? RecognizeBoardType(xRoot, drivesAndMotors) : string.Empty;

                if (String.IsNullOrWhiteSpace(boardType))
                {
                    throw new Exception("Unknown board type");
                }

                // Only Root elements with an RID child become parameters. CreateParameter also
                // needs PID, GID, NTP and RW, so one incomplete element aborts the load, and the
                // entries added before it stay in the dictionary.
                foreach (var par in drivesAndMotors.Where(e => e.Element("RID") != null))
                {

                    IParameter parameter = CreateParameter(par, boardType);
                    // Indexer assignment, so a later element with the same unified address
                    // replaces an earlier one.
                    parameters[parameter.Address.UnifiedForm] = parameter;
                }
            }
            catch (Exception ex)
            {
                throw new System.IO.IOException(filePath + " is not a Drive Composer parameter projection.", ex);
            }
        }

        /// <summary>
        /// Read drive group names
        /// </summary>
        public string[] ReadDriveGroups()
        {
            // Takes the direct Root children of ApplicationStructure whose Nam matches the fixed
            // name, then returns the Nam of each of their own Root children. A Root without Nam
            // throws.
            return this.GetDriveAndMotorElement().Elements("Root").Where(e => (string)e.Element("Nam").Value == "b20ed7e024e7")
                .Elements("Root").Select(e => (string)e.Element("Nam").Value).ToArray();
        }

        /// <summary>
        /// Drive name
        /// </summary>
        public string ReadDriveName()
        {
            // Name of the ApplicationStructure element itself.
            return (string)this.GetDriveAndMotorElement().Element("Nam").Value;
        }

        /// <summary>
        /// Read the parameters of the given group.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        public IEnumerable<IParameter> ReadGroupParameters(string groupName)
        {
            var groupDescendants = this.GetDriveAndMotorElement().Descendants("Root");

            // SingleOrDefault throws if two groups share the name, and no match gives an empty
            // sequence. GP elements are collected at any depth inside the group.
            var groupElement = groupDescendants.SingleOrDefault(e => (string)e.Element("Nam").Value == groupName)?.Descendants("GP") ?? Enumerable.Empty<XElement>();
            //Add in the part of parameters in the group.
            foreach (var gp in groupElement)
            {
                // Runs lazily on each enumeration and creates new objects each time. These are not
                // stored in the parameters dictionary.
                var pa = CreateParameter(gp, boardType);
                yield return pa;
            }
        }

        private string RecognizeBoardType(XElement xRoot, IEnumerable<XElement> drivesAndMotors)
        {
            return boardTypeRecognizer.RecognizeBoardType(xRoot, drivesAndMotors);
        }

        private XElement GetDriveAndMotorElement()
        {
            // content is only set by Load, so calling this before Load fails.
            return content.Root.Element("DriveProgram").Element("ApplicationStructure");
        }

        protected DriveConnectivity.Api.IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            return new DRAVEVIO.DriveStartup.DriveConnectivity.DriveLanguageSourceItem(new DriveConnectivity.DriveLanguage(DriveLanguageEnum.EN, true));
        }

        public IParameter GetParameter(ParameterAddress addr)
        {
            return GetParameter(addr, DriveLanguageEnum.EN);
        }
        public IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            IParameter result;
            // Returns null rather than throwing when the address was not loaded.
            if (parameters.TryGetValue(addr.UnifiedForm, out result))
                return result;
            return null;
        }
        public IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            IParameter result;
            // The string must equal the UnifiedForm text exactly, since it is used directly as the
            // key.
            if (parameters.TryGetValue(address, out result))
                return result;
            return null;
        }

        public IParameter GetParameter(string address)
        {
            return GetParameter(address, DriveLanguageEnum.EN);
        }
        public Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            // Shadows the field, so the result is a new dictionary and the loaded parameters are
            // untouched.
            Dictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();
            foreach (var addr in addresses)
            {
                // Results are keyed by addr.ToString() but looked up by UnifiedForm. Repeated
                // addresses are skipped, and addresses that were not found are simply left out.
                if (!parameters.ContainsKey(addr.ToString()))
                {
                    var par = GetParameter(addr);
                    if (par != null)
                        parameters.Add(addr.ToString(), par);
                }
            }

            return parameters;
        }
        public IEnumerable<IParameter> ListParameters()
        {
            var ds = GetDefaultDriveLanguage();
            return ListParameters(ds.DriveLanguageEnum);
        }
        public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            // Returns the live values collection whatever language is passed.
            return parameters.Values;
        }
        public void ReadValue(IParameter parameter)
        { throw new NotSupportedException(); }
        public void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        { throw new NotSupportedException(); }

        #region 杂物
        #region Helper

        /// <summary>
        /// Create a parameter with attributes from an XML element.
        /// </summary>
        /// <param name="ele">The XML element containing parameter information.</param>
        /// <param name="boardType">The board type written into the parameter address.</param>
        /// <returns>The created parameter.</returns>
        private IParameter CreateParameter(XElement ele, string boardType)
        {
            var suffix = ele.Element("Idx") != null ? string.Format(".{0}", ele.Element("Idx").Value) : "";
            var paddr = string.Format("{0}.{1}.{2}{3}", ele.Element("RID").Value, ele.Element("PID").Value, ele.Element("GID").Value, suffix);

            var par = parFactory.FromName(paddr) as DriveConnectivity.Parameters.Parameter;
            // The factory marks an unknown name with the Empty instance, which is turned into an
            // exception here.
            if (par == DriveConnectivity.Parameters.Parameter.Empty)
            {
                throw new ArgumentException(paddr + " is not a known parameter.", "Nam");
            }

            par.Address.BoardIdentyfier = boardType;

            // Needs an NTP child carrying an NM attribute; a missing one throws.
            par.DataType = CreateTypeOf(ele.Element("NTP"));
            par.DefaultValue = string.Empty;
            par.Readable = ParseBoolean("true");
            // RW is trimmed and must be one of the four spellings ParseBoolean accepts.
            par.Writeable = ParseBoolean(ele.Element("RW").Value.Trim());

            // Min and Max are set only as a pair, so if either is blank both keep the factory's
            // values.
            if (!string.IsNullOrWhiteSpace(GetElementValueOrEmpty(ele, "Min")) && !string.IsNullOrWhiteSpace(GetElementValueOrEmpty(ele, "Max")))
            {
                par.Min = GetElementValueOrEmpty(ele, "Min").Trim();
                par.Max = GetElementValueOrEmpty(ele, "Max").Trim();
            }

            par.ParameterDisplayFormat = GetDisplayFormatByType(par.DataType);

            // Descendants returns a sequence even when nothing matches, so a parameter without NVP
            // elements still ends as an EnumParameter with no values.
            var enumElements = ele.Descendants("NVP");
            if (enumElements == null)
                return par;

            // Each NVP gives one EnumValue from its NTP text and trimmed GID. ToArray fixes the
            // list once.
            var enoms = enumElements.Select(e => new EnumValue(e.Element("NTP").Value, e.Element("GID").Value.Trim()));
            var @enum = new EnumParameter(par, enoms.ToArray());

            if (par.DataType != typeof(bool))
                return @enum;

            // For bool types, any possible value equal to "Imperial" is rebuilt with "0" and the
            // same Name. The default passed is the empty string set above.
            return new EnumParameter(par, @enum.PossibleValues.Select(x => x.Value == "Imperial" ? new EnumValue("0", x.Name) : x).ToArray(),
                par.DefaultValue == "Imperial" ? "0" : par.DefaultValue);
        }

        /// <summary>
        /// Gets the value of the specified XML element or returns an empty string if it does not exist.
        /// </summary>
        /// <param name="ele">The XML element from which to retrieve the value.</param>
        /// <param name="elementName">The name of the element whose value is retrieved.</param>
        /// <returns>The value of the XML element or an empty string if the element does not exist.</returns>
        private string GetElementValueOrEmpty(XElement ele, string elementName)
        {
            var subElement = ele.Element(elementName);
            string value = string.Empty;
            if (subElement != null)
            {
                value = (string)subElement.Value.Trim();
            }
            return value;
        }

        /// <summary>
        /// Converts a text into a boolean value.
        /// </summary>
        /// <param name="val">The text to convert.</param>
        /// <returns>The boolean value of the text.</returns>
        /// <exception cref="System.ArgumentException">Thrown when the text is not a recognized boolean.</exception>
        private bool ParseBoolean(string val)
        {
            // Exact, case-sensitive match, so "TRUE", "1" or a padded string throw.
            switch (val)
            {
                case "True":
                    return true;

                case "true":
                    return true;

                case "False":
                    return false;

                case "false":
                    return false;

                default:
                    throw new ArgumentException("The value is not a valid boolean!");
            }
        }

        /// <summary>
        /// Generates a type from the type name of the specified element.
        /// </summary>
        /// <param name="info">The XML element containing the type information.</param>
        /// <returns>The type generated from the string.</returns>
        /// <exception cref="System.ArgumentException">Thrown when the string is not a recognized type.</exception>
        private Type CreateTypeOf(XElement info)
        {
            // The NM attribute holds the source type name; a missing attribute throws.
            var s = info.Attribute("NM").Value;

            switch (s)
            {
                case "int8":
                    return typeof(sbyte);

                case "uint8":
                    return typeof(byte);

                case "int16":
                    return typeof(short);

                case "uint16":
                    return typeof(ushort);

                case "int32":
                    return typeof(int);

                case "uint32":
                    return typeof(uint);

                case "int64":
                    return typeof(long);

                case "uint64":
                    return typeof(ulong);

                case "real32":
                    return typeof(float);

                case "real64":
                    return typeof(double);

                case "dec64":
                    return typeof(decimal);

                case "boolean":
                    return typeof(bool);

                // Both "bit" and "boolean" map to bool, which sends CreateParameter down its bool
                // branch.
                case "bit":
                    return typeof(bool);

                case "string11":
                    return typeof(string);
            }

            // Any other name throws. The message lists C# type names, not the names used in the
            // file.
            throw new ArgumentException("The type is not supported currently! Valid types:[float,double,decimal,long,ulong,int,uint,bool,byte,short,ushort,sbyte,string].Please contact the administrator!");
        }

        #endregion
        #endregion
    }
}
