namespace Dravevio.NextGenAP.Core.Io
{
    /// <summary>
    /// An element whose state the state provider takes out and saves, such as a sequence state.
    /// </summary>
    public interface IStateExtractable
    {
    }
}
