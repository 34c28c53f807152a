using System;
using System.Linq;
using System.Reflection;

namespace DRAVEVIO.DriveStartup.Utils;

/// <summary>
/// Reads the attributes of the assemblies loaded in the application domain, found by their simple name.
/// </summary>
public class AssemblyInfoProvider : IAssemblyInfoProvider
{
	/// <summary>
	/// Null when the assembly does not carry the attribute.
	/// </summary>
	public T GetAssemblyAttribute<T>(Assembly assembly) where T : Attribute
	{
		return assembly.GetCustomAttribute<T>();
	}

	/// <summary>
	/// Null when no assembly of that name is loaded.
	/// </summary>
	public Assembly GetAssemblyByName(string name)
	{
		return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
	}
}
