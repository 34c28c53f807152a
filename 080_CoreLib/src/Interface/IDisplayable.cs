/*
 * Abstracts a WPF window so callers can show it modally or modelessly and set its owner, placement
 * and data context. Callers can react to Closing, which can be cancelled through
 * CancelEventHandler, and to Closed.
 */
namespace Core.Lib.Interface {
    using System;
    using System.ComponentModel;
    using System.Windows;

    public interface IDisplayable {
        #region Events

        event EventHandler Closed;

        event CancelEventHandler Closing;

        #endregion Events

        #region Properties

        object DataContext { get; set; }

        bool? DialogResult { get; set; }

        bool IsVisible { get; }

        Window Owner { get; set; }

        bool ShowInTaskbar { get; set; }

        bool Topmost { get; set; }

        WindowStartupLocation WindowStartupLocation { get; set; }

        #endregion Properties

        #region Public Methods and Operators

        void Close();

        void Show();

        bool? ShowDialog();

        #endregion Public Methods and Operators
    }
}
