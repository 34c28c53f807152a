/*
 * Stands in for a progress window when nothing should appear on screen. Every IProgressWindow
 * member is an empty body or a plain auto-property, so callers can create, show and close it with
 * no visible effect. Closed is never raised here, and CancelProcedure is stored but never invoked.
 */
using Core.Lib.Interface;
using System;
using System.Windows;
using static Core.Lib.Interface.DialogEnums;

namespace Core.Safety
{
    public class InvisibleProgressWindow : IProgressWindow
    {
        public InvisibleProgressWindow()
        {
            // Starts as Hidden; the setter still accepts any value, which changes nothing on
            // screen.
            ProgressBarVisibility = Visibility.Hidden;
        }

        public event EventHandler Closed;

        public Action CancelProcedure { get; set; }

        public Visibility ProgressBarVisibility { get; set; }

        public ButtonShowType ShowButtons { get; set; }

        public void Close()
        {
        }

        public void CreateAndShowDialog(string description, Visibility cancelButtonVisibility, bool blockToolBar)
        {
        }

        public void CreateDialog(string description, Visibility cancelButtonVisibility, bool blockToolBar)
        {
        }

        public void CreateDialog(string description, Visibility cancelButtonVisibility = Visibility.Hidden, Visibility progressBarVisibility = Visibility.Visible, bool blockToolBar = false)
        {
        }

        public void Show()
        {
        }
    }
}
