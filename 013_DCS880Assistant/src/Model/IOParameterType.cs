/*
 * Classifies an I/O parameter as digital, analog or relay; Digital is the default value 0.
 */
namespace DCS880_Assistant.Model
{
	public enum IOParameterType
	{
		Digital,
		Analog,
		Relay
	}
}
