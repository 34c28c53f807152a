/*
 * Declares a FileUrlSelector subtype that adds no members.
 */
namespace DRAVEVIO.DriveStartup.Parameters
{
    #region using directives

    #endregion

    public class DriveWindowFileUrlSelector : FileUrlSelector
    {
    }
}
