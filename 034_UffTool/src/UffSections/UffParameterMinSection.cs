namespace UffTool.UffSections
{
    /// <summary>
    /// Adds nothing to UffParameterStoreSection; only the type tells minimum limits apart.
    /// </summary>
    public class UffParameterMinSection : UffParameterStoreSection
    {
    }
}
