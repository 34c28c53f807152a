using System.Collections.Generic;

using DRAVEVIO.WizardEngine.Api.SelectionLists;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    /// <summary>
    /// Holds the common board structure data for one identifier; every list has a setter and a Set
    /// method that takes XML.
    /// </summary>
    public interface ICommonBoardStructureContainer
    {
        string Identyfier { get; set; }

        /// <summary>
        /// contain list with allowed combinations between Bis product and cabinet type as well as Supply and External unit
        /// </summary>
        SelectionList ProductCabinetList { get; set; }
        /// <summary>
        /// contain correlation beetven cabinetunit and filter
        /// </summary>
        SelectionList BoardCabinetConfigList { get; set; }
        /// <summary>
        /// contain list of handled BIS board
        /// </summary>
        IList<CbsVersionList> VersionLists { get; set; }

        CbsBoardSettings BoardSettings { get; set; }

        /// <summary>
        /// Each Set method builds its value from an XML string and returns what it built.
        /// </summary>
        SelectionList SetProductCabinetList(string xmlValue);

        SelectionList SetBoardCabinetConfigList(string xmlValue);

        IList<CbsVersionList> SetVersionLists(string xmlValue);

        CbsBoardSettings SetBoardSettings(string xmlValue);

        /// <summary>
        /// Converts the container into a DTO.
        /// </summary>
        CommonBoardStructureDTO ToCommonBoardStructureDTO();
    }
}
