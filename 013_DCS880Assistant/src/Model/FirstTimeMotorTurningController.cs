/*
 * Groups the first-turn general parameters with the EMF speed feedback and actual-value parameter
 * lists.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct FirstTimeMotorTurningController
	{
		public FirstTimeMotorTurningControllerGeneralParameters GeneralParameters;

		public List<DCS880Parameter> EmfSpeedFeedbackParameters;

		public List<DCS880Parameter> ActualValuesParameters;
	}
}
