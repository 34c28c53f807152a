/*
 * Answers whether an OPC item may be read or written, given either a full OPC address or a drive
 * channel, node and item name.
 */
namespace Core.Modules.OpcServer.Wrapper {
	/// <summary>
	/// The resolver interface.
	/// </summary>
	public interface IOpcItemReadWritePrivilegeResolver {
		bool IsAllowedToWrite( string opcAddress );
		bool IsAllowedToWrite( int driveChannel, int driveNode, string opcItemName );
		bool IsAllowedToRead( string opcAddress );
		bool IsAllowedToRead( int driveChannel, int driveNode, string opcItemName );		
	}
}
