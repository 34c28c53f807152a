/*
 * Resolves the workspace view model from the Unity container and gives it a
 * WorkspaceFileReaderWriter before initializing it. It then registers that same instance as both
 * IWorkSpaceManager and IWorkSpaceLoader. Last, it restores a layout from each command-line file
 * marked as a workspace file.
 */
using Core.Lib.Interface;
using Core.Services;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using System.Runtime.CompilerServices;

namespace Core.Modules.WorkSpace
{
    [Module(ModuleName = "WorkSpaceModule")]
    public class WorkSpaceModule : IModule
    {
        IUnityContainer unitycontainer;
        WorkSpaceViewModel workSpace;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitycontainer"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkSpaceModule(IUnityContainer unitycontainer)
        {
            this.unitycontainer = unitycontainer;
        }

        /// <summary>
        /// Initializes the workspace module
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            Logger.Instance.Debug("#WS Resolving workspace view model");

            workSpace = unitycontainer.Resolve<WorkSpaceViewModel>();

            Logger.Instance.Debug("#WS Worspace module initialization");

            // Set/patch the work file reader/writer
            workSpace.FileReaderWriter = new WorkspaceFileReaderWriter();
            // FileReaderWriter is assigned before this call, so initialization already runs with
            // the new reader/writer.
            workSpace.Initialize();

            Logger.Instance.Debug("#WS Workspace initialized");

            // One instance serves both interfaces, so any later resolve of either one returns this
            // view model. WorkSpaceLoaderModule's constructor takes both.
            unitycontainer.RegisterInstance(typeof(IWorkSpaceManager), workSpace);
            unitycontainer.RegisterInstance(typeof(IWorkSpaceLoader), workSpace);

            var filesToOpen = (GlobalInfo.Args).FilesToOpen;
            // With no files on the command line, no layout is restored here.
            if (filesToOpen == null) return;

            // Load workspace file(s)
            foreach (var fileToOpen in filesToOpen)
            {
                // Load the workspace
                if (fileToOpen.AssociatedFile == AssociatedFiles.WorkspaceFile)
                {
                    // Files of other associated types are skipped. Several workspace files are
                    // restored one after another, in list order.
                    workSpace.RestoreLayout(fileToOpen.FilePath);
                }
            }
        }
    }
}
