/*
 * Declares a lookup of a DesignSurface per wizard step, a settable active surface, and a call that
 * releases all surfaces.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.ComponentModel.Design;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface ICacheingDesignSurfaceManager
    {
        DesignSurface ActiveDesignSurface { get; set; }
        DesignSurface GetDesignSurface(IWizardStep step);
        void ReleaseAllSurfaces();
    }
}
