/*
 * Holds four single field current parameters: nominal current, two exciter type entries and the
 * control mode.
 */
namespace DCS880_Assistant.Model
{
	public struct FieldCurrentControllerGeneralParameters
	{
		public DCS880Parameter NominalFieldCurrent;

		public DCS880Parameter FieldExciterType;

		public DCS880Parameter UsedFieldExciterType;

		public DCS880Parameter ControlMode;
	}
}
