/*
 * Defines the serializable drive description. A Drive holds family, software and variant entries,
 * a version number and a growable item array; each CompareItem carries one version string,
 * serialized as an XML attribute.
 */
namespace Core.Utils
{
	using System;
	using System.IO.Compression;
	using System.Xml.Serialization;
	using Core.Lib.BaseClass;
	using Core.Utils.Interfaces;

	public class CompareItem
	{
		[XmlAttribute]
		public string version { get; set; }
	}

	public class Drive
	{
		/// <summary>
		/// Each append allocates an array one longer and copies the existing items into it, so
		/// adding n items copies O(n²) elements in total.
		/// </summary>
		public void AddItem(DriveItem item)
		{
			if (this.items == null)
			{
				this.items = new DriveItem[1];
				this.items[0] = item;
				return;
			}
			int num = this.items.Length + 1;
			DriveItem[] destinationArray = new DriveItem[num];
			this.items.CopyTo(destinationArray, 0);
			destinationArray[num - 1] = item;
			this.items = destinationArray;
		}

		public CompareItem Family;

		public DriveItem[] items;

		public CompareItem Software;

		public CompareItem Variant;

		public uint Version;
	}
}
