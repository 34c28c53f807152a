/*
 * Contract for a component that exposes a single parameterless Start call with no result.
 */
namespace DRAVEVIO.Bootstrap
{
    public interface IAppStarter
    {
        void Start();
    }
}
