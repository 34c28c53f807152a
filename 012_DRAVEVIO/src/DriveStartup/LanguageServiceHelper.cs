namespace DRAVEVIO.DriveStartup
{
    /// <summary>
    /// The language services' helper that the wizard's container hands out (as itself and as
    /// <see cref="ILanguageServiceHelper"/>); no caller in the tree asks it for anything.
    /// </summary>
    public interface ILanguageServiceHelper
    {
    }

    public class LanguageServiceHelper : ILanguageServiceHelper
    {
    }
}
