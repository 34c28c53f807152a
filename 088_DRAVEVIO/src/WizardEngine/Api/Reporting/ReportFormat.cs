namespace DRAVEVIO.WizardEngine.Api.Reporting
{
    // is used in XSLT templates, when you add/remove memebers remember to update XSLT files.
    public enum ReportFormat
    {
        /// <summary>
        /// The numeric values are read by XSLT templates, so reordering members changes what the
        /// templates see.
        /// </summary>
        Docx = 0,
        Pdf,
    }
}
