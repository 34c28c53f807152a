namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    /// <summary>
    /// When dongle ids are copied: for a new project, for a project loaded while drives are
    /// connected, or for one loaded offline.
    /// </summary>
    public enum CopyDongleIdState
    {
        NewProject,
        Online,
        Offline
    }

    /// <summary>
    /// Gives the dongle id copy state for a project situation.
    /// </summary>
    public interface ICopyDongleIdsStateFactory
    {
        CopyDongleIdStateBase GetState(CopyDongleIdState state);
    }
}
