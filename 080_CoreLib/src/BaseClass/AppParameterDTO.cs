namespace Core.Lib.BaseClass
{
	using System;
	using System.Globalization;

	/// <summary>
	/// A generic Parameter Container Class to hold different types of parameters used in the PIC plant
	/// </summary>
	[System.Serializable]
	public class AppParameterDTO : ParameterBaseDTO
	{
		/// <summary>
		/// Property to hold the Access for the Parameter
		/// </summary>
		public string Access { get; set; }
		/// <summary>
		/// Property to hold the Area for the Parameter
		/// </summary>
		public uint Area { get; set; }
		/// <summary>
		/// Property to hold the formatted Name for the Parameter
		/// </summary>
		public string FaceName { get { return "Ch" + this.Channel.ToString(CultureInfo.InvariantCulture) + "." + "Nd" + this.Node.ToString(CultureInfo.InvariantCulture) + "." + POU + "." + this.Name; } }
		/// <summary>
		/// Property to hold the Type for the Parameter
		/// </summary>
		public string IECType { get; set; }
		/// <summary>
		/// Property to hold the Name for the Parameter
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Property to hold the Offset for the Parameter
		/// </summary>
		public uint Offset { get; set; }
		/// <summary>
		/// Property to hold the OPC address for the Parameter
		/// </summary>
		public string OpcAddress { get { return "Ch" + this.Channel.ToString(CultureInfo.InvariantCulture) + "." + "Nd" + this.Node.ToString(CultureInfo.InvariantCulture) + "." + this.POU + "." + this.Name; } }
		/// <summary>
		/// Property to hold the POU for the Parameter
		/// </summary>
		public string POU { get; set; }
		/// <summary>
		/// Property to hold the Type for the Parameter
		/// </summary>
		public System.Type Type { get; set; }
		/// <summary>
		/// Property to hold the Value for the Parameter
		/// </summary>
		public object Value { get; set; }

	}
}
