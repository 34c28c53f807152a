namespace UffTool.UffSections
{
    /// <summary>
    /// Adds nothing to UffParameterStoreSection; only the type tells this section kind apart.
    /// </summary>
    public class UffParameterRemoveSel : UffParameterStoreSection
    {
    }
}
