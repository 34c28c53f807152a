/*
 * Names four strategies, split by first or repeated connection and by whether a project is
 * present.
 */
namespace DRAVEVIO.DriveStartup.Handlers
{
    public enum ConnectionAndProjectHandlingStrategyEnum
    {
        FirstTimeConnectionStrategyWithoutProject,
        FirstTimeConnectionStrategyWithProject,
        SecondTimeConnectionStrategyWithoutProject,
        SecondTimeConnectionStrategyWithProject
    }
}
