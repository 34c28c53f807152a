/*
 * Contract that builds a selection list from an XML string.
 */
namespace DRAVEVIO.WizardEngine.Api.SelectionLists
{
    public interface ISelectionListFactory
    {
        SelectionList Create(string xmlValue);
    }
}
