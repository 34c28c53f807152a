/*
 * Groups the digital I/O function list with the analog input and output settings; XmlSerializer
 * names it Dialogs.
 */
using System.Xml.Serialization;

namespace DCS880_Assistant.Model
{
	[XmlType(TypeName = "Dialogs")]
	public struct DCS880Dialogs
	{
		public DigitalInputOutput DigitalInputOutput;

		public AnalogInputs AISettings;

		public AnalogOutputs AOSettings;
	}
}
