namespace Core.Lib.UserControls.MessageWindowServices
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Shows dialog messages.
    /// </summary>
    public interface IMessageWindowService
    {
        /// <summary>
        /// Occurs when the window is closed.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// Occurs when a hyperlink is clicked.
        /// </summary>
        event EventHandler HyperLinkClicked;
        
        /// <summary>
        /// Occurs when check box is clicked.
        /// </summary>
        event EventHandler CheckBoxClicked;
        
        /// <summary>
        /// Gets result of interaction with the window.
        /// </summary>
        MessageBoxResult Result { get; }

        /// <summary>
        /// Shows a window.
        /// </summary>
        /// <param name="dialogType">Message window dialog style.</param>
        /// <param name="configuration">Message window content configuration.</param>
        /// <param name="tasks">Tasks to display on the <see cref="IMessageWindowViewModel"/></param>
        /// <param name="parent">The Window to use as the owner for this modal window.</param>
        void Show(DialogType dialogType, DialogConfiguration configuration, IList<TaskResult> tasks = null, Window parent = null);

        /// <summary>
        /// Shows a window.
        /// </summary>
        /// <param name="dialogType">Message window dialog style.</param>
        /// <param name="configuration">Message window content configuration.</param>
        /// <param name="scrollableMessage">Message displayed as one string block</param>
        /// <param name="parent">The Window to use as the owner for this modal window.</param>
        void Show(DialogType dialogType, DialogConfiguration configuration, string scrollableMessage, Window parent = null);

        /// <summary>
        /// Shows a modal window.
        /// </summary>
        /// <param name="dialogType">Message window dialog style.</param>
        /// <param name="configuration">Message window content configuration.</param>
        /// <param name="tasks">Tasks to display on the <see cref="IMessageWindowViewModel"/></param>
        /// <param name="parent">The Window to use as the owner for this modal window.</param>
        /// <returns>True if user closed the dialog by pressing the OK button, otherwise false.</returns>
        bool ShowDialog(DialogType dialogType, DialogConfiguration configuration, IList<TaskResult> tasks = null, Window parent = null);

        /// <summary>
        /// Shows a window.
        /// </summary>
        /// <param name="dialogType">Message window dialog style.</param>
        /// <param name="configuration">Message window content configuration.</param>
        /// <param name="scrollableMessage">Message displayed as one string block</param>
        /// <param name="parent">The Window to use as the owner for this modal window.</param>
        /// <returns>True if user closed the dialog by pressing the OK button, otherwise false.</returns>
        bool ShowDialog(DialogType dialogType, DialogConfiguration configuration, string scrollableMessage, Window parent = null);
    }
}
