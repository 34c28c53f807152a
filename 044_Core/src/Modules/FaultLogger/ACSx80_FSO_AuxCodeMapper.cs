/*
 * Translates a drive fault code and 32-bit auxiliary code into end-user description text.
 * GetDescription first picks an FSO_Compatible table from CodeSet by comparing the drive's
 * software and safety-module versions with each table's compatibility rules. It then looks up the
 * fault's upper aux code and, for class 0 entries, the module and lower aux code text taken from
 * individual bytes of the aux code. The string overload parses hex input with getHexAsUint and
 * turns any exception into null. CodeSet must be filled before lookups, or every lookup returns
 * null.
 */
using System;
using Core.Lib.BaseClass;

namespace Core.Modules.FaultLogger
{
	public partial class ACSx80_FSO_AuxCodeMapper
	{
		/// <summary>
		/// Tables are searched in array order, and the first compatible table wins.
		/// </summary>
		public FSO_Compatible[] CodeSet;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ACSx80_FSO_AuxCodeMapper()
		{
			ACSx80_FSO_AuxCodeMapper.InitializeRuntime();
			Rm1PrW12LyrAVivpZjhC(this);
		}

		/// <summary>
		/// Returns null when props is null, when no table is compatible, or when no upper aux code
		/// matches both the fault code and the aux code.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal FSO_AuxCodeDescription GetDescription(Core.Lib.BaseClass.DriveProperties props, int FaultCode, uint AuxCode)
		{
			if (props == null)
			{
				return null;
			}
			FSO_Compatible compatible = this.FindCompatible(props);
			if (compatible == null)
			{
				return null;
			}
			// On a little-endian host, index 0 is the lowest byte, so 0x00123456 gives [0]=0x56,
			// [1]=0x34 and [2]=0x12.
			byte[] auxBytes = BitConverter.GetBytes(AuxCode);
			FSO_UpperAuxCode upperAuxCode = null;
			FSO_UpperAuxCode[] upperAuxCodes = compatible.FSO_UpperAuxCodes;
			for (int index = 0; index < upperAuxCodes.Length; index++)
			{
				FSO_UpperAuxCode candidate = upperAuxCodes[index];
				if (candidate.FaultCodeHex != FaultCode)
				{
					continue;
				}
				Nullable<uint> code = getHexAsUint(candidate.Code);
				if (!code.HasValue)
				{
					continue;
				}
				// Class 1 compares the whole aux code, also accepting it with bit 31 set: Code
				// "1A" matches 0x1A and 0x8000001A.
				if (candidate.classType == 1)
				{
					if (code.Value == AuxCode || code.Value + 2147483648u == AuxCode)
					{
						upperAuxCode = candidate;
						break;
					}
				}
				else if (code.Value == auxBytes[2])
				{
					upperAuxCode = candidate;
					break;
				}
			}
			if (upperAuxCode == null)
			{
				return null;
			}
			string upperInstructions = upperAuxCode.EndUserInstructions;
			string moduleDesc = string.Empty;
			string eventClassName = string.Empty;
			string lowerInstructions = string.Empty;
			// Only class 0 resolves the module and lower text; other classes return these as empty
			// strings.
			if (upperAuxCode.classType == 0)
			{
				FSO_Module[] modules = compatible.FSO_Modules;
				for (int index = 0; index < modules.Length; index++)
				{
					FSO_Module module = modules[index];
					// Byte 1 of the aux code selects the module.
					if (auxBytes[1] == module.Code)
					{
						moduleDesc = module.CategoryDesc;
						break;
					}
				}
				FSO_LowerAuxCode[] lowerAuxCodes = compatible.FSO_LowerAuxCodes;
				for (int index = 0; index < lowerAuxCodes.Length; index++)
				{
					FSO_LowerAuxCode lowerAuxCode = lowerAuxCodes[index];
					// A lower code must match byte 0 and belong to the found module by
					// description, so without a module the lower text stays empty.
					if (!string.IsNullOrEmpty(moduleDesc) && lowerAuxCode.Code == auxBytes[0] && moduleDesc == lowerAuxCode.FSOModule)
					{
						lowerInstructions = lowerAuxCode.EndUserInstructions;
						break;
					}
				}
			}
			return new FSO_AuxCodeDescription
			{
				ModuleDesc = moduleDesc,
				EventClassName = eventClassName,
				UpperEndUserInstr = upperInstructions,
				LowerEndUserInstr = lowerInstructions
			};
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal FSO_AuxCodeDescription GetDescription(Core.Lib.BaseClass.DriveProperties props, string FaultCode, string AuxCode)
		{
			Nullable<uint> faultCode = this.getHexAsUint(FaultCode);
			Nullable<uint> auxCode = this.getHexAsUint(AuxCode);
			if (!faultCode.HasValue || !auxCode.HasValue)
			{
				return null;
			}
			FSO_AuxCodeDescription description;
			// Exceptions from the lookup, such as Convert.ToByte on a non-numeric version part in
			// FindCompatible, become a null result.
			try
			{
				description = this.GetDescription(props, (int)faultCode.Value, auxCode.Value);
			}
			catch
			{
				description = null;
			}
			return description;
		}

		/// <summary>
		/// Returns null for null, empty or invalid hex, or for values above uint.MaxValue; "1F"
		/// gives 31.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal Nullable<uint> getHexAsUint(string hexstring)
		{
			if (string.IsNullOrEmpty(hexstring))
			{
				return default(Nullable<uint>);
			}
			Nullable<uint> result;
			result = default(Nullable<uint>);
			string value = string.Empty;
			try
			{
				// When the string starts with the prefix from the string table, its first two
				// characters are dropped before parsing.
				if (hexstring.StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(32414)))
				{
					value = hexstring.Substring(2, hexstring.Length - 2);
				}
				else
				{
					value = hexstring;
				}
				result = new Nullable<uint>(Convert.ToUInt32(value, 16));
			}
			catch
			{
				result = default(Nullable<uint>);
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private FSO_Compatible FindCompatible(Core.Lib.BaseClass.DriveProperties props)
		{
			if (CodeSet == null)
			{
				return null;
			}
			bool isCompatible = false;
			bool checkNext = false;
			string versionText = string.Empty;
			string softwareName = string.Empty;
			if (!string.IsNullOrEmpty(props.SystemSoftwareVersion))
			{
				// Splits at the first 'v' and drops the character before it: "ABC v1.2.3" gives
				// name "ABC" and version "1.2.3". A 'v' at index 0 or 1 leaves both empty.
				int index = props.SystemSoftwareVersion.IndexOf('v');
				if (index > 1)
				{
					softwareName = props.SystemSoftwareVersion.Substring(0, index - 1);
					versionText = props.SystemSoftwareVersion.Substring(index + 1);
				}
			}
			byte[] driveVersionBytes = new byte[4];
			byte[] safetyBytes = new byte[4];
			if (!string.IsNullOrEmpty(versionText))
			{
				// Parts fill the bytes from index 3 downward, so on little-endian hosts "1.2.3"
				// becomes 0x01020300 and versions compare numerically.
				string[] parts = versionText.Split(new char[] { '.' });
				int position = driveVersionBytes.Length - 1;
				for (int part = 0; part < parts.Length && position >= 0; part++, position--)
				{
					driveVersionBytes[position] = Convert.ToByte(parts[part]);
				}
			}
			byte[] safetyModuleBytes = BitConverter.GetBytes(props.SafetyModuleVersion);
			// This value is treated as an all-zero safety version.
			if (props.SafetyModuleVersion == 4294967294u)
			{
				safetyModuleBytes = new byte[4];
			}
			// Keeps the two highest bytes of the safety-module version.
			safetyBytes[0] = safetyModuleBytes[3];
			safetyBytes[1] = safetyModuleBytes[2];
			FSO_Compatible[] codeSet = CodeSet;
			for (int setIndex = 0; setIndex < codeSet.Length; setIndex++)
			{
				FSO_Compatible compatible = codeSet[setIndex];
				FSO_AuxCopatibility[] compatibilities = compatible.Compatibilities;
				for (int index = 0; index < compatibilities.Length; index++)
				{
					FSO_AuxCopatibility compatibility = compatibilities[index];
					byte[] compatVersionBytes = new byte[4];
					string[] compatParts = compatibility.FWVersionNum.Split(new char[] { '.' });
					int position = compatVersionBytes.Length - 1;
					for (int part = 0; part < compatParts.Length && position >= 0; part++, position--)
					{
						compatVersionBytes[position] = Convert.ToByte(compatParts[part]);
					}
					string safetyFirmwareName = GetString(123616);
					string firmwareName = compatibility.FWName;
					// For the firmware named by GetString(123616), the drive version becomes the
					// safety version in the top two bytes; this overwrite also remains in place
					// for later entries.
					if (firmwareName == safetyFirmwareName)
					{
						driveVersionBytes[0] = 0;
						driveVersionBytes[1] = 0;
						driveVersionBytes[2] = safetyBytes[1];
						driveVersionBytes[3] = safetyBytes[0];
					}
					uint driveVersion = BitConverter.ToUInt32(driveVersionBytes, 0);
					uint compatVersion = BitConverter.ToUInt32(compatVersionBytes, 0);
					// A name match never counts for the safety firmware entry.
					bool nameMatches = firmwareName != safetyFirmwareName && firmwareName == softwareName;
					// isCompatible and checkNext are not reset between entries or tables. Rule 1
					// without a name match and rule 3 therefore leave isCompatible as it was.
					switch (compatibility.ComparisonRule)
					{
					case 0:
						isCompatible = driveVersion == compatVersion;
						break;
					case 1:
						if (nameMatches)
						{
							isCompatible = true;
						}
						break;
					case 2:
						isCompatible = driveVersion == compatVersion;
						break;
					case 3:
						checkNext = driveVersion > compatVersion;
						break;
					case 4:
						isCompatible = driveVersion < compatVersion;
						break;
					case 5:
						isCompatible = nameMatches || driveVersion == compatVersion;
						break;
					case 6:
						isCompatible = nameMatches || driveVersion > compatVersion;
						break;
					case 7:
						isCompatible = nameMatches || driveVersion < compatVersion;
						break;
					case 8:
						if (firmwareName != safetyFirmwareName)
						{
							isCompatible = softwareName.Contains(firmwareName);
						}
						if (isCompatible)
						{
							isCompatible = driveVersion > compatVersion;
						}
						break;
					case 9:
						if (firmwareName != safetyFirmwareName)
						{
							isCompatible = softwareName.Contains(firmwareName);
						}
						if (isCompatible)
						{
							isCompatible = driveVersion < compatVersion;
						}
						break;
					default:
						isCompatible = false;
						break;
					}
					// Only the first entry decides, unless rule 3 found a newer drive version; in
					// that case the next entry is evaluated.
					if (!checkNext || isCompatible)
					{
						break;
					}
				}
				if (isCompatible)
				{
					return compatible;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks up text in the shared string table by numeric id.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetString(int id)
		{
			return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}

		/// <summary>
		/// The protector's per-instance hook; its body is not in the tree.
		/// </summary>
		internal static void Rm1PrW12LyrAVivpZjhC(ACSx80_FSO_AuxCodeMapper mapper)
		{
		}

		/// <summary>
		/// Runs once per construction, before the per-instance hook.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.RbFBEmJz3gicO();
		}
	}
}
