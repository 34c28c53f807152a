namespace Core.Lib.UserControls.MessageWindowServices
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using Microsoft.Practices.Prism.Commands;
    using Core.Lib.Interface;

    /// <summary>
    /// Pass in tasks and/or a message to display in the message window.
    /// Configure the visibilities of Yes, No and Cancel buttons properties
    /// depending which of them you want to show.
    /// Connect the buttons command properties to IDisplayable or IInteractionAware
    /// objects to hide/cancel a view depending on the result of interaction with the dialog.
    /// </summary>
    public interface IMessageWindowViewModel
        : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when result of interaction with the window became available.
        /// </summary>
        event EventHandler<DialogResultReceivedEventArgs> DialogResultReceived;

        /// <summary>
        /// Occurs when a hyperlink is clicked.
        /// </summary>
        event EventHandler<EventArgs> HyperLinkClicked;

        /// <summary>
        /// Occurs when checkbox is checked
        /// </summary>
        event EventHandler<EventArgs> CheckBoxClicked;

        /// <summary>
        /// Gets Cancel button text
        /// </summary>
        string CancelButtonText { get; }

        /// <summary>
        /// Gets if cancel button is visible
        /// </summary>
        bool CancelButtonVisible { get; }
        
        /// <summary>
        /// Gets Command called when user clicks cancel button.
        /// </summary>
        DelegateCommand<IDisplayable> CancelCommand { get; }

        /// <summary>
        /// Gets the caption of message window.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Gets how the message is displayed.
        /// </summary>
        ContentDisplayMethod ContentDisplayMethod { get; }

        /// <summary>
        /// Gets specifying the dialog type.
        /// </summary>
        DialogType DialogType { get; }
        
        /// <summary>
        /// Gets the last problem message.
        /// </summary>
        string LastMessage { get;  }

        /// <summary>
        /// Gets the hyperlink text
        /// </summary>
        public string HyperLinkText { get; }

        /// <summary>
        /// Gets the checkbox text.
        /// </summary>
        public string CheckBoxText { get; }

        /// <summary>
        /// Gets the body of message window.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets No button text
        /// </summary>
        string NoButtonText { get; }

        /// <summary>
        /// Gets if no button is visible
        /// </summary>
        bool NoButtonVisible { get; }
        
        /// <summary>
        /// Gets checkbox visibility.
        /// </summary>
        public bool CheckBoxVisible { get; }

        /// <summary>
        /// Gets Last message visibility.
        /// </summary>
        bool LastMessageVisible { get; }

        /// <summary>
        /// Gets Command called when user clicks no button.
        /// </summary>
        DelegateCommand<IDisplayable> NoCommand { get; }

        /// <summary>
        /// Gets result of interaction with the window.
        /// </summary>
        MessageBoxResult Result { get; }

        /// <summary>
        /// Gets the message displayed as one string block
        /// </summary>
        string ScrollableMessage { get; }

        /// <summary>
        /// Gets list of tasks displayed in message window.
        /// </summary>
        IList<TaskResult> Tasks { get; }

        /// <summary>
        /// Gets Yes or OK button text
        /// </summary>
        string YesOkButtonText { get; }

        /// <summary>
        /// Gets Command called when user clicks yes/ok buttons.
        /// </summary>
        DelegateCommand<IDisplayable> YesOkCommand { get; }

        /// <summary>
        /// Gets the hyperlink command.
        /// </summary>
        DelegateCommand<object> HyperLinkClickCommand { get; }

        /// <summary>
        /// Gets the checkbox clicked command.
        /// </summary>
        public DelegateCommand<object> CheckBoxClickCommand { get; }


        /// <summary>
        /// Changes the appearance of the view depending on the dialog type.
        /// </summary>
        /// <param name="dialogType">Dialog style like OK or YesNoCancel.</param>
        /// <param name="configuration">Configuration of the dialog.</param>
        /// <param name="tasks">Tasks result and subtask result.</param>
        void Configure(DialogType dialogType, DialogConfiguration configuration = null, IList<TaskResult> tasks = null);

        /// <summary>
        /// Changes the appearance of the view depending on the dialog type.
        /// </summary>
        /// <param name="dialogType">Dialog style like OK or YesNoCancel.</param>
        /// <param name="configuration">Configuration of the dialog.</param>
        /// <param name="scrollableMessage">The message displayed as one string block</param>
        void Configure(DialogType dialogType, DialogConfiguration configuration, string scrollableMessage);
    }
}
