/*
 * View-model state for a message window: the caption, the message texts, the button labels and
 * visibility, and the Yes/Ok, No and Cancel commands, each taking an IDisplayable. Configure sets
 * the dialog type, with an optional configuration and either task results or a scrollable message.
 * ContentDisplayMethod tells which kind of content is shown, Result holds the outcome, and
 * DialogResultReceived and PropertyChanged notify listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Core.Lib.Interface;

namespace Core.UserControls.MessageWindowServices
{
    public interface IMessageWindowViewModel : INotifyPropertyChanged
    {
        event EventHandler<DialogResultReceivedEventArgs> DialogResultReceived;

        string CancelButtonText { get; }

        bool CancelButtonVisible { get; }

        DelegateCommand<IDisplayable> CancelCommand { get; }

        string Caption { get; }

        ContentDisplayMethod ContentDisplayMethod { get; }

        DialogType DialogType { get; }

        string LastMessage { get; }

        string Message { get; }

        string NoButtonText { get; }

        bool NoButtonVisible { get; }

        DelegateCommand<IDisplayable> NoCommand { get; }

        MessageBoxResult Result { get; }

        string ScrollableMessage { get; }

        IList<TaskResult> Tasks { get; }

        string YesOkButtonText { get; }

        DelegateCommand<IDisplayable> YesOkCommand { get; }

        void Configure(DialogType dialogType, DialogConfiguration configuration = null, IList<TaskResult> tasks = null);

        void Configure(DialogType dialogType, DialogConfiguration configuration, string scrollableMessage);
    }
}
