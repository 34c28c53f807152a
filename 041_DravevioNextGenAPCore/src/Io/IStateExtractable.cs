namespace Dravevio.NextGenAP.Core.Io
{
    /// <summary>
    /// An element whose state the state provider takes out and saves, such as a sequence state.
    /// </summary>
    public interface IStateExtractable
    {
    }
}

namespace Dravevio.NextGenAP.Core.Io
{
    /// <summary>
    /// A saved state of a host, such as a sequence host with its states and diagrams.
    /// </summary>
    public interface IState
    {
    }
}
