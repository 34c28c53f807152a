/*
 * Contract for a task whose single Execute method receives the application-closing event argument.
 */
using DRAVEVIO.WizardEngine.Api.Events;
namespace DRAVEVIO.Bootstrap
{
    public interface IAppShutdownTask
    {
        void Execute(ApplicationClosingEventArgument arg);
    }
}
