/*
 * Collects every settings group of the configuration, one field per group, and XmlSerializer names
 * it Parameters. Each field is a struct, so a default instance holds default groups whose list and
 * reference fields are null until they are assigned.
 */
using System.Xml.Serialization;

namespace DCS880_Assistant.Model
{
	[XmlType(TypeName = "Parameters")]
	public struct DCS880Parameters
	{
        public NamePlateData NamePlateData;

		public StandardIO StandardIO;

		public FieldCurrentController FieldCurrentController;

		public ArmatureCurrentController ArmatureCurrentController;

		public FirstTimeMotorTurningController FirstTimeMotorTurningController;

		public SpeedFeedback SpeedFeedback;

		public SpeedController SpeedController;

		public FieldWeakeningController FieldWeakeningController;

		public DCS880Dialogs Dialogs;

		public GeneralPurposeParameters GeneralPurposeParameters;
	}
}
