namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// The translations of a drive's texts that a diagram's test context carries beside its
    /// parameter source.
    /// </summary>
    public interface IDriveTranslationRepository
    {
    }
}
