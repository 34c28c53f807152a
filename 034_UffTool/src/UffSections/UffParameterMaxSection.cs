namespace UffTool.UffSections
{
    /// <summary>
    /// Adds nothing to UffParameterStoreSection; only the type tells maximum limits apart.
    /// </summary>
    public class UffParameterMaxSection : UffParameterStoreSection
    {
    }
}
