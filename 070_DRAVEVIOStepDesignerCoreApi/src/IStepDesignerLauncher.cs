/*
 * Declares a disposable launcher with an IsDisposed flag, four Launch overloads, each extending
 * the previous argument list (mode, package path, project path, step to open), and Shutdown.
 */
using System;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IStepDesignerLauncher : IDisposable
    {
        bool IsDisposed { get; }

        void Launch();

        void Launch(string mode);
        void Launch(string mode, string packagePath, string projectPath);
        void Launch(string mode, string packagePath, string projectPath, string stepToOpen);

        void Shutdown();
    }
}
