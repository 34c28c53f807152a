using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper {
	/// <summary>
	/// Interface for root group.
	/// </summary>
	public interface IOpcGroupRoot : IOpcGroup {
		/// <summary>
		/// Sets Opc server instance.
		/// </summary>
		/// <param name="opcServer">Opc server instance.</param>
		void SetServer( IOpcServer opcServer );
		/// <summary>
		/// Clears all children groups.
		/// </summary>
		void ClearChildren();
	}
}
