/*
 * Shows a message window for a dialog type and configuration, with either a list of task results
 * or one scrollable message and an optional parent window. It does so through Show, or through
 * ShowDialog, which returns a bool, and exposes the chosen MessageBoxResult and a Closed event.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Core.UserControls.MessageWindowServices
{
    public interface IMessageWindowService
    {
        event EventHandler Closed;

        MessageBoxResult Result { get; }

        void Show(DialogType dialogType, DialogConfiguration configuration, IList<TaskResult> tasks = null, Window parent = null);

        void Show(DialogType dialogType, DialogConfiguration configuration, string scrollableMessage, Window parent = null);

        bool ShowDialog(DialogType dialogType, DialogConfiguration configuration, IList<TaskResult> tasks = null, Window parent = null);

        bool ShowDialog(DialogType dialogType, DialogConfiguration configuration, string scrollableMessage, Window parent = null);
    }
}
