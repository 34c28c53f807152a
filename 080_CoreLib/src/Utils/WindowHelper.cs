/*
 * Maps identifier strings, built from module, drive and window details, to window GUIDs, keeping a
 * per-instance in-memory list of WindowMetadata. The CreateOrGet methods build an identifier, then
 * GetWindowId returns the stored GUID or registers a new entry, so equal inputs always yield the
 * same GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
	public class WindowHelper : IWindowMetadataCollector
	{
		private List<WindowMetadata> windows;

		public WindowHelper()
		{
			this.windows = new List<WindowMetadata>();
		}

		public Guid CreateOrGetDriveWindowGuid(string moduleName, string drive, int channel, int driveNode, string type)
		{
			return GetWindowId(GenerateDriveWindowId(moduleName, drive, channel, driveNode, type));
		}

		public Guid CreateOrGetGenericWindowGuid(string moduleName, string identifier, string type)
		{
			return GetWindowId(GenerateGenericWindowId(moduleName, identifier, type));
		}

		public bool Exists(string identifier)
		{
			return windows.FirstOrDefault(x => x.Identifier == identifier) != null;
		}

		public string GenerateDriveWindowId(string moduleName, string drive, int channel, int driveNode, string type)
		{
			// For example ("M","C",1,2,"T") gives "M_C_1_2_T".
			return $"{moduleName}_{drive}_{channel}_{driveNode}_{type}";
		}

		public string GenerateGenericWindowId(string moduleName, string identifier, string type)
		{
			// Parts are joined without separators, with the literal "generic" inserted, so
			// ("M","W","T") gives "MWgenericT".
			return $"{moduleName}{identifier}{"generic"}{type}";
		}

		public WindowMetadata GetWindow(string identifier)
		{
			return windows.FirstOrDefault(x => x.Identifier == identifier);
		}

		public Guid GetWindowId(string identifier)
		{
			Guid guid;
			// Linear scan using ordinal, case-sensitive string equality.
			var window = windows.FirstOrDefault(x => x.Identifier == identifier);
			if (window != null)
			{
				return window.WindowId;
			}

			// The first lookup of an unknown identifier registers it with a fresh GUID and empty
			// or null metadata, so later lookups return that GUID.
			this.windows.Add(new WindowMetadata(guid = Guid.NewGuid(), identifier, "", "", null, null, null));
			return guid;
		}
	}
}
