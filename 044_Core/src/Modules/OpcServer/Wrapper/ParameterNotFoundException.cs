/*
 * Signals that no parameter exists at a given address, and puts that address into the exception
 * message.
 */
using System.Runtime.CompilerServices;
using System;

namespace Core.Modules.OpcServer.Wrapper
{
    public class ParameterNotFoundException : ApplicationException
    {
        /// <summary>
        /// NoInlining keeps this constructor as its own stack frame; a null address leaves an empty
        /// gap in the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterNotFoundException(string address) : base($"Parameter with address {address} not found.")
        {
        }
    }
}
