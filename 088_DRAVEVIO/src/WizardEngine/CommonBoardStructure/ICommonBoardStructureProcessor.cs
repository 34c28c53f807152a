/*
 * Contract for parsing XML strings into common board structure parts: converter board settings,
 * board settings, a selection list and a list of version lists, one method per part.
 */
namespace DRAVEVIO.WizardEngine.CommonBoardStructure
{
    using System.Collections.Generic;

    using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
    using DRAVEVIO.WizardEngine.Api.SelectionLists;

    public interface ICommonBoardStructureProcessor
    {
        CbsConverterBoardSettings ProcessConverterBoardSettings(string xmlValue);
        SelectionList ProcessSelectionList(string xmlValue);
        CbsBoardSettings ProcessBoardSettings(string xmlValue);
        IList<CbsVersionList> ProcessVersionLists(string xmlValue);
    }
}
