/*
 * Declares a contract exposing one read-only Description string.
 */
namespace DRAVEVIO.DriveStartup.Conditions
{
    public interface IConditionDescriptionProvider
    {
        string Description { get; }
    }
}
