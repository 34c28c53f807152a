/*
 * Contract that builds an AccessibilityInfo structure from a native window handle.
 */
using System;

namespace DRAVEVIO.DriveStartup.Utils.Automation;

public interface IAccessibilityInfoStructureBuilder
{
	AccessibilityInfo GetStructure(IntPtr hWnd);
}
