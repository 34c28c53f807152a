using System;
using System.ComponentModel;
using System.Windows;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Window wrapper; Closed fires when the window closes, and the provider must be disposed.
    /// </summary>
    public interface IBaseWindowProvider : INotifyPropertyChanged, IDisposable
    {
        event System.EventHandler Closed;
        bool DialogResult { get; }

        /// <summary>
        /// Set by ShowOnce and cleared when the shown window is closed.
        /// </summary>
        bool IsShownOnceVisible { get; }
        
        Window Show();

        Window Show(Window owner);

        bool ShowDialog();

        bool ShowDialog(Window owner);

        /// <summary>
        /// Shows the window, if it has not been shown once yet. Important to notice that calling Close() method for the
        /// shown window will reset the status to "has not been shown yet".
        /// </summary>
        void ShowOnce();

        /// <summary>
        /// Same as ShowOnce, with an owner window.
        /// </summary>
        void ShowOnce(Window owner);
    }
}
