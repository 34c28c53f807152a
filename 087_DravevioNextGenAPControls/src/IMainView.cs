namespace Dravevio.NextGenAP.Controls
{
    /// <summary>The editor's main view, as its view model reaches it.</summary>
    public interface IMainView
    {
    }
}
