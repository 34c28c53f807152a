using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace Core.Utils
{
	/// <summary>
	///     P/Invoke methods of PDFManualCtrl.dll.
	/// </summary>
	public static class PdfManualCtrlNativeMethods
	{

        /// <summary>
        /// Closes the pdf active document
        /// </summary>
        [DllImport("PDFManualCtrl.dll")]
        public static extern void ClosePDF();

        /// <summary>
        /// Opens pdf manual file with specific target
        /// </summary>
        /// <param name="pszFullPathToPdfFile">Full path to pdf manual file</param>
        /// <param name="pszNamedDestination">Target to go to in pdf: reference manual, firmware manual, revision</param>
        [DllImport("PDFManualCtrl.dll")]
        public static extern void GoToNamedDestination(string pszFullPathToPdfFile, string pszNamedDestination);

		/// <summary>
		/// Opens pdf manual file with selected target file name, control type, version and language
		/// </summary>
		/// <param name="pszDriveControlType">Drive control type eg.ACS880AFEC or ACSM196 or ACSM196ECT</param>
		/// <param name="pszDriveVersion">For example SQ010401C4301</param>
		/// <param name="pszLanguage">For example USenglish</param>
		/// <param name="pszNamedDestination">Target to go to in pdf: for example RefMan, RefMan.FirmwareLundSQ010301L0108 or RefMan.FirmwareLittleBearSQ010401C4302.</param>
		/// <returns>True if pdf file exists and the opening succeeded, false otherwise.</returns>
		[DllImport("PDFManualCtrl.dll")]
		public static extern bool GoToNamedDestination2(string pszDriveControlType, string pszDriveVersion, string pszLanguage, string pszNamedDestination);
	}
}
