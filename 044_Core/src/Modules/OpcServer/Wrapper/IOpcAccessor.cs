/*
 * Reads and writes OPC DA item values through the IOPCItemIO passed to Initialize. Overloads can
 * add explicit VARENUM formats, a cache flag, or a separate item-management and sync-IO pair.
 * Helper methods inspect the native error arrays that OPC calls return.
 */
using Core.Lib.Interface;
using OpcRcw.Da;
using System;

namespace Core.Modules.OpcServer.Wrapper {
    /// <summary>
    /// Represents methods for writing data into Opc server.
    /// </summary>
    public interface IOpcAccessor {       
        bool IsInitialized { get; }
        void Initialize( IOPCItemIO itemIO );

        /// <summary>
        /// This overload takes a format and returns bool, while the overloads without a format
        /// return int.
        /// </summary>
        bool WriteValue( string opcAddress, object value, OPC_COM_VARENUM format );
        int WriteValue(string opcAddress, object value);
        int WriteValues(string[] opcAddresses, object[] values);
        object[] ReadValues( string[] opcAddresses, OPC_COM_VARENUM[] requestedFormats, bool useCache );
        object[] ReadValues(string[] opcAddresses, bool useCache);
        object[] ReadValues(string[] opcAddresses);
        object[] ReadValues(IOPCItemMgt itemMgt, IOPCSyncIO syncIO, string[] opcAddresses, bool useCache);
        bool ReadValue(string opcAddress, out object value, OPC_COM_VARENUM format);
        /// <summary>
        /// Returns the full ItemState records, including timestamp and quality, rather than bare
        /// values.
        /// </summary>
        ItemState[] ReadItemStates(string[] opcAddresses, bool useCache);
        ItemState[] ReadItemStates(IOPCItemMgt itemMgt, IOPCSyncIO syncIO, string[] opcAddresses, bool useCache);
        /// <summary>
        /// Both pointer-based error helpers take the pointer by ref, together with the number of
        /// entries to read from it.
        /// </summary>
        bool IsErrorReturned(ref IntPtr ptrToErrors, int count );
        int[] GetErrors( ref IntPtr ptrToErrors, int count );
        /// <summary>
        /// skipUnknownItemErrors decides whether unknown-item errors count when checking for any
        /// error.
        /// </summary>
        bool IsErrorReturned(int[] errors, bool skipUnknownItemErrors);
    }
}
