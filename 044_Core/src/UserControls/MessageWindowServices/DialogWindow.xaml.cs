/*
 * Adapts a WPF window to the IDisplayable interface, so callers can show, close and configure the
 * dialog through that abstraction instead of the Window type. Each interface member is implemented
 * explicitly and forwards straight to the matching inherited Window member, so all state lives in
 * the window itself.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Core.Lib.Interface;

namespace Core.UserControls.MessageWindowServices
{
    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window, IDisplayable
    {
        /// <summary> Event, das beim Schließen des Dialogs feuert. </summary>
        event EventHandler IDisplayable.Closed
        {
            add => Closed += value;
            remove => Closed -= value;
        }

        /// <summary> Event, das beim versuchten Schließen des Dialogs feuert. </summary>
        event CancelEventHandler IDisplayable.Closing
        {
            // A Closing handler can set Cancel on its event args to keep the window open.
            add => Closing += value;
            remove => Closing -= value;
        }
        object IDisplayable.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }

        /// <summary>
        /// Setting DialogResult closes the window, and WPF throws if the window was not opened
        /// through ShowDialog.
        /// </summary>
        bool? IDisplayable.DialogResult { get => DialogResult; set => DialogResult = value; }

        bool IDisplayable.IsVisible => IsVisible;

        Window IDisplayable.Owner { get => Owner; set => Owner = (Window)value; }

        bool IDisplayable.ShowInTaskbar { get => ShowInTaskbar; set => ShowInTaskbar = value; }

        bool IDisplayable.Topmost { get => Topmost; set => Topmost = value; }

        WindowStartupLocation IDisplayable.WindowStartupLocation
        {
            get => WindowStartupLocation;
            set => WindowStartupLocation = value;
        }

        public DialogWindow()
        {
            InitializeComponent();
        }

        void IDisplayable.Close() => Close();

        void IDisplayable.Show() => Show();

        /// <summary>
        /// Blocks until the window closes, then returns its DialogResult.
        /// </summary>
        bool? IDisplayable.ShowDialog() => ShowDialog();
    }
}
