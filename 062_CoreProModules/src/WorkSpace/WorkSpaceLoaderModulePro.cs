using Core.Modules.WorkSpace;
using Microsoft.Practices.Prism.Modularity;

namespace CorePro.Modules.WorkSpace {
  /// <summary>
  /// Prism finds this module by this name, so catalog entries must match it exactly.
  /// </summary>
  [Module(ModuleName = "WorkSpaceLoaderModulePro")]
  public class WorkSpaceLoaderModulePro : IModule {
    #region Private instance fields

    /// <summary>
    /// Unity injects this through the constructor; a null loader fails only at Initialize.
    /// </summary>
    private readonly IWorkSpaceLoader _workSpaceLoader;

    #endregion Private instance fields

    #region Constructors

    // Instantiate the module by supplying a workspace loader
    public WorkSpaceLoaderModulePro(IWorkSpaceLoader workSpaceLoader) {
      _workSpaceLoader = workSpaceLoader;
    }

    #endregion Constructors

    #region Methods

    // Initialize the module by restoring the default workspace
    public void Initialize() {
      // Runs once, when Prism loads the module.
      _workSpaceLoader.RestoreDefault();
    }

    #endregion Methods
  }
}
