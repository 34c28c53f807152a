using System.Linq;

namespace Core.Utils
{
	/// <summary>
	/// Opens PDF manuals by drive and language, by user manual file, or by file name in the
	/// application directory.
	/// </summary>
	public interface IPdfManual
	{
        /// <summary>
        /// Opens manual pdf file 
        /// </summary>
        /// <param name="driveNameAndVersion">For example ACS880APFIOXAC_USenglish</param>
        /// <param name="language">For example USenglish</param>
        /// <param name="nameDestination">Pdf file page to be opened for example RefMan, RefMan.FirmwareLittleBearSQ010401C4302</param>
        void Open(string driveNameAndVersion, string language, string nameDestination);
		/// <summary>
		/// Opens attribution or quick start guide file
		/// </summary>
		/// <param name="pdfManualFile">Select what type is opened: attribution or quick start guide, and what language version is opened</param>
		void OpenUserManual(string pdfManualFile);
		/// <summary>
		/// Opens pdf file from application directory
		/// </summary>
		/// <param name="pdfFileName"></param>
		void OpenAppDirPdfFile(string pdfFileName);
	}
}
