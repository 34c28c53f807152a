/*
 * Declares a printable safety report source that attaches to a drive by channel and node, turns
 * device info codes into text, and prints directly, offline, or online for a given FSO type and
 * version.
 */
using Core.Lib.Interface;
using SafetySetting2.Managers;
using System.Threading.Tasks;
using System.Windows;

namespace SafetySetting2.ViewModel.Printing;

public interface ISafetyPrinter : IPrintable
{
	IParameterPropertiesReader ParameterPropertiesReader { get; set; }

	void AttachToDrive(int channel, int drivenode);

	string GetDeviceInfoAsString(int code);

	void Print();

	Task PrintReportOfflineAsync(Window owner);

	Task PrintReportOnlineAsync(Window owner, int channel, int node, string fsoType, string fsoVersion);
}
