/*
 * Internal contract for a named module: report saved state, agree to close, shut down, and start
 * up from saved state, returning its view.
 */
using System;
using System.Windows;

namespace ExternalApi.Interfaces
{
    internal interface IModulePresentation
    {
        string ModuleName { get; }

        string SerializedState { get; }

        bool CanClose();

        void ShutDown();

        /// <returns>the view of this module</returns>
        IView StartUp(string serializedState, ref Func<string> serialize);
    }
}
