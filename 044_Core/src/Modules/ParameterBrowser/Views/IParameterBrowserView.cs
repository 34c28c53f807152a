/*
 * Declares a parameter browser window that can be closed and raises PropertyChanged. Settable
 * properties carry UI state into it: cursor, visible columns, enable flags, Visibility values,
 * tooltips, title and scroll offset. Its events report user actions, such as changing the drive,
 * copying, deleting, filtering, saving or sending to a monitor, to whoever subscribes. The methods
 * let that subscriber initialize the window, refresh it, stop polling and clean up.
 */
using Core.Events;
using Core.Lib.Events;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Core.Modules.ParameterBrowser.Views
{
    public interface IParameterBrowserView : IViewWithClosing, INotifyPropertyChanged
    {
        Cursor Cursor { get; set; }
        List<string> VisibleColumns { get; set; }
        bool CanAddParameter { get; set; }
        bool CanChangeDrive { get; set; }
        bool CanChangeDriveItem { get; set; }
        bool CanDeleteParameter { get; set; }
        bool CanEnableUpdating { get; set; }
        Visibility ChangeDriveVisibility { get; set; }
        Visibility CustomButtonVisibility { get; set; }
        Visibility DownloadSetVisibility { get; set; }
        Visibility ExpandButtonVisibility { get; set; }
        bool IsCopyEnabled { get; set; }
        bool IsCopyWindowEnabled { get; set; }
        bool IsDownloadSetEnabled { get; set; }
        bool IsDownloadToDriveButtonVisible { get; set; }
        bool IsExportEnabled { get; set; }
        bool IsOfflineValueColumnVisible { get; set; }
        bool IsPrintEnabled { get; set; }
        bool IsSaveParameterEnabled { get; set; }
        bool IsTransferToDriveEnabled { get; set; }
        bool IsCustomParameterWindow { get; set; }
        Visibility RestoreButtonVisibility { get; set; }
        string SaveParameterTooltip { get; set; }
        double ScrollbarVerticalOffset { get; set; }
        bool ShowLeftToolBar { get; set; }
        string Title { get; set; }
        string TransferToDriveTooltip { get; set; }

        /// <summary>
        /// All events use EventHandler&lt;T&gt;, so subscribers receive the sender and a typed args
        /// object; six of them share ParameterEventArgs.
        /// </summary>
        event EventHandler<ChangeDriveEventArgs> ChangeDriveTarget;
        event EventHandler<ParameterEventArgs> ChangeParameterList;
        event EventHandler<ItemsUpdatingEventArgs> ContinuesItemUpdating;
        event EventHandler<ParameterEventArgs> CopingWindow;
        /// <summary>
        /// These two events carry plain EventArgs, so subscribers get no extra data with them.
        /// </summary>
        event EventHandler<EventArgs> CopyOfflineValuesToDrive;
        event EventHandler<ParameterEventArgs> CopyParameter;
        event EventHandler<ParameterEventArgs> DeleteParameters;
        event EventHandler<ParameterFilterEventArgs> ExpandingCollapsingParameters;
        event EventHandler<ParameterFilterEventArgs> FilterStatusChangedEventHandler;
        event EventHandler<GroupVisibilityEventArgs> GroupVisibilityChanging;
        event EventHandler<ParameterEventArgs> ParameterEntered;
        event EventHandler<EventArgs> SaveParameterSource;
        event EventHandler<ParameterEventArgs> SendToMonitor;

        void AskToSaveCustomWindow();
        /// <summary>
        /// The originator type is nested in ParameterFilterEventArgs, the same args type carried by
        /// ExpandingCollapsingParameters and FilterStatusChangedEventHandler.
        /// </summary>
        void ClearFilteringCheckBox(ParameterFilterEventArgs.FilteringCommandOriginator filteringOriginator);
        void DriveChange();
        void Initialize();
        /// <summary>
        /// In WPF, InitializeComponent is the method a XAML-backed class generates to load its
        /// markup, so it must run before named elements are used.
        /// </summary>
        void InitializeComponent();
        /// <summary>
        /// Callers that omit the argument pass true for nullCursor.
        /// </summary>
        void RefreshView(bool nullCursor = true);
        void SaveColumnDetails();
        void SelectTheOnlyDrive();
        void StopPollingParameters();
        void ToggleEnableUpdatingCheckBox(bool enable);
        void CleanUp();
    }
}
