/*
 * Contract for a task that exposes a single parameterless Execute method with no result.
 */
namespace DRAVEVIO.Bootstrap
{
    public interface IStartupTask
    {
        void Execute();
    }
}
