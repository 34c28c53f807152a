using System;
using System.Net;

namespace Core.Modules.OpcServer.Wrapper
{
	/// <summary>
	/// OpcComInterop Proxy Interface.
	/// Wraps all OpcComInteropervices functionality.
	/// This Interface is Implemented in order to be able
	/// to Mock needed OpcComInterop Methods so that the Application
	/// can be tested without connecting Hardware.
	/// </summary>
	public interface IOpcComInteropProxy
	{		
		/// <summary>
		/// Wraps COM interop marshalling so it can be replaced in tests without hardware.
		/// </summary>
		DateTime GetFILETIME( IntPtr pFiletime ); 
		/// <summary>
		/// Like the other pointer readers, deallocate frees the native array after copying, and
		/// pArray is passed by ref for that.
		/// </summary>
		DateTime[] GetFILETIMEs( ref IntPtr pArray, int size, bool deallocate );
		Guid[] GetGUIDs( ref IntPtr pInput, int size, bool deallocate );

        /// <summary>
        /// Allocates native memory and puts an int16 array there. Return value is a pointer to this memory.
        /// The array should be deallocated using System.Runtime.InteropServices.Marshal.FreeCoTaskMem.
        /// If the input is null, the function return 0.
        /// </summary>
        /// <param name="input">The initializer.</param>
        /// <returns>Az int16 pointer.</returns>
		IntPtr GetInt16s( Int16[] input ); 

        /// <summary>
        /// Translates a pointer to an native short array into a managed one. 
        /// If deallocation is desired, this
        /// method can be used to deallocate the memory along with the conversion. In such a case the memory
        /// is allocated using System.Runtime.InteropServices.Marshal.AllocCoTaskMem.
        /// </summary>
        /// <param name="pArray">The pointer.</param>
        /// <param name="size">The number of elements in the array.</param>
        /// <param name="deallocate">Indicates whether to deallocate or not.</param>
        /// <returns>The short array.</returns>
		Int16[] GetInt16s( ref IntPtr pArray, int size, bool deallocate );

        /// <summary>
        /// Translates a pointer to an native int array into a managed one. If deallocation is desired, this
        /// method can be used to deallocate the memory along with the conversion. In such a case the memory
        /// is allocated using System.Runtime.InteropServices.Marshal.AllocCoTaskMem.
        /// </summary>
        /// <param name="pArray">The pointer.</param>
        /// <param name="size">The number of elements in the array.</param>
        /// <param name="deallocate">Indicates whether to deallocate or not.</param>
        /// <returns>The int array.</returns>
		Int32[] GetInt32s( ref IntPtr pArray, int size, bool deallocate );

        /// <summary>
        /// Allocates memory and fills it with an integer value.
        /// </summary>
        /// <param name="input">The int.</param>
        /// <returns>The pointer to int.</returns>
		IntPtr GetInt32s( Int32[] input );

        /// <summary>
        /// Returns a human readable string for the specified error number.
        /// </summary>
        /// <param name="error">The error code.</param>
        /// <returns>The error message.</returns>
		string GetSystemMessage( int error );

        /// <summary>
        /// Copies an string array into unmanaged structure.If Copying wide strings is needed, one can specify
        /// which version of Copy to use wiht the unicode flag. If the unicode-style Copy is needed
        /// and there is no unicode facility installed for the user, the regular copy is used.
        /// </summary>
        /// <param name="values">The array containing the strings to copy.</param> A string array to be copied over the unmanaged memory.
        /// <returns>The C-style array.</returns>
		IntPtr GetUnicodeStrings( string[] values ); 

        /// <summary>
        /// Copies a C-style string array into an string array. When deallocation is required, this method
        /// can be used to deallocate this memory.If Copying a wide (unicode) string block shall be converted,
        /// one can specify to convert using the Unicode-flag. If there is no unicode support installed,
        /// the regular copy mechanism is used.
        /// </summary>
        /// <param name="pArray">The C-style string array.</param>
        /// <param name="size">The number of elements in the array.</param>
        /// <param name="deallocate">Whether to deallocate or not.</param>
        /// <returns>The string array.</returns>
		string[] GetUnicodeStrings( ref IntPtr pArray, int size, bool deallocate );

        /// <summary>
        /// Gets the VARIANT.
        /// </summary>
        /// <param name="source">The data source.</param>
        /// <returns>The VARIANT</returns>
		object GetVARIANT( object source ); 

        /// <summary>
        /// Gets pointers to VARIANTs
        /// </summary>
        /// <param name="values">Values to write.</param>
        /// <param name="preprocess">The boolean flag.</param>
        /// <returns>The pointer to VARIANTs</returns>
		IntPtr GetVARIANTs( object[] values, bool preprocess );

        /// <summary>
        /// Converts a prt to variant to an object array.
        /// </summary>
        /// <param name="pArray">The C-style VARIANT array.</param>
        /// <param name="size">The number of elements.</param>
        /// <param name="deallocate">Whether to deallocate or not.</param>
        /// <returns>The object array.</returns>
		object[] GetVARIANTs( ref IntPtr pArray, int size, bool deallocate );
		/// <summary>
		/// Clears a native VARIANT so resources it owns are released before its memory is freed.
		/// </summary>
		void VariantClear( IntPtr pVariant );

        /// <summary>
        /// Initializes the security.
        /// </summary>
		void InitializeSecurity();

        /// <summary>
        /// Creates OpcServer instance at host.
        /// </summary>
        /// <param name="clsid">The Guid identifying Opc Server.</param>
        /// <param name="hostName">The host where to create instance.</param>
        /// <param name="credential">The NetworkCredential instance representing network credentials: defines
        /// credentiasl for the cluster. This instance can be <b>null</b>.</param>
        /// <returns>The actual Opc Server object.</returns>
		object CreateInstance( Guid clsid, string hostName, NetworkCredential credential );

        /// <summary>
        /// Creates OpcServer instance at host with given license key.
        /// </summary>
        /// <param name="clsid">The Guid identifying Opc Server.</param>
        /// <param name="hostName">The host where to create instance.</param>
        /// <param name="credential">The NetworkCredential instance representing network credentials: defines
        /// credentiasl for the cluster. This instance can be <b>null</b>.</param>
        /// <param name="licenseKey">The license key to use.</param>
        /// <returns>The actual Opc Server object.</returns>
		object CreateInstanceWithLicenseKey( Guid clsid, string hostName, NetworkCredential credential, string licenseKey );

        /// <summary>
        /// Releases Opc Server.
        /// </summary>
        /// <param name="server">The OPC Server object.</param>
		void ReleaseServer( object server ); 

        /// <summary>
        /// Gets the host machine name.
        /// </summary>
        /// <returns>The name of the machine.</returns>
		string GetComputerName( ); 

        /// <summary>
        /// Creates a new System.Exception object containing the specified message and error code.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="code">The code of the exception.</param>
        /// <returns>The new Opc-aware instance.</returns>
        Exception CreateException(string message, int code);

        /// <summary>
        /// Creates a new System.Exception object containing the specified message and its InnerException property set to the given one.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="e">The exception to be set as Inner.</param>
        /// <returns>The new Opc-aware instance.</returns>
        Exception CreateException(string message, System.Exception e);

        /// <summary>
        /// Enumerate computers that the current user may be able to connect to using opcenum.exe.
        /// </summary>
        /// <returns>The list of computer names.</returns>
		string[] EnumComputers();

        /// <summary>
        /// Copies an array of DateTime into unmanaged memory.
        /// </summary>
        /// <param name="datetimes">The array containing the data.</param>
        /// <returns>The pointer to unmanaged memory.</returns>
        IntPtr GetFILETIMEs(DateTime[] datetimes);

        /// <summary>
        /// Determines whether the OpcComInteropProxy will use non-utc for fileTimes
        /// </summary>
        bool PreserveUTC
        { 
            // PreserveUTC decides whether FILETIME conversion keeps UTC or uses local time.
            get;
            set;
        }
	}
}
