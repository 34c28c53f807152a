/*
 * Contract for keeping one common board structure container per package identifier, with lookup,
 * create, contains and clear.
 */
namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    public interface ICommonBoardStructureContainersManager
    {
        void Clear();
        bool Contains(string packageIdentifier);
        ICommonBoardStructureContainer Get(string packageIdentifier);
        ICommonBoardStructureContainer Create(string packageIdentifier);
    }
}
