/*
 * Turns a device-description XML file into a UFF version file, and holds small helpers used
 * elsewhere in the XML-to-UFF conversion. GenerateAppIFVersionInfo opens the description and lets
 * ReadDevDescFile take the device name, a packed version and an active flag from the first
 * matching AlternativeIDs ID node. It then wraps them in one version section inside a container
 * written to the target path. GetUffTypeInt maps type names to byte codes through a lazily built
 * shared table and a switch. The Callback methods always throw UnsupportedXmlFormatException,
 * while the Is/Get helpers and the UffSection callbacks delegate to GetSectionType and related
 * section queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml.Serialization;
using System.Xml.XPath;

using UffTool;

using UffTool.UffSections;

using PCF;
using ToolConfig;
using ParameterMacroGenerator;

namespace Xml2UffTool
{
	public partial class Xml2UffTool
	{
		/// <summary>
		/// Shared name-to-index table, built on the first GetUffTypeInt call and reused afterwards;
		/// its indices are not the returned codes, because the switch below translates them.
		/// </summary>
		private static Dictionary<string, int> typesMap;
		
		/// <summary>
		/// The argument is cast to string, so a non-string object throws InvalidCastException; null
		/// and any name absent from the table both yield 255.
		/// </summary>
		private static byte GetUffTypeInt(object o)
		{
			var name = (string)o;
			
			if (name == null)
				return 255;
			
			if (typesMap == null)
			{
				// Keys are the eFundamentalType member names followed by the t-prefixed names, and
				// lookups are exact and case-sensitive.
				typesMap = new Dictionary<string, int> (23)
				{
					{ eFundamentalType.eSchar.ToString(),    0 },
					{ eFundamentalType.eSlong.ToString(),    1 },
					{ eFundamentalType.eSshort.ToString(),   2 },
					{ eFundamentalType.eUchar.ToString(),    3 },
					{ eFundamentalType.eUlong.ToString(),    4 },
					{ eFundamentalType.eUshort.ToString(),   5 },
					{ eFundamentalType.eChar.ToString(),     6 },
					{ eFundamentalType.eInt.ToString(),      7 },
					{ eFundamentalType.eUint.ToString(),     8 },
					{ eFundamentalType.eFloat.ToString(),    9 },
					{ eFundamentalType.eDouble.ToString(),   10 },
					{ eFundamentalType.eVoid.ToString(),     11 },
					{ "tU8",     12 },
					{ "tU16",    13 },
					{ "tU32",    14 },
					{ "tU64",    15 },
					{ "tS8",     16 },
					{ "tS16",    17 },
					{ "tS32",    18 },
					{ "tS64",    19 },
					{ "tFloat",  20 },
					{ "tDouble", 21 },
					{ "tBoolean",22 }
				};
			}
			int val;
			if (typesMap.TryGetValue (name, out val))
			{
				// Indices 0 to 9 return unchanged, while 10 and above are remapped: eDouble has
				// index 10 and returns 20, and "tU8" has index 12 and returns 22.
				switch (val)
				{
					case 0:
						return 0;
					case 1:
						return 1;
					case 2:
						return 2;
					case 3:
						return 3;
					case 4:
						return 4;
					case 5:
						return 5;
					case 6:
						return 6;
					case 7:
						return 7;
					case 8:
						return 8;
					case 9:
						return 9;
					case 10:
						return 20;
					case 11:
						return 21;
					case 12:
						return 22;
					case 13:
						return 23;
					case 14:
						return 32;
					case 15:
						return 43;
					case 16:
						return 37;
					case 17:
						return 41;
					case 18:
						return 40;
					case 19:
						return 31;
					case 20:
						return 30;
					case 21:
						return 29;
					case 22:
						return 42;
				}
			}
			// Reached for names missing from the table.
			return 255;			
		}
		
		/// <summary>
		/// Builds the executing assembly's simple name and version, separated by one space.
		/// </summary>
		public static string VersionInfo
		{
			get
			{
				var sb = new StringBuilder();
				sb.Append(Assembly.GetExecutingAssembly().GetName().Name);
				sb.Append(" ");
				sb.Append(Assembly.GetExecutingAssembly().GetName().Version.ToString());
				return sb.ToString ();
			}
		}
		
		
		/// <summary>
		/// Returns Success only after the whole version file is written; any exception along the
		/// way becomes XmlDeserializationFailed.
		/// </summary>
		public static Xml2UffStatus GenerateAppIFVersionInfo(string devdesc, string targetFile)
		{
			try
			{
				string name = String.Empty;
				uint versionBaseConfig = 0;
				bool checkActive = false;
				// The ref values start empty, zero and false, so the packed version begins from
				// zero.
				var ret = ReadDevDescFile(File.OpenRead(devdesc), ref name, ref versionBaseConfig, ref checkActive);
				
				if (ret != Xml2UffStatus.Success)
					return ret;
				
				// The device name must parse as an unsigned decimal number, or Convert.ToUInt32
				// throws and the catch below reports a deserialization failure.
				var versionData = new UffVersionInterfaceData(
					Convert.ToUInt32(name), 
					versionBaseConfig,
					0,
					eVersionId.eDeviceNameId,
					new uint[] {0}
				);
				
				// The check and store flags are enabled for every file this method writes.
				versionData.SetCheckStatus (eVersionDataStatus.eCheckEnabled);
				versionData.SetStoreStatus (eVersionDataStatus.eStoreEnabled);
				
				// create container objct
				var container = new UffContainer ();
				
				container.AddSection (versionData);
				
				// FileMode.Create replaces an existing target file.
				container.StoreData (IoSource.CreatePhysicalSpace (targetFile, FileMode.Create, FileAccess.Write));
			}
			catch {
				// Covers a missing input file, malformed XML, a non-numeric name or version part,
				// and write errors alike.
				return Xml2UffStatus.XmlDeserializationFailed;
			}
			
			return Xml2UffStatus.Success;
		}
				
		/// <summary>
		/// Reads the first ID node that has a DescriptionToUse attribute; failed lookups return a
		/// status code, while parse errors throw to the caller.
		/// </summary>
		internal static Xml2UffStatus ReadDevDescFile(Stream devdesc, ref string name, ref uint version, ref bool checkActive)
		{
			XmlDocument doc = new XmlDocument();
			// Malformed XML throws here instead of returning a status.
			doc.Load (devdesc);
			
			// extract name and version information
			string versionInfo = "//DeviceInfo//AlternativeIDs//ID[@DescriptionToUse]";
			
			// The // steps match ID elements at any depth below AlternativeIDs below DeviceInfo;
			// only the first match in document order is read.
			var versions = doc.SelectNodes(versionInfo);
			
			// nothing to be found, error
			if (versions.Count == 0)
				return Xml2UffStatus.NoVersionInfoFound;
			
			var attributes = (XmlAttributeCollection)versions[0].Attributes;
			var data = new Dictionary<string,string> ();
			
			// Attributes are keyed by local name, so namespace prefixes are dropped, and a
			// duplicate local name makes Add throw.
			for (int i = 0; i < attributes.Count; ++i)
			{
				data.Add (attributes[i].LocalName, attributes[i].Value);
			}
				
			if (!data.ContainsKey("DeviceName"))
				return Xml2UffStatus.InvalidVersionInfo;
			
			if (!data.ContainsKey("Version") || !data.ContainsKey("DescriptionToUse"))
				return Xml2UffStatus.InvalidVersionInfo;
						
			// Parts beyond the fourth are ignored, and fewer than four is rejected.
			string[] versionData = data["Version"].Split ('.');
			if (versionData.Count() < 4)
				return Xml2UffStatus.InvalidVersionInfo;
	
			name = data["DeviceName"];
			
			// The match is case-sensitive after trimming, so "active" leaves the flag false.
			checkActive = data["DescriptionToUse"].Trim() == "Active";
			
			for (int i = 0; i < 4; ++i)
			{
				version |= Convert.ToUInt32(versionData[i]) << (8 * (3 - i));
			}
			
			return Xml2UffStatus.Success;
		}
		
		/// <summary>
		/// Builds a message describing the rejected value and throws; for example, -5 gives "(-5,
		/// Type: Int16, Suffix: )" and 7 gives "(7, Type: Int16, Suffix: u)".
		/// </summary>
		private static void CallbackInt16 (object name, object par)
		{
			Object[] myObjects = new Object[6];
			myObjects [0] = "(";
			myObjects [1] = ((Int16)par).ToString();
			myObjects [2] = ", Type: ";
			myObjects [3] = par.GetType().Name;
			myObjects [4] = ", Suffix: ";
			// Negative values get no suffix, and zero or positive values get "u".
			myObjects [5] = (Int16)par < 0 ? ")" : "u)";
			
			throw new UnsupportedXmlFormatException (String.Concat(myObjects));
		}
		
		private static void CallbackInt32 (object name, object par)
		{
			Object[] myObjects = new Object[6];
			myObjects [0] = "(";
			myObjects [1] = ((Int32)par).ToString();
			myObjects [2] = ", Type: ";
			myObjects [3] = par.GetType().Name;
			myObjects [4] = ", Suffix: ";
			myObjects [5] = (int)par < 0 ? ")" : "u)";
			
			throw new UnsupportedXmlFormatException (String.Concat(myObjects));
		}

		private static void CallbackInt64 (object name, object par)
		{
			Object[] myObjects = new Object[6];
			myObjects [0] = "(";
			myObjects [1] = ((Int64)par).ToString();
			myObjects [2] = ", Type: ";
			myObjects [3] = par.GetType().Name;
			myObjects [4] = ", Suffix: ";
			// Every 64-bit value gets the "ll" suffix whatever its sign.
			myObjects [5] = "ll)";
			
			throw new UnsupportedXmlFormatException (String.Concat(myObjects));
		}
		
		private static void CallbackOther (object name, object par)
		{
			// Throws a fixed message without looking at either argument.
			throw new UnsupportedXmlFormatException ("Hexadecimal integer parameters are not supported!");
		}
		
		/*
		 *  Type detection functions
		 */
		
		private static bool IsParameterSection (object p)
		{
			// Short-circuit evaluation calls GetSectionType once for each comparison, up to four
			// times, until one matches.
			return GetSectionType(p).Equals(eUFFSectionType.eParameter64BitSectionType) ||
						GetSectionType(p).Equals(eUFFSectionType.eParameter8BitSectionType) ||
						GetSectionType(p).Equals(eUFFSectionType.eParameter16BitSectionType) ||
						GetSectionType(p).Equals(eUFFSectionType.eParameter32BitSectionType);
		}
		
		private static bool IsIntSection(object p)
		{
			return GetSectionType(p).Equals(eUFFSectionType.eParameter64BitSectionType) ||
						GetSectionType(p).Equals(eUFFSectionType.eParameter8BitSectionType) ||
						GetSectionType(p).Equals(eUFFSectionType.eParameter16BitSectionType) ||
						GetSectionType(p).Equals(eUFFSectionType.eParameter32BitSectionType);
		}
		
		/// <summary>
		/// The 8-bit and 16-bit checks both use IsIntegerSectionType, while the 32-bit check uses
		/// IsLongSectionType.
		/// </summary>
		private static bool IsParameter8BitSection (object p)
		{
			return IsIntegerSectionType(p);
		}
		
		private static byte GetParameter8BitSizeType (object p)
		{
			return GetIntSectionSizeType(p);
		}
		
		private static bool IsParameter16BitSection (object p)
		{
			return IsIntegerSectionType(p);
		}
		
		private static byte GetParameter16BitSizeType (object p)
		{
			return GetIntSectionSizeType(p);
		}

		private static bool IsParameter32BitSection (object p)
		{
			return IsLongSectionType(p);
		}
		
		private static byte GetParameter32BitSizeType (object p)
		{
			return GetIntSectionSizeType(p);
		}
		
		private static bool IsParameter32BitFPSection (object p)
		{
			return IsFloatSectionType(p);
		}
		
		private static byte GetParameter32BitFPSizeType (object p)
		{
			return GetFPSectionSizeType(p);
		}
		
		private static bool IsParameter64BitFPSection (object p)
		{
			return IsDoubleSectionType(p);
		}
		
		private static byte GetParameter64BitFPSizeType (object p)
		{
			return GetFPSectionSizeType(p);
		}
		
		private static bool IsPointerArraySection (object p)
		{
			return GetSectionType(p) == eUFFSectionType.ePointerArraySectionType;
		}
		
		private void AddUffSection(UFFBase uffObject)
		{
			// Unlike the static helpers here, this needs an instance and appends to its TSVb8d1KK4
			// collection.
			this.TSVb8d1KK4.Add (uffObject);
		}
		
		private static text_type UffSection8BitCallback(object p)
		{
			// Each of the three callbacks returns a new text_type holding the parameter ID and the
			// section's UI size.
			var temp = new text_type();
			temp.SetValue (GetParameterID (p));

			temp.SetUiSize (GetSectionUiSize (p));

			return temp;
		}
		
		private static text_type UffSection16BitCallback(object p)
		{
			var temp = new text_type();
			temp.SetValue (GetParameterID (p));

			temp.SetUiSize (GetSectionUiSize (p));

			return temp;
		}

		private static text_type UffSection32BitCallback(object p)
		{
			var temp = new text_type();
			temp.SetValue (GetParameterID (p));

			temp.SetUiSize (GetSectionUiSize (p));

			return temp;
		}
	}
}
