using System;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Generic definition of a ViewModel e.g. workbench module containing view and viewmodel
    /// </summary>
    public interface IViewModel : IDisposable
    {
        /// <summary>
        /// Text the host stores and passes back to restore this view model later.
        /// </summary>
        string SerializedState { get; }

        IView View { get; }
    }
}
