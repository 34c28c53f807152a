/*
 * Lists the standard digital, relay, analog and safe torque off I/O parameters, with single
 * entries for STO current detection and the main contactor close command.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct StandardIO
	{
		public List<DCS880IOParameter> StandardDigitalInputs,
			StandardDigitalInputsOutputsUsedAsInputs,
			StandardDigitalInputsOutputsUsedAsOutputs,
			SafeTorqueOff;

		public DCS880IOParameter STOCurrentDetection;

		public List<DCS880IOParameter> StandardRelayOutputs;

		public DCS880IOParameter MainContactorCloseCommand;

		public List<DCS880IOParameter> StandardAnalogInputs,
			StandardAnalogOutputs;
	}
}
