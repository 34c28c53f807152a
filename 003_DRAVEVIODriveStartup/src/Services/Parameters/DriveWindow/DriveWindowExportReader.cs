/*
 * Turns an XML parameter export into parameter objects and serves them by address. Load parses the
 * document and goes to Root/Zip/Store. It passes the entries of two application .d2p items to the
 * board recognizer, but only when SoftwareInfoProvider is set. It then builds one parameter per
 * Entry under the DRAVEVIO application item and caches each one by its unified address. Lookups
 * and listings answer only from that cache, while the group and name readers walk the stored
 * document again, so Load must run before either. Reading live values is not supported.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters.DriveWindow
{
	public class DriveWindowExportReader:
	ParametersReader ,
	IParametersProvider
	{
		/// <summary>
		/// Turns each Entry's File name into a parameter object in CreateParameter.
		/// </summary>
		protected readonly IParameterFactory m_parameterFactory;

		private readonly DriveParametersContainer m_driveParametersContainer;

		/// <summary>
		/// Keyed by UnifiedForm and filled only by Load, where a later entry with the same address
		/// overwrites an earlier one.
		/// </summary>
		private readonly Dictionary<string , IParameter> m_parametersCache;

		private readonly IBoardTypeInParametersFileRecognizer m_boardRecognizer;

		/// <summary>
		/// Set by Load, and empty when no SoftwareInfoProvider was assigned. It is stamped onto
		/// every created parameter, including those from ReadGroupParameters.
		/// </summary>
		private string BoardName;

		/// <summary>
		/// Kept after Load so the group and name readers can navigate it again. Before Load it is
		/// null and those readers throw.
		/// </summary>
		private XDocument Doc;

		public DriveWindowExportReader(IParameterFactory parameterFactory , DriveParametersContainer driveParametersContainer , IBoardTypeInParametersFileRecognizer boardRecognizer)
		{
			m_parameterFactory = parameterFactory;
			m_driveParametersContainer = driveParametersContainer;
			m_boardRecognizer = boardRecognizer;
			m_parametersCache = new Dictionary<string , IParameter>();
		}

		public ISoftwareInfoProvider SoftwareInfoProvider { get; set; }

		protected IDriveLanguageSourceItem GetDefaultDriveLanguage()
		{
			return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English , true));
		}

		public IParameter GetParameter(ParameterAddress addr)
		{
			return GetParameter(addr , DriveLanguageEnum.English);
		}

		/// <summary>
		/// The language argument is ignored. The lookup uses addr.UnifiedForm and returns null on a
		/// miss.
		/// </summary>
		public IParameter GetParameter(ParameterAddress addr , DriveLanguageEnum driveLanguage)
		{
			IParameter Result;
			if ( m_parametersCache.TryGetValue(addr.UnifiedForm , out Result) )
			{
				return Result;
			}
			return null;
		}

		/// <summary>
		/// The string is used as the cache key as it stands, so it only hits when it equals a
		/// parameter's UnifiedForm exactly.
		/// </summary>
		public IParameter GetParameter(string address , DriveLanguageEnum driveLanguage)
		{
			IParameter Result;
			if ( m_parametersCache.TryGetValue(address , out Result) )
			{
				return Result;
			}
			return null;
		}

		public IParameter GetParameter(string address)
		{
			return GetParameter(address , DriveLanguageEnum.English);
		}

		public Dictionary<string , IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
		{
			Dictionary<string , IParameter> Result = new Dictionary<string , IParameter>();
			foreach ( ParameterAddress addr in addresses )
			{
				// Duplicates are detected by addr.ToString(), while the cache is searched by
				// UnifiedForm. The first hit for a key wins, and addresses that are not cached are
				// left out.
				if ( !Result.ContainsKey(addr.ToString()) )
				{
					IParameter par = GetParameter(addr);
					if ( par != null )
						Result.Add(addr.ToString() , par);
				}
			}
			return Result;
		}

		public IEnumerable<IParameter> ListParameters(IEnumerable<int> ignoreList)
		{
			// Drops every parameter whose group number appears in ignoreList. An empty list
			// returns the whole cache.
			return m_parametersCache.Values.Where(x => !ignoreList.Contains(x.Address.GroupNumber));
		}

		public IEnumerable<IParameter> ListParameters()
		{
			IDriveLanguageSourceItem defaultLanguageSource = GetDefaultDriveLanguage();
			return ListParameters(defaultLanguageSource.DriveLanguageEnum);
		}

		public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
		{
			/*
				An inconsistency occurs when ListParameters are called with and
				without explicit language, which may lead to certain in-between
				language states, where already loaded parameters in specific
				language content is returned with another language as its parameter.
			
				It is intentional as the cost of handling translation, and path
				requirements depending on the part of the Drive Window Export file the parameters are stored in
				is more than support of another language is.
			
				This limitation removes any complex work inside DWX reader's
				parameter interface implementation.
			*/
			return m_parametersCache.Values;
		}

		public void Load(string filePath)
		{
			try
			{
				this.Doc = XDocument.Load(filePath);
				XElement store = this.Doc.Root.
					Element("Zip").
					Element("Store");
				ICollection<XElement> entries = ReadXML(this.Doc);
				// The recognizer receives the Store element plus the entries of both application
				// items.
				BoardName = SoftwareInfoProvider != null ? GetBoardName(store , entries) : string.Empty;
				// SingleOrDefault throws when two items share the name. If none matches, the
				// Descendants call fails on null. Either way the catch below rethrows the error as
				// IOException.
				IEnumerable<XElement> driveEntries = ( store.Elements("item").
					SingleOrDefault(e => e.Element("File").Value == "DRAVEVIOApp" + "lication.d2p").
					Descendants("Entry") );
				foreach ( var e in driveEntries )
				{
					IParameter param = CreateParameter(e , BoardName);
					// Uses the indexer so a repeated address replaces the earlier parameter
					// instead of throwing.
					m_parametersCache[param.Address.UnifiedForm] = param;
				}
			}
			catch ( Exception e )
			{
				throw new IOException(filePath + " is invalid" , e);
			}
		}

		public string[] ReadDriveGroups()
		{
			// Uses Where rather than Single, so the child item names of every matching application
			// item are merged into one array.
			return ( getXmlData().
				Elements("item").
				Where(e => e.Element("File").Value == "DRAVEVIOApp" + "lication.d2p").
				Elements("item").
				Select(e => e.Element("File").Value).
				ToArray() );
		}

		public string ReadDriveName()
		{
			// Returns the text of Store's first File child.
			return getXmlData().
				Element("File").Value;
		}

		/// <summary>
		/// Builds fresh parameter objects on each enumeration instead of using the cache. The group
		/// lookup throws if more than one item has this name; if none does, the group has no
		/// parameters. Needs Load to have run first.
		/// </summary>
		public IEnumerable<IParameter> ReadGroupParameters(string groupName)
		{
			// Unlike Load, this searches item elements at any depth, so nested group items are
			// found too.
			IEnumerable<XElement> driveEntries = ( getXmlData().
				Descendants("item").
				Where(e => e.Element("File").Value == groupName).
				SingleOrDefault()?.
				Descendants("Entry") ?? Enumerable.Empty<XElement>() );
			foreach ( var e in driveEntries )
			{
				IParameter param = CreateParameter(e , BoardName);
				yield return param;
			}
		}

		public void ReadValue(IParameter parameter)
		{
			throw new NotSupportedException();
		}

		public void ReadValue(IParameter parameter , DriveLanguageEnum driveLanguage)
		{
			throw new NotSupportedException();
		}

		private ICollection<XElement> ReadXML(XDocument config)
		{
			List<XElement> result = new List<XElement>();
			XElement drives = config.Root.
				Element("Zip").
				Element("Store");
			// Both application items must be present, otherwise Descendants is called on null.
			// DRAVEVIO entries come before Global ones.
			result.AddRange(drives.Elements("item").
				SingleOrDefault(e => e.Element("File").Value == "DRAVEVIOApp" + "lication.d2p").
				Descendants("Entry"));
			result.AddRange(drives.Elements("item").
				SingleOrDefault(e => e.Element("File").Value == "GlobalApp" + "lication.d2p").
				Descendants("Entry"));
			return result;
		}

		private string GetBoardName(XElement drive , IEnumerable<XElement> entries)
		{
			return this.m_boardRecognizer.RecognizeBoardType(drive , entries);
		}

		private XElement getXmlData()
		{
			return this.Doc.Root.
				Element("Zip").
				Element("Store");
		}

		private IParameter CreateParameter(XElement e , string BoardName)
		{
			var parameterName = e.Element("File").Value;
			// An unknown name yields Parameter.Empty, which is rejected below. Inside Load that
			// rejection surfaces as IOException.
			var parameter = m_parameterFactory.FromName(parameterName) as Parameter;
			if ( parameter == Parameter.Empty )
			{
				throw new ArgumentException(parameterName + " is not a known parameter" , "File");
			}
			parameter.Address.BoardIdentyfier = BoardName;
			parameter.DataType = ParseDataType(e.Element("Type").Value.Trim());
			// DataType must be set first, because the default-value conversion depends on it.
			parameter.DefaultValue = ReadDefaultValue(e , parameter.DataType);
			// Visibility maps to Readable and Access maps to Writeable. Each must be exactly
			// "true" or "false".
			parameter.Readable = ParseBool(e.Attribute("Visibility").Value.Trim());
			parameter.Writeable = ParseBool(e.Attribute("Access").Value.Trim());
			// Limits are copied only when both attributes exist, so a lone Min or Max is ignored.
			if ( e.Attribute("Min") != null && e.Attribute("Max") != null )
			{
				parameter.Min = e.Attribute("Min").Value.Trim();
				parameter.Max = e.Attribute("Max").Value.Trim();
			}
			parameter.ParameterDisplayFormat = GetDisplayFormatByType(parameter.DataType);
			if ( e.Attribute("Kind") == null || e.Attribute("Kind").Value != "Enum" )
			{
				return parameter;
			}
			// Each Values/item becomes an EnumValue built from its Name attribute and its trimmed
			// text.
			var possibleValues = from x in e.Element("Values").Elements("item")
								 select new EnumValue(x.Attribute("Name").Value , x.Value.Trim());
			EnumParameter enumParameter = new EnumParameter(parameter , possibleValues.ToArray());
			if ( parameter.DataType != typeof( bool ) )
			{
				return enumParameter;
			}
			// For bool enums, any possible value whose Value is "4294967296" is rebuilt from
			// "1048576" and the item's name. A default of "4294967296" becomes "1048576", and
			// other values pass through unchanged.
			return new EnumParameter(parameter , enumParameter.PossibleValues.Select(x => (x.Value == "4294967296" ? new EnumValue("1048576" , x.Name) : x)).ToArray() , ( parameter.DefaultValue == "4294967296" ? "1048576" : parameter.DefaultValue ));
		}

		private bool ParseBool(string a)
		{
			// Matching is case-sensitive, so "True" throws.
			if ( a == "true" )
				return true;
			if ( a == "false" )
				return false;
			throw new ArgumentException("s01");
		}

		private string ReadDefaultValue(XElement e , Type type)
		{
			string defaultValue = e.Element("DefaultValue").Value.Trim();
			// Hex conversion applies only to uint. For example, "0x1F" becomes "31". Bad hex
			// digits or values above uint.MaxValue fail TryParse and are returned unchanged.
			if ( type == typeof( uint ) && defaultValue.StartsWith("0x" , StringComparison.InvariantCultureIgnoreCase) )
			{
				uint val;
				if ( uint.TryParse(defaultValue.Substring(2) , NumberStyles.HexNumber , CultureInfo.InvariantCulture , out val) )
				{
					return val.ToString();
				}
			}
			return defaultValue;
		}

		private Type ParseDataType(string a)
		{
			// Matching is case-sensitive. VOID leaves DataType null, and any unlisted name throws.
			switch ( a )
			{
				case "VOID":
					return null;
				case "INT8":
					return typeof( sbyte );
				case "UINT8":
					return typeof( byte );
				case "INT16":
					return typeof( short );
				case "UINT16":
					return typeof( ushort );
				case "DINT":
					return typeof( int );
				case "UINT32":
					return typeof( uint );
				case "LINT":
					return typeof( long );
				case "UINT64":
					return typeof( ulong );
				case "REAL32":
					return typeof( float );
				case "REAL":
					return typeof( double );
				case "DECIMAL":
					return typeof( decimal );
				case "BOOL":
					return typeof( bool );
				case "DATE":
					return typeof( DateTime );
				case "TEXT":
					return typeof( string );
			}
			throw new ArgumentException("s02");
		}
	}

}
