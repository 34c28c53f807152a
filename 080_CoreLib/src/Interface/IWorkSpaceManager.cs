/*
 * Registers a serializer per module and launches modules from serialized state, either silently or
 * as a view with a window title.
 */
using System;
using System.Windows;

namespace Core.Lib.Interface
{
    public interface IWorkSpaceManager
    {
        void LaunchModuleSilently(string modulename, string serializedstate);
        void LaunchModuleView(string modulename, string serializedstate, string windowTitle);
        void Register(string modulename, Func<string> serializefunction);
    }
}
