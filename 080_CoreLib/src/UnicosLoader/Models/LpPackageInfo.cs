/*
 * Holds a firmware package's metadata in a form the XML serializer can read and write, with the
 * firmware version carried as a string surrogate because Version itself is excluded. Two shared
 * instances, Empty and Incorrect, act as markers, and IsValid rejects them by reference along with
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Core.Lib.UnicosLoader.Models
{
	public class LpPackageInfo
	{
		/// <summary>
		/// Created once in the static constructor; IsValid compares against it by reference, so a
		/// new instance with the same values still counts as valid.
		/// </summary>
		private static readonly LpPackageInfo empty;

		private static readonly LpPackageInfo incorrect;

		private string copyrightText;

		private DateTime creationDate;

		private string firmwareName;

		private Version firmwareVersion;

		private string firmwareVersionText;

		private bool isCorrect;

		private List<SoftwareSetInfo> softwareSets;

		private List<string> supportedDriveNames;

		public static LpPackageInfo Empty => empty;

		public static LpPackageInfo Incorrect => incorrect;

		public string CopyrightText
		{
			get
			{
				return copyrightText;
			}
			set
			{
				copyrightText = value;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return creationDate;
			}
			set
			{
				creationDate = value;
			}
		}

		public string FirmwareName
		{
			get
			{
				return firmwareName;
			}
			set
			{
				firmwareName = value;
			}
		}

		[XmlIgnore]
		public Version FirmwareVersion
		{
			get
			{
				return firmwareVersion;
			}
			set
			{
				firmwareVersion = value;
			}
		}

		public string FirmwareVersionSerialized
		{
			get
			{
				return FirmwareVersion?.ToString() ?? string.Empty;
			}
			set
			{
				try
				{
					// Null, empty or unparsable input all give version 0.0 rather than null, so
					// "1.2" becomes 1.2 but "abc" becomes 0.0.
					if(string.IsNullOrEmpty(value))
					{
						FirmwareVersion = new Version();
						return;
					}
					FirmwareVersion = new Version(value);
				}
				catch(Exception)
				{
					FirmwareVersion = new Version();
				}
			}
		}

		public string FirmwareVersionText
		{
			get
			{
				return firmwareVersionText;
			}
			set
			{
				firmwareVersionText = value;
			}
		}

		public bool IsCorrect
		{
			get
			{
				return isCorrect;
			}
			set
			{
				isCorrect = value;
			}
		}

		public List<SoftwareSetInfo> SoftwareSets
		{
			get
			{
				return softwareSets;
			}
			set
			{
				softwareSets = value;
			}
		}

		public List<string> SupportedDriveNames
		{
			get
			{
				return supportedDriveNames;
			}
			set
			{
				supportedDriveNames = value;
			}
		}

		public static bool IsValid(LpPackageInfo input)
		{
			// No equality operator is defined here, so these are reference comparisons.
			return input != null && input != Empty && input != Incorrect;
		}

		public bool HasNameAndVersion()
		{
			if(string.IsNullOrWhiteSpace(FirmwareName))
			{
				return false;
			}
			// This catches only a version never set or set to null directly, since the serialized
			// setter never stores null.
			if(FirmwareVersion == null)
			{
				return false;
			}
			return true;
		}

		public bool IsDriveTypeSupported(string driveType)
		{
			if(string.IsNullOrWhiteSpace(driveType))
			{
				return false;
			}
			// The constructor does not create this list, so it stays null unless assigned.
			if(supportedDriveNames == null)
			{
				return false;
			}
			// Ordinal and case-insensitive, so "abc" matches "ABC".
			return supportedDriveNames.Any((string x) => string.Equals(x, driveType, StringComparison.OrdinalIgnoreCase));
		}

		public LpPackageInfo()
		{
			softwareSets = new List<SoftwareSetInfo>();
		}

		static LpPackageInfo()
		{
			empty = new LpPackageInfo();
			// IsCorrect is already false by default, so this instance differs from Empty only by
			// reference.
			incorrect = new LpPackageInfo
			{
				IsCorrect = false
			};
		}
	}
}
