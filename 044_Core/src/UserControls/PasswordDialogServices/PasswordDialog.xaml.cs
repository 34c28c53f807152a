/*
 * Password-entry dialog window whose password box reports validation errors to the view model in
 * its DataContext. The window's events, properties and show/close methods are also exposed through
 * IDisplayable, each member forwarding to the matching Window member.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;

namespace Core.UserControls.PasswordDialogServices;

public partial class PasswordDialog : Window, IDisplayable
{
  public PasswordDialog()
  {
    InitializeComponent();
    // InitializeComponent creates PasswordInputBox, so the handler can only be attached after it;
    // validation errors raised on the box then reach the handler below.
    PasswordInputBox.AddHandler(Validation.ErrorEvent, new EventHandler<ValidationErrorEventArgs>(OnPasswordInputBoxValidationChanged));
  }

  private void OnPasswordInputBoxValidationChanged(object sender, ValidationErrorEventArgs e)
  {
    if (e == null) return;
    // Until a PasswordDialogViewModel is set as DataContext, validation errors are silently
    // dropped.
    if (DataContext is not PasswordDialogViewModel vm)
    {
      return;
    }

    if (sender == null)
    {
      return;
    }

    vm.OnPasswordValidationChanged(sender, e);
  }
  #region IDisplayable Implementation
  // events
  event EventHandler IDisplayable.Closed
  {
    add => Closed += value;
    remove => Closed -= value;
  }

  event CancelEventHandler IDisplayable.Closing
  {
    add => Closing += value;
    remove => Closing -= value;
  }

  // properties
  object IDisplayable.DataContext
  {
    get => ((FrameworkElement) this).DataContext;
    set => ((FrameworkElement) this).DataContext = value;
  }

  bool? IDisplayable.DialogResult
  {
    get => DialogResult;
    set => DialogResult = value;
  }

  bool IDisplayable.IsVisible => ((UIElement) this).IsVisible;

  Window IDisplayable.Owner
  {
    get => Owner;
    set => Owner = value;
  }

  bool IDisplayable.ShowInTaskbar
  {
    get => ShowInTaskbar;
    set => ShowInTaskbar = value;
  }

  bool IDisplayable.Topmost
  {
    get => Topmost;
    set => Topmost = value;
  }

  WindowStartupLocation IDisplayable.WindowStartupLocation
  {
    get => WindowStartupLocation;
    set => WindowStartupLocation = value;
  }

  // functions
  void IDisplayable.Close() { Close(); }

  void IDisplayable.Show()
  {
    Show();
  }

  /// <summary>
  /// Blocks until the window closes and returns the window's DialogResult.
  /// </summary>
  bool? IDisplayable.ShowDialog() => ShowDialog();
  #endregion
}
