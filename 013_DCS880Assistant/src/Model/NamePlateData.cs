/*
 * Holds four parameter lists: general settings, motor nameplate data, protections and supply data.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct NamePlateData
	{
		public List<DCS880Parameter> GeneralParameters,
			MotorNameplateData,
			Protections,
			SupplyData;
	}
}
