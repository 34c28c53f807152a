/*
 * Contract keeping one selection list container per package identifier, with create, get, contains
 * and clear, plus fetching the selection lists for a given configuration.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.WizardEngine.Api.SelectionLists
{
    public interface ISelectionListContainersManager
    {
        void Clear();
        bool Contains(string packageIdentifier);
        ISelectionListContainer Create(string packageIdentifier);
        ISelectionListContainer Get(string packageIdentifier);
        SelectionList[] GetSelectionLists(IConfiguration configuration);
    }
}
