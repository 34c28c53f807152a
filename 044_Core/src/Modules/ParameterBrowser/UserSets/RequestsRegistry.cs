/*
 * Routes virtual-drive change notifications to request handlers. RegisterRequest maps a request id
 * to a handler's Identifier, and RegisterHandler adds the handler object to a separate list.
 * HandleRequestChange consumes the mapping for that request and calls Register on the first listed
 * handler whose Identifier matches. Both registrations must happen for a change to reach a
 * handler. Dispose resets and disposes every listed handler.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Lib.VirtualDrive;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
    class RequestsRegistry : IRequestsRegistry
    {
        /// <summary>
        /// Taken only around writes to the request map; lookups and the handler list are used
        /// without it.
        /// </summary>
        private readonly object _lockObj = new object();
        private bool disposedValue;
        private List<IRequestHandler> _requestHandlers;
        private ICustomLogger _logger;
        /// <summary>
        /// Keyed by request id, valued by a handler Identifier, so each request points at one
        /// handler and registering the same request again overwrites it.
        /// </summary>
        private Dictionary<string, string> _requestsByHandlerIds;
        public RequestsRegistry(ICustomLogger logger)
        {
            _logger = logger;
            _requestHandlers = new List<IRequestHandler>();
            _requestsByHandlerIds = new Dictionary<string, string>();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void HandleRequestChange(string requestId, IVirtualDriveInstance virtualDrive)
        {
            string handlerId;
            IRequestHandler handler;

            if (!_requestsByHandlerIds.ContainsKey(requestId))
            {
                _logger.Debug("Registry has not found any handler with id corresponding to id of request: " + requestId);
                return;
            }
            handlerId = _requestsByHandlerIds[requestId];
            // The entry is removed before the handler lookup, so the request is consumed even when
            // no matching handler is found, and later changes with that id are ignored.
            lock (_lockObj)
            {
                _requestsByHandlerIds.Remove(requestId);
            }
            // When several listed handlers share an Identifier, only the first in registration
            // order receives the drive.
            handler = _requestHandlers.FirstOrDefault(x => x.Identifier == handlerId);
            if (handler == null)
            {
                _logger.Debug("Registry didn't found handler with id: " + handlerId + " for request: " + requestId);
                return;
            }

            handler.Register(virtualDrive);
        }

        public bool IsRequestRegistered(string requestId)
        {
            if (string.IsNullOrEmpty(requestId))
            {
                return false;
            }
            return _requestsByHandlerIds.ContainsKey(requestId);
        }

        public void RegisterHandler(IRequestHandler handler)
        {
            if (handler == null)
            {
                _logger.Debug("Responsible for update request handler wasn't specified");
                return;
            }
            // No duplicate check: a handler added twice stays listed twice, and one
            // UnregisterHandler call removes only the first occurrence.
            _requestHandlers.Add(handler);
        }

        public void RegisterRequest(IRequestHandler handler, string requestId)
        {
            if (handler == null)
            {
                _logger.Debug("Responsible for update request handler wasn't specified");
                return;
            }
            // A request with an empty id, or for a handler with no Identifier, is not stored.
            if (string.IsNullOrEmpty(requestId) || string.IsNullOrEmpty(handler.Identifier))
            {
                _logger.Debug("Registry registered request with id: " + requestId + "and handler: " + handler.Identifier);
                return;
            }
            lock (_lockObj)
            {
                _requestsByHandlerIds[requestId] = handler.Identifier;
            }
        }
        public void UnregisterHandler(IRequestHandler handler)
        {
            if (handler == null)
            {
                _logger.Debug("Responsible for update request handler wasn't specified");
                return;
            }
            _requestHandlers.Remove(handler);
        }

        public void UnregisterRequest(string requestId)
        {
            if (!_requestsByHandlerIds.ContainsKey(requestId))
            {
                _logger.Debug("Registry removed request with id: " + requestId);
                return;
            }

            lock (_lockObj)
            {
                _requestsByHandlerIds.Remove(requestId);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _requestsByHandlerIds.Clear();

                    if (_requestHandlers != null)
                    {
                        _requestHandlers.ForEach(x =>
                        {
                            // Each handler's expected count is set to zero before that handler is
                            // disposed.
                            x.ChangeExpectedHandledRequestCount(0);
                            x.Dispose();
                        });
                        _requestHandlers.Clear();
                    }
                    _logger = null;
                }
                disposedValue = true;
            }
        }
    }
}
