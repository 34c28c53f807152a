/*
 * Builds a ControlInfo structure from a window handle, or finds the first window matching an
 * accessibility property name.
 */
using System;

namespace DRAVEVIO.DriveStartup.Utils.Automation;

public interface IControlsInfoStructureBuilder
{
	ControlInfo GetStructure(IntPtr handle);

	ControlInfo FindFirstMatchingWindow(IntPtr hwnd, string accessibilityPropertyName);
}
