/*
 * Creates IProcessStarter instances, with or without ProcessStartArguments.
 */
namespace DRAVEVIO.DriveStartup.Utils.Processes;

public interface IProcessStarterFactory
{
	IProcessStarter CreateProcessStarter(ProcessStartArguments startArguments);

	IProcessStarter CreateProcessStarter();
}
