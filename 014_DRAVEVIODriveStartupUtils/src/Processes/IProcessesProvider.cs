/*
 * Returns the current process, or all processes with a given name, as IProcessInfo.
 */
namespace DRAVEVIO.DriveStartup.Utils.Processes;

public interface IProcessesProvider
{
	IProcessInfo GetCurrentProcess();

	IProcessInfo[] GetProcessesByName(string name);
}
