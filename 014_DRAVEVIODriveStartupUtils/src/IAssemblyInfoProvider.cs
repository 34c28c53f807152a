/*
 * Contract for reading a typed attribute from an assembly and finding an assembly by name.
 */
using System;
using System.Reflection;

namespace DRAVEVIO.DriveStartup.Utils;

public interface IAssemblyInfoProvider
{
	T GetAssemblyAttribute<T>(Assembly assembly) where T : Attribute;

	Assembly GetAssemblyByName(string name);
}
