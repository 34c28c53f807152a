/*
 * Holds read-only details for one window: its identifier, module name and title, a callback that
 * produces its serialized state on demand, and a callback that disposes it by identifier.
 */
using System;

namespace Core.Modules.WindowManager
{
    internal class WindowMetadata
    {
        /// <summary>
        /// Only the identifier is required; the strings default to empty and both callbacks to
        /// null.
        /// </summary>
        public WindowMetadata(Guid windowId, string moduleName = "", string title = "", Func<string> serializedState = null, Action<Guid> disposeMethod = null)
        {
            WindowId = windowId;

            Title = title;
            ModuleName = moduleName;
            SerializedState = serializedState;
            DisposeMethod = disposeMethod;
        }

        public Action<Guid> DisposeMethod { get; }
        public string ModuleName { get; }
        public Func<string> SerializedState { get; }
        public string Title { get; }
        public Guid WindowId { get; }
    }
}
