using System;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Responsible for handling requests and virtual drive handlers.
    /// </summary>
    public interface IRequestsRegistry : IDisposable
    {
        /// <summary>
        /// Registers a request handler.
        /// </summary>
        void RegisterHandler(IRequestHandler handler);

        /// <summary>
        /// Registers a request for virtual drives.
        /// </summary>
        void RegisterRequest(IRequestHandler handler, string requestId);

        /// <summary>
        /// Tells that a virtual drive has finished handling a request.
        /// </summary>
        void HandleRequestChange(string requestId, IVirtualDriveInstance virtualDrive);

        /// <summary>
        /// Unregister the handler.
        /// </summary>
        /// <param name="handler"></param>
        void UnregisterHandler(IRequestHandler handler);

        /// <summary>
        /// Unregister the request.
        /// </summary>
        /// <param name="requestId"></param>
        void UnregisterRequest(string requestId);

        /// <summary>
        /// Is the request registered flag.
        /// </summary>
        bool IsRequestRegistered(string requestId);
    }
}
