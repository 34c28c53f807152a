/*
 * Declares a single parameterless Updated notification with no return value.
 */
namespace DRAVEVIO.StepDesigner.Core.Api.Projects
{
    public interface IObserver
    {
        void Updated();
    }
}
