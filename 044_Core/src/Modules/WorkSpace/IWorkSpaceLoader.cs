/*
 * Declares restoring a workspace either from a given file path or from defaults.
 */
namespace Core.Modules.WorkSpace
{
    public interface IWorkSpaceLoader
    {
        void RestoreDefault();
        void Restore(string path);
    }
}
