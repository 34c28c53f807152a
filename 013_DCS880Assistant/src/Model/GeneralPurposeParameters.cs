/*
 * Holds two standalone parameters, one for autotuning and one for diagnostics.
 */
namespace DCS880_Assistant.Model
{
	public struct GeneralPurposeParameters
	{
		public DCS880Parameter AutotuningParameter;

		public DCS880Parameter DiagnosticsParameter;
	}
}
