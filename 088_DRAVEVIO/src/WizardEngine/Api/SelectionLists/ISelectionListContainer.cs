/*
 * Collection of selection lists under an identifier, with lookup and existence check by list id,
 * and Set, which takes an XML string and returns a SelectionList.
 */
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api.SelectionLists
{
    public interface ISelectionListContainer : ICollection<SelectionList>
    {
        string Identyfier { get; set; }
        SelectionList this[string id] { get; }

        bool Contains(string id);
        SelectionList Set(string xmlValue);
    }
}
