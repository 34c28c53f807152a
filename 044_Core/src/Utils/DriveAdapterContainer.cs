/*
 * Loads drive configuration once per process and answers lookups against it. The first access to
 * Instance builds the single container, whose constructor derives a data file path from the
 * executing assembly's location and loads it through ExtracteiBits. That method strips a four-byte
 * header, gunzips the rest and deserializes the XML into a DriveConfigItems set. The FindItem
 * overloads and ItemExist check their arguments, wrap the product family, system software and
 * loading package strings in CompareItem objects, and pass the match to that set.
 */
namespace Core.Utils
{
	using System;
	using System.IO;
	using System.IO.Compression;
	using System.Reflection;
	using System.Xml;
	using System.Xml.Serialization;
	using Core.Lib.BaseClass;
	using Core.Utils.Interfaces;

	public sealed class DriveAdapterContainer : IDriveAdapterContainer
	{
		private DriveAdapterContainer()
		{
			this.sourceIconsFilePath = "";
			// If the assembly location does not contain the replaced substring, Replace returns it
			// unchanged and the path names the assembly itself.
			this.sourceIconsFilePath = Assembly.GetExecutingAssembly().Location.Replace("binariesNET48.CalculationToolReleaseNET48.CalculationTool_types_DriveAdapter.exe", "Assets\\PCPConfig.dat");
			this.ExtracteiBits();
		}

		public static IDriveAdapterContainer Instance
		{
			get
			{
				// The volatile field lets the unlocked check see only a fully built instance. The
				// second check under the lock stops two racing threads from both constructing one.
				if (DriveAdapterContainer.instance == null)
				{
					lock (DriveAdapterContainer.instanceLock)
					{
						if (DriveAdapterContainer.instance == null)
						{
							DriveAdapterContainer.instance = new DriveAdapterContainer();
						}
					}
				}

				return DriveAdapterContainer.instance;
			}
		}

		/// <summary>
		/// Unlike the string overload, this one wraps all three property strings even when they are
		/// empty or null.
		/// </summary>
		public string FindItem(DriveProperties driveProp, uint? version, string itemType)
		{
			if (this.driveConfigItems == null)
			{
				return string.Empty;
			}
			if (driveProp == null)
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(itemType))
			{
				return string.Empty;
			}
			return this.driveConfigItems.FindItem(new CompareItem
			{
				version = driveProp.ProductFamily
			}, new CompareItem
			{
				version = driveProp.SystemSoftwareVersion
			}, new CompareItem
			{
				version = driveProp.LoadingPackageVersion
			}, version, itemType);
		}

		public string FindItem(string prodFamily, string systemSW, string loadingPackage, uint? version, string itemType)
		{
			if (this.driveConfigItems == null)
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(itemType))
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(prodFamily))
			{
				return string.Empty;
			}
			// An empty system software or loading package string becomes a null CompareItem
			// argument rather than an empty version.
			return this.driveConfigItems.FindItem(new CompareItem
			{
				version = prodFamily
			}, string.IsNullOrEmpty(systemSW) ? null : new CompareItem
			{
				version = systemSW
			}, string.IsNullOrEmpty(loadingPackage) ? null : new CompareItem
			{
				version = loadingPackage
			}, version, itemType);
		}

		public bool ItemExist(DriveProperties driveProp, uint? version, string itemType)
		{
			if (this.driveConfigItems == null)
			{
				return false;
			}
			if (driveProp == null)
			{
				return false;
			}
			if (string.IsNullOrEmpty(itemType))
			{
				return false;
			}
			string text = this.driveConfigItems.FindItem(new CompareItem
			{
				version = driveProp.ProductFamily
			}, new CompareItem
			{
				version = driveProp.SystemSoftwareVersion
			}, new CompareItem
			{
				version = driveProp.LoadingPackageVersion
			}, version, itemType);
			// An item exists exactly when the property-based lookup returns a non-empty string.
			return !string.IsNullOrEmpty(text);
		}

		/// <summary>
		/// Gunzips the whole byte array in memory and returns the decompressed bytes. Non-GZip
		/// input makes GZipStream throw InvalidDataException, which the caller's catch absorbs.
		/// </summary>
		private static byte[] DataCompression(Array incomingData)
		{
			using (MemoryStream compressed = new MemoryStream((byte[])incomingData))
			{
				using (GZipStream gZipStream = new GZipStream(compressed, CompressionMode.Decompress))
				{
					using (MemoryStream output = new MemoryStream())
					{
						gZipStream.CopyTo(output);
						return output.ToArray();
					}
				}
			}
		}

		private bool ExtracteiBits()
		{
			bool result = false;
			if (this.driveConfigItems == null)
			{
				this.driveConfigItems = new DriveConfigItems();
			}
			if (!File.Exists(this.sourceIconsFilePath))
			{
				return result;
			}
			byte[] array = File.ReadAllBytes(this.sourceIconsFilePath);
			// Five bytes are the minimum: the four-byte header plus at least one payload byte. For
			// a 100-byte file, the payload copied below is 96 bytes.
			if (array.Length < 5)
			{
				return false;
			}
			byte[] array2 = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				array2[i] = array[i];
			}
			byte[] array3 = new byte[array.Length - 4];
			Array.Copy(array, 4, array3, 0, array3.Length);
			MemoryStream input = null;
			// Any decompression or deserialization failure is swallowed, leaving the empty item
			// set created above, so lookups return empty rather than throwing.
			try
			{
				byte[] buffer = DriveAdapterContainer.DataCompression(array3);
				input = new MemoryStream(buffer);
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(DriveConfigItems));
				this.driveConfigItems = (DriveConfigItems)xmlSerializer.Deserialize(XmlReader.Create(input));
			}
			catch
			{
				result = false;
			}
			finally
			{
				try
				{
					if (input != null)
					{
						input.Close();
					}
				}
				catch
				{
				}
			}

			return result;
		}

		private static readonly object instanceLock = new object();

		private static volatile DriveAdapterContainer instance;

		private readonly string sourceIconsFilePath;

		private DriveConfigItems driveConfigItems;
	}
}
