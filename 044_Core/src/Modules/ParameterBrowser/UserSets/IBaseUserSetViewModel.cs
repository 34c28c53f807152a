using Core.Lib.Events;
using Core.Utils.Interfaces;

using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Common user set view model interface.
    /// </summary>
    public interface IBaseUserSetViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Source connection state has changed.
        /// </summary>
        event EventHandler<ConnectionChangedEventArgs> SourceConnectionChanged;

        /// <summary>
        /// Gets the active user set name.
        /// </summary>
        string ActiveUserSetName { get; }

        /// <summary>
        /// Gets a value determining whether user sets are supported.
        /// </summary>
        bool AreUserSetsSupported { get; }

        /// <summary>
        /// Gets or sets a value determining whether the menu is visible.
        /// </summary>
        bool IsMenuVisible { get; set; }

        /// <summary>
        /// Gets a value determining whether user sets are enabled.
        /// </summary>
        bool IsUserSetEnabled { get; }

        /// <summary>
        /// Gets the user set repository view model.
        /// </summary>
        IUserSetRepositoryViewModel UserSetViewModel { get; }

        /// <summary>
        /// Ask the user to save the most recent changes.
        /// </summary>
        Task<bool> AskAndSaveAsync(Window parent);

        /// <summary>
        /// Reads the active user set name.
        /// </summary>
        void ReadActiveUserSetName();

        /// <summary>
        /// Refreshes the menu items.
        /// </summary>
        void RefreshMenuItemsOnUI();

        /// <summary>
        /// Save user sets and disable them.
        /// </summary>
        Task<bool> SaveAndDisableAsync(Window parent = null);

        /// <summary>
        /// Sets the parameter copy context.
        /// </summary>
        void SetCopyContext(IParameterCopyContext copyContext);
    }
}
