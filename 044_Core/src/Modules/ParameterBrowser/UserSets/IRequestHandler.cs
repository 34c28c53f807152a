using System;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Interface for handling a user set request.
    /// </summary>
    public interface IRequestHandler : IDisposable
    {
        /// <summary>
        /// Drive instance identifier.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Register a virtual drive handler.
        /// </summary>
        void Register(IVirtualDriveInstance instance);

        /// <summary>
        /// Change handler expected request count.
        /// </summary>
        /// <param name="count">Expected count.</param>
        void ChangeExpectedHandledRequestCount(int count);

        /// <summary>
        /// Wait on all virtual drives to finish handling the request.
        /// </summary>
        /// <param name="timeout">Timeout in ms.</param>
        bool WaitOnRequestFinished(int timeout);
    }
}
