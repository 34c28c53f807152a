/*
 * Progress dialog contract with a description, cancel button and progress bar visibility, a button
 * choice and a cancel action, together with create, show and close methods and a Closed event.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Windows;

    public interface IProgressWindow {
        #region Events

        event EventHandler Closed;

        #endregion Events

        #region Properties

        System.Action CancelProcedure { get; set; }
        Visibility ProgressBarVisibility { get; set; }
        DialogEnums.ButtonShowType ShowButtons { get; set; }
        #endregion Properties

        #region Methods

        void Close();

        void CreateAndShowDialog(string description, Visibility cancelButtonVisibility, bool blockToolBar);
        void CreateDialog(string description, Visibility cancelButtonVisibility, bool blockToolBar);

        /// <summary>
        /// Defaults: the cancel button is hidden, the progress bar is visible and the toolbar is
        /// not blocked.
        /// </summary>
        void CreateDialog(string description, Visibility cancelButtonVisibility = Visibility.Hidden, Visibility progressBarVisibility = Visibility.Visible, bool blockToolBar = false);
        void Show();

        #endregion Methods
    }
}
