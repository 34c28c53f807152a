using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using System;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
	/// <summary>
	/// Variable signal definition represents a signal that written texualy to read specific signal
	/// string format is p.[letter].[number] or p.[letter].[number].[number]
	/// </summary>
	public partial class VariableSignalDefinition : ISignalDefinition, ICloneable
	{
		/// <summary>
		/// The whole input must match, so leading or trailing text fails; with IgnoreCase "P.A.12"
		/// and "p.a.12.3" both match, but "p.ab.1" and "p.a." do not.
		/// </summary>
		private static readonly string VariablePattern = string.Format(@"^(?<{0}>p\.[a-z]\.\d+(?:\.\d+)?)$", SignalIdentificator);

		/// <summary>
		/// Signal indentificator
		/// </summary>
		public virtual string Address { get; private set; }

		/// <summary>
		/// Value is displayble representation of current definition
		/// </summary>
		public virtual string Value => string.Format(ValueFormat, Address);

		/// <summary>
		/// Variables signal definition
		/// </summary>
		/// <param name="address"></param>
		public VariableSignalDefinition(string address)
		{
			// No validation here, so any string, null included, becomes the address; only TryParse
			// enforces the pattern.
			Address = address;
		}

		/// <summary>
		/// This method tries to parse Signal definition from provided string
		/// </summary>
		/// <param name="definition">Signal definition</param>
		/// <param name="result">Parsed definition or null if error occured</param>
		/// <returns>True if buid proccess without erro - Or False</returns>
		public static bool TryParse(string definition, out VariableSignalDefinition result)
		{
			result = null;

			if (string.IsNullOrEmpty(definition))
				return false;

			var matchs = Regex.Match(definition, VariablePattern, RegexOptions.IgnoreCase);

			if (!matchs.Success)
				return false;

			// The group covers the whole match, so the stored address keeps the caller's letter
			// case.
			var address = matchs.Groups[SignalIdentificator].Value;

			// Reached only after a successful match, which cannot yield an empty group; this stays
			// a last guard before construction.
			if (string.IsNullOrWhiteSpace(address))
				return false;

			result = new VariableSignalDefinition(address);

			return true;
		}

		/// <summary>
		/// Clone Signal
		/// </summary>
		/// <returns>An exact clone</returns>
		public virtual object Clone() => new VariableSignalDefinition(Address);

		/// <summary>
		/// Get parameter address from definition
		/// </summary>
		/// <param name="boardIdentifier">optionaly Board identifier (i.e CCU)</param>
		/// <returns>Byta addres from signal id</returns>
		public virtual Parameters.ParameterAddress GetAddress(string boardIdentifier) => new Parameters.ParameterAddress().Supply(c =>
		{
			c.BoardIdentyfier = boardIdentifier;
			// The relative address is the formatted display Value, not the bare Address, so a
			// change to ValueFormat changes the address sent to the drive.
			c.RelativeAddress = Value;
		});
	}
}
