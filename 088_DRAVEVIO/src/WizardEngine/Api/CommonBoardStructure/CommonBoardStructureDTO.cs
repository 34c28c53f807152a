using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.WizardEngine.Api.SelectionLists;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
	public class CommonBoardStructureDTO
    {
        private string m_identyfier;
		private SelectionList m_productCabinetList;
		private SelectionList m_boardCabinetConfigList;
		private List<CbsVersionList> m_versionLists;
		private CbsBoardSettings m_boardSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonBoardStructureDTO"/> class.
		/// </summary>
		public CommonBoardStructureDTO()
		{
			// The constructor fills every member with a non-null instance. Clone relies on this
			// when it calls AddRange on result.VersionLists.
			Identyfier = string.Empty;
			ProductCabinetList = new SelectionList();
			BoardCabinetConfigList = new SelectionList();
			VersionLists = new List<CbsVersionList>();
			BoardSettings = new CbsBoardSettings();
		}

        /// <summary>
        /// This class does not declare ICloneable, so this Clone is only reachable through the
        /// concrete type. It produces a deep copy: both selection lists, every version list and the
        /// board settings are cloned rather than shared.
        /// </summary>
        public virtual object Clone()
        {
            CommonBoardStructureDTO result = new CommonBoardStructureDTO();
            result.Identyfier = Identyfier;
            result.ProductCabinetList = (SelectionList)ProductCabinetList.Clone();
            result.BoardCabinetConfigList = (SelectionList)BoardCabinetConfigList.Clone();

            // Throws if VersionLists was set to null or holds a null entry. The same applies to
            // the other cloned members on nearby lines if they were set to null.
            result.VersionLists.AddRange(VersionLists.Select(x => (CbsVersionList)x.Clone()));

            result.BoardSettings = (CbsBoardSettings)BoardSettings.Clone();

            return result;
        }

        /// <summary>
		/// Gets the identyfier.
		/// </summary>
		public virtual string Identyfier
		{
			get { return m_identyfier; }
			set { m_identyfier = value; }
		}

        /// <summary>
		/// Gets the product cabinet list.
		/// </summary>
		public virtual SelectionList ProductCabinetList
		{
			get { return m_productCabinetList; }
			set { m_productCabinetList = value; }
		}

		/// <summary>
		/// Gets the board cabinet config list.
		/// </summary>
		public virtual SelectionList BoardCabinetConfigList
		{
			get { return m_boardCabinetConfigList; }
			set { m_boardCabinetConfigList = value; }
		}

		/// <summary>
		/// Gets the version lists.
		/// </summary>
		[XmlArray("VersionLists")]
		[XmlArrayItem("VersionList")]
		public virtual List<CbsVersionList> VersionLists
		{
			get { return m_versionLists; }
			set { m_versionLists = value; }
		}

		/// <summary>
		/// Gets or sets the board settings.
		/// </summary>
		public virtual CbsBoardSettings BoardSettings
		{
			get { return m_boardSettings; }
			set { m_boardSettings = value; }
		}

    }
}
