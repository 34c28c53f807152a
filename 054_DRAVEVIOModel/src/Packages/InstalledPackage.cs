/*
 * Records one installed package as a startup mode and a path. XmlSerializer writes both as XML
 * attributes named mode and path, and ApplicationSettings keeps a list of these.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.Model.Packages
{
	[Serializable]
	public class InstalledPackage
	{
		private DriveStartupMode mode;

		private string path;

		[XmlAttribute("mode")]
		public DriveStartupMode Mode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mode = value;
			}
		}

		[XmlAttribute("path")]
		public string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return path;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				path = value;
			}
		}
	}
}
