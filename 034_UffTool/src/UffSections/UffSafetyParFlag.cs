namespace UffTool.UffSections
{
    /// <summary>
    /// Adds nothing to UffParFlag. It exists only as a distinct type for safety parameter flags.
    /// </summary>
    public class UffSafetyParFlag : UffParFlag
    {
    }
}
