/*
 * Holds seven single field weakening parameters: M1 nominal voltage and speed, M1 minimum and
 * maximum speed, M1 nominal and low field current, and the field control mode.
 */
namespace DCS880_Assistant.Model
{
	public struct FieldWeakeningControllerGeneralParameters
	{
		public DCS880Parameter M1NominalVoltage;

		public DCS880Parameter M1NominalSpeed;

		public DCS880Parameter M1MinimumSpeed;

		public DCS880Parameter M1MaximumSpeed;

		public DCS880Parameter M1NominalFieldCurrent;

		public DCS880Parameter M1FieldCurrentLowLevel;

		public DCS880Parameter FieldControlMode;
	}
}
