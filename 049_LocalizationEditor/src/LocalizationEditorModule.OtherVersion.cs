/*
 * Tears down the editor's window activator, drive selection dialog, commands, menu and tool
 * entries and subscription when the module shuts down, and opens the editor only after the user
 * picks a drive. ShutDown calls the base shutdown before Dispose, so these members are still set
 * while the base shutdown runs.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using LocalizationEditor.ViewModels;
using LocalizationEditor.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace LocalizationEditor
{
  /// <summary>
  /// This module defines the <see cref="LocalizationEditorModule"/>.
  /// </summary>
  [Module(ModuleName = "LocalizationEditorModule")]
  [ModuleDependency("RepositoryModule")]
  [ModuleDependency("WindowManagerModule")]
  [ModuleDependency("MenubarModule")]
  [ModuleDependency("DriveNavigationProModule")]
  public sealed partial class LocalizationEditorModule : ModuleBase, IDisposable
  {
    public void Dispose()
    {
      if(WindowActivator != null)
        WindowActivator.Dispose();
      // Each disposal is guarded by a null check and the field is cleared afterwards, so a
      // repeated Dispose call does nothing.
      WindowActivator = null;

      if (SelectDriveWindow != null)
        SelectDriveWindow.Dispose();
      SelectDriveCommand = null;
      SelectDriveWindow = null;
      OpenEditorCommand = null;
      EditorMenuEntry = null;
      EditorToolEntry = null;
      EditorSubscription = null;
    }

    public override void ShutDown()
    {
      base.ShutDown();
      Dispose();
    }

    /// <summary>
    /// Lets the user select a drive and opens the editor for the selected drive.
    /// </summary>
    /// <param name="o"></param>
    private void WindowActivatorChanged(object o)
    {
      // Nothing opens if the dialog is cancelled or no drive is selected. Otherwise the selected
      // drive's name, channel and drive node are passed to the activator.
      if (!SelectDriveWindow.ShowDialog() || SelectDriveWindow.Selected == null) 
        return;
      WindowActivator.ActivateWindow(SelectDriveWindow.Selected.Name, SelectDriveWindow.Selected.Channel, SelectDriveWindow.Selected.DriveNode);
    }
  }
}
