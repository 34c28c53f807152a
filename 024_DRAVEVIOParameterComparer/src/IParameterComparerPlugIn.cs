/*
 * Plug-in entry points: Load receives the host; Unload takes no arguments.
 */
namespace DRAVEVIO.ParameterComparer
{
    public interface IParameterComparerPlugIn
    {
        void Load(IParameterComparerHost host);
        void Unload();
    }
}
