namespace DRAVEVIO.WizardEngine.CommonBoardStructure
{
    using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
    using DRAVEVIO.WizardEngine.Api.SelectionLists;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds the cabinet, board configuration, version and board setting data of one package. Every
    /// member starts non-null, so reads are safe before any Set call has run.
    /// </summary>
    public class CommonBoardStructureContainer : Api.CommonBoardStructure.ICommonBoardStructureContainer
    {
        private readonly ICommonBoardStructureProcessor processor;
        private readonly Dictionary<string, SelectionList> selectionListDictionary;

        public CommonBoardStructureContainer(ICommonBoardStructureProcessor processor)
        {
            this.processor = processor;
            this.Identyfier = string.Empty;
            this.selectionListDictionary = new Dictionary<string, SelectionList>();
            this.ProductCabinetList = new SelectionList();
            this.BoardCabinetConfigList = new SelectionList();
            this.VersionLists = new List<CbsVersionList>();
            this.BoardSettings = new CbsBoardSettings();
        }

        public string Identyfier { get; set; }

        /// <summary>
        /// Gets or sets the currently selected product cabinet for the corresponding drive type selection list 
        /// </summary>
        public SelectionList ProductCabinetList { get; set; }

        /// <summary>
        /// Gets or sets the currently selected board cabinet configuration for the corresponding drive type selection list and the selected product cabinet config
        /// </summary>
        public SelectionList BoardCabinetConfigList { get; set; }

        /// <summary>
        /// Gets or sets the version lists of the embedded drive type combinations in the common board stucture file for the corresponding drive type
        /// </summary>
        public IList<CbsVersionList> VersionLists { get; set; }

        /// <summary>
        /// Gets or sets the DTO with selectable common rating supports for the embedded common board structure ID
        /// </summary>
        public CbsBoardSettings BoardSettings { get; set; }

        /// <summary>
        /// Processes the current product cabinet list of available selectable drive types with optional product cabinets or board configurations
        /// </summary>
        /// <param name="xmlValue">the XML string with the common board structure cabinet list section</param>
        /// <returns>
        /// A 'SelectionList' container with selectable product cabinets for user decion input
        /// In case the option is not available, it returns an empty SelectionList.
        /// </returns>
        public SelectionList SetProductCabinetList(string xmlValue)
        {
            var cabinetModelList = processor.ProcessSelectionList(xmlValue);
            // Compares against the shared SelectionList.Empty instance. An empty result leaves the
            // stored list as it is, so a later section without this option does not wipe an
            // earlier selection.
            if (cabinetModelList != SelectionList.Empty)
            {
                this.ProductCabinetList = cabinetModelList;
                return cabinetModelList;
            }
            else
            {
                return cabinetModelList;
            }
        }

        /// <summary>
        /// Processes the current board cabinet configs list of available selectable drive types with optional product cabinets or board configurations
        /// </summary>
        /// <param name="xmlValue">the XML string with the common board structure board cabinet config list section</param>
        /// <returns>
        /// A 'SelectionList' container with selectable board cabinet configuration for user decion input
        /// In case the option is not available, it returns an empty SelectionList.
        /// </returns>
        public SelectionList SetBoardCabinetConfigList(string xmlValue)
        {
            var cabinetConfigList = processor.ProcessSelectionList(xmlValue);
            // Same rule as for the product cabinets: only a result other than SelectionList.Empty
            // replaces the stored configuration list, but the caller always gets the processed
            // result.
            if (cabinetConfigList != SelectionList.Empty)
            {
                this.BoardCabinetConfigList = cabinetConfigList;
                return cabinetConfigList;
            }
            else
            {
                return cabinetConfigList;
            }
        }

        /// <summary>
        /// Processes the current board setting item list of embedded board setting items with rating supports information
        /// </summary>
        /// <param name="xmlValue">the XML string with the common board structure board setting item list section</param>
        /// <returns>
        /// A 'CbsBoardSettings' container with selectable rating supports based on current selected drive type information for user decion input
        /// In case the option is not available, it returns an empty CbsBoardSettings.
        /// </returns>
        public CbsBoardSettings SetBoardSettings(string xmlValue)
        {
            var boardConfigList = processor.ProcessBoardSettings(xmlValue);
            
            // Only a result other than CbsBoardSettings.Empty replaces the stored settings. The
            // empty instance is still returned so the caller can tell that no settings were found.
            if (boardConfigList != CbsBoardSettings.Empty)
            {
                this.BoardSettings = boardConfigList;
                return boardConfigList;
            }
            else
            {
                return boardConfigList;
            }
        }

        /// <summary>
        /// Processes the list of drive type versions
        /// </summary>
        /// <param name="xmlValue">the XML string with the common board structure valid drive type list section</param>
        /// <returns>
        /// A list of CbsVersionList containing information of all drive type version lists.
        /// In case none are available it returns an empty list.
        /// </returns>
        public IList<CbsVersionList> SetVersionLists(string xmlValue)
        {
            var versionLists = this.processor.ProcessVersionLists(xmlValue);
            // Here emptiness is judged by count, not by a shared empty instance. Zero versions
            // keep the previous lists, for example an earlier 3 stay when a later section yields
            // 0.
            if(versionLists.Count > 0)
            {
                this.VersionLists = versionLists;
                return versionLists;
            }
            return versionLists;
        }

        public CommonBoardStructureDTO ToCommonBoardStructureDTO()
        {
            // Returns null only when all four parts are null or empty. If any one part has data, a
            // DTO is built, even when the rest are empty.
            if ((this.ProductCabinetList == null || this.ProductCabinetList.Items == null || this.ProductCabinetList.Items.Count <= 0)
                && (this.BoardCabinetConfigList == null || this.BoardCabinetConfigList.Items == null || this.BoardCabinetConfigList.Items.Count <= 0)
                && (this.VersionLists == null || this.VersionLists.Count <= 0)
                && (this.BoardSettings == null || this.BoardSettings.Items == null || this.BoardSettings.Items.Count <= 0))
                return null;

            var commonBoardStructureDto = new CommonBoardStructureDTO();
            commonBoardStructureDto.Identyfier = this.Identyfier;
            // The lists are cloned so that later Set calls on this container do not change an
            // exported DTO. This line assumes each property is non-null when at least one part has
            // data.
            commonBoardStructureDto.ProductCabinetList = ProductCabinetList.Clone() as SelectionList;
            commonBoardStructureDto.BoardCabinetConfigList = this.BoardCabinetConfigList.Clone() as SelectionList;
            // Each version list is cloned one by one and appended to the DTO's own list.
            commonBoardStructureDto.VersionLists.AddRange(this.VersionLists.Select(x => x.Clone() as CbsVersionList));
            commonBoardStructureDto.BoardSettings = this.BoardSettings.Clone() as CbsBoardSettings;
            return commonBoardStructureDto;
        }
    }
}
