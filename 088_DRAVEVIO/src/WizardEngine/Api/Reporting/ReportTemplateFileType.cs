namespace DRAVEVIO.WizardEngine.Api.Reporting
{
    // is used in XSLT templates!!!!! XSLT templates are based on parameter ID so remember to in sync with XSLT files if you change names or add/remove something...
    public enum ReportTemplateFileType
    {
        /// <summary>
        /// XSLT templates match on these names and their order, so any rename or reorder must be
        /// made in the XSLT as well.
        /// </summary>
        checkMarkImage = 0,
        logoImage,
        mainFooter,
        numbering,
        defaultFooter,
        configToFo,
        styles,
        titlePageImage,
        documentTemplate,
    }
}
