using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.App.ViewModels;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Microsoft.Win32;

namespace Dravevio.NextGenAP.App.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    [Export(typeof(IView)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MainView : UserControl, IView, IMainView, IDisposable
    {
        private bool _hasFocus;
        private bool _isActive;
        public event EventHandler<ContentActiveEventArgs> ActivityChanged;
        private MainViewModel _viewModel;
        private string _currentOpeningExpanderInputGroup;
        private string _currentOpeningExpanderOutputGroup;
        private DriveAccessibility driveAccessibility = DriveAccessibility.Unlocked;

        private static LocalizationProvider Localization => (LocalizationProvider)InstanceContainer.Localization;

        /// <summary>
        /// Reading this property disposes the view and returns null. Values assigned to it are
        /// ignored.
        /// </summary>
        Func<object> IView.Dispose
        {
            get
            {
                this.Dispose();
                return null;
            }
            set
            {
            }
        }

        object IView.DataContext
        {
            get => this.DataContext;
            set => this.DataContext = value;
        }

        public bool HasFocus
        {
            get => _hasFocus;
            set
            {
                _hasFocus = value;

                if (!value)
                {
                    return;
                }

                // On gaining focus, this view's hosts become the shared ones. The active state's
                // diagram is preferred over the base program diagram.
                SequenceHostHelper.Resolve().SetHost(this.SequenceHost);

                if (this.SequenceHost.ActiveSequenceState != null)
                {
                    DiagramHostHelper.Resolve().SetHost(this.SequenceHost.ActiveSequenceState.DiagramHost);
                }
                else if (this.SequenceHost.BaseProgramSequenceState != null)
                {
                    DiagramHostHelper.Resolve().SetHost(this.SequenceHost.BaseProgramSequenceState.DiagramHost);
                }
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                void Activity()
                {
                    // The comparison runs before _isActive is assigned below, so listeners are
                    // only told about real changes. Dispatcher.Invoke is synchronous, so this also
                    // holds when the setter is called off the UI thread.
                    if (this.ActivityChanged == null || _isActive == value)
                    {
                        return;
                    }
                    this.ActivityChanged(this, new ContentActiveEventArgs() { IsActive = value });
                }

                if (this.Dispatcher.CheckAccess() == false)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(Activity));
                }
                else
                {
                    Activity();
                }

                // This must stay after the notification, or the check in Activity would always see
                // the new value and never raise the event.
                _isActive = value;
            }
        }

        public string ModuleName
        {
            get => LocalizationManager.Instance[Constants.MODULE_NAME];
            set
            {
            }
        }

        public Func<object> ReconnectDataSource { get; set; }

        public UserControl ToUserControl()
        {
            return this;
        }

        private void UnsubscribeMessages()
        {
            Messager.Instance.Unsubscribe<ExpandInputExpanderMessage>(ExpandInputExpander);
            Messager.Instance.Unsubscribe<EnableUserInterfaceMessage>(EnableUserInterface);
            Messager.Instance.Unsubscribe<SaveToFileMessage>(SaveToFile);

            Messager.Instance.Unsubscribe<DisableUserInterfaceMessage>(DisableUserInterface);
            Messager.Instance.Unsubscribe<UpdateUserInterfaceMessage>(UpdateUserInterface);
            Messager.Instance.Unsubscribe<ExpandOutputExpanderMessage>(ExpandOutputExpander);

            Messager.Instance.Unsubscribe<DriveWritingLockMessage>(DriveWritingLockMessageHandler);
            Messager.Instance.Unsubscribe<DiagramOutputListChangedMessage>(DiagramOutputListChanged);
            Messager.Instance.Unsubscribe<PathCalculationFailedMessage>(PathCalculationFailed);

            if (_viewModel != null)
            {
                _viewModel.UnsubscribeMessages();
            }
        }

        public MainView()
        {
            this.InitializeComponent();

            this.DoTheLocalization();

            this._viewModel = new MainViewModel(this.SequenceHost);
            this.DataContext = _viewModel;

            // Every list is grouped and sorted by group name, then by vertical position within the
            // group.
            if (InputsItemsControl.Items.GroupDescriptions != null)
            {
                InputsItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription("ElementGroupName"));
            }
            InputsItemsControl.Items.SortDescriptions.Add(new SortDescription("ElementGroupName", ListSortDirection.Ascending));
            InputsItemsControl.Items.SortDescriptions.Add(new SortDescription("CalculatedPosition.Y", ListSortDirection.Ascending));

            if (OutputItemsControl.Items.GroupDescriptions != null)
            {
                OutputItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription("ElementGroupName"));
            }
            OutputItemsControl.Items.SortDescriptions.Add(new SortDescription("ElementGroupName", ListSortDirection.Ascending));
            OutputItemsControl.Items.SortDescriptions.Add(new SortDescription("CalculatedPosition.Y", ListSortDirection.Ascending));

            if (BlockItemsControl.Items.GroupDescriptions != null)
            {
                BlockItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription("ElementGroupName"));
            }
            BlockItemsControl.Items.SortDescriptions.Add(new SortDescription("ElementGroupName", ListSortDirection.Ascending));
            BlockItemsControl.Items.SortDescriptions.Add(new SortDescription("CalculatedPosition.Y", ListSortDirection.Ascending));

            if (StateTransitionOutputItemsControl.Items.GroupDescriptions != null)
            {
                StateTransitionOutputItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription("ElementGroupName"));
            }
            StateTransitionOutputItemsControl.Items.SortDescriptions.Add(new SortDescription("ElementGroupName", ListSortDirection.Ascending));
            StateTransitionOutputItemsControl.Items.SortDescriptions.Add(new SortDescription("CalculatedPosition.Y", ListSortDirection.Ascending));

            // Runs once before any message arrives. It returns at once while OutputItemsControl
            // has no ItemsSource yet.
            this.DiagramOutputListChanged();

            Messager.Instance.Subscribe<DiagramOutputListChangedMessage>(DiagramOutputListChanged);
            Messager.Instance.Subscribe<EnableUserInterfaceMessage>(EnableUserInterface);
            Messager.Instance.Subscribe<DisableUserInterfaceMessage>(DisableUserInterface);
            Messager.Instance.Subscribe<UpdateUserInterfaceMessage>(UpdateUserInterface);
            Messager.Instance.Subscribe<SaveToFileMessage>(SaveToFile);
            Messager.Instance.Subscribe<PathCalculationFailedMessage>(PathCalculationFailed);
            Messager.Instance.Subscribe<ExpandInputExpanderMessage>(ExpandInputExpander);
            Messager.Instance.Subscribe<ExpandOutputExpanderMessage>(ExpandOutputExpander);
            Messager.Instance.Subscribe<DriveWritingLockMessage>(DriveWritingLockMessageHandler);

            // Drop is routed to the leave handler on purpose, so that hover highlighting is
            // cleared when an element is dropped as well as when the drag leaves.
            this.OutputItemsControl.DragEnter += OnItemsControlDragEnter;
            this.OutputItemsControl.DragLeave += OnItemsControlDragLeave;
            this.OutputItemsControl.Drop += OnItemsControlDragLeave;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void Dispose()
        {
            if (this.OutputItemsControl != null)
            {
                this.OutputItemsControl.DragEnter -= OnItemsControlDragEnter;
                this.OutputItemsControl.DragLeave -= OnItemsControlDragLeave;
                this.OutputItemsControl.Drop -= OnItemsControlDragLeave;
            }

            Loaded -= this.OnLoaded;
            Unloaded -= this.OnUnloaded;

            if (Localization != null)
            {
                Localization.LanguageChanging -= this.ApplyLanguageChanged;
            }

            // Runs after the event handlers are detached. The view model is released, its
            // background updates are stopped, and it is then dropped, so handlers that still
            // arrive afterwards would find it null.
            UnsubscribeMessages();

            if (this._viewModel != null)
            {
                this._viewModel.ReleaseResources();
                this._viewModel.StopBackgroundWorkerForValueUpdates();
                this._viewModel.Dispose();
            }

            this._viewModel = null;
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        #region Drag and Drop for Diagram Outputs

        private void OnItemsControlDragEnter(object sender, DragEventArgs e)
        {
            // Only I/O element drops are handled. Other drag data is ignored.
            if (!(e.Data.GetData(typeof(BaseElementDropInfo)) is IoElementDropInfo info)) { return; }

            if (!(info.Element is BaseIoElement element)) { return; }

            var position = e.GetPosition(this.OutputItemsControl);

            if (_viewModel.GetDiagramOutput(this.OutputItemsControl, element, position, out var viewModelToUpdate) == null)
            {
                return;
            }

            if (viewModelToUpdate == null)
            {
                return;
            }

            viewModelToUpdate.IsHovered = true;
        }

        private void OnItemsControlDragLeave(object sender, DragEventArgs e)
        {
            var position = e.GetPosition(this.OutputItemsControl);

            if (!(e.Data.GetData(typeof(BaseElementDropInfo)) is IoElementDropInfo info) || !(info.Element is BaseIoElement element))
            {
                return;
            }

            // Hover is cleared on every output first, so no highlight remains even if the element
            // under the pointer cannot be found.
            foreach (var item in this.OutputItemsControl.Items)
            {
                if (!(item is DiagramOutputElementViewModel viewModel)) { continue; }
                viewModel.IsHovered = false;
            }

            if (_viewModel.GetDiagramOutput(this.OutputItemsControl, element, position, out var viewModelToUpdate) == null)
            {
                return;
            }

            if (viewModelToUpdate == null)
            {
                return;
            }

            viewModelToUpdate.IsHovered = false;
        }

        #endregion

        #region Localization Stuff

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Localization != null)
            {
                Localization.LanguageChanging += this.ApplyLanguageChanged;
            }
            // The constructor already subscribes, and Loaded can fire again each time the view is
            // re-attached. Unsubscribing first keeps only one registration, so the handler does
            // not run several times per message.
            Messager.Instance.Unsubscribe<DiagramOutputListChangedMessage>(DiagramOutputListChanged);
            Messager.Instance.Subscribe<DiagramOutputListChangedMessage>(DiagramOutputListChanged);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Undone again in OnLoaded, so a view that is detached and later reattached still gets
            // list changes.
            Messager.Instance.Unsubscribe<DiagramOutputListChangedMessage>(this.DiagramOutputListChanged);
            if (Localization != null)
            {
                Localization.LanguageChanging -= this.ApplyLanguageChanged;
            }
        }

        private void ApplyLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            this.DoTheLocalization();
        }

        private void DriveWritingLockMessageHandler(DriveWritingLockMessage message)
        {
            if (!this._viewModel.IsCorrectDevice(((BaseDriveConnectionMessage)message).Channel, ((BaseDriveConnectionMessage)message).DriveNode))
            {
                return;
            }

            // Only the stored state changes here. The tooltips are rebuilt on the UI thread,
            // because the message may arrive on another thread.
            this.driveAccessibility = message.Accessibility;
            ThreadUtil.ExecuteInUiThread(new Action(this.DoTheLocalization), DispatcherPriority.Normal);
        }

        private void DoTheLocalization()
        {
            var localization = Localization;

            if (localization == null)
            {
                return;
            }

            // DriveAccessibility converts to bool. When writing is locked, the run and restore
            // tooltips show the lock description instead of their usual translated text.
            if ((bool)this.driveAccessibility)
            {
                this.RunProgramButton.ToolTip = localization.GetTranslation(this, nameof(RunProgramButton));
                this.RestoreButton.ToolTip = localization.GetTranslation(this, nameof(RestoreButton));
            }
            else
            {
                this.RunProgramButton.ToolTip = this.driveAccessibility.Description;
                this.RestoreButton.ToolTip = this.driveAccessibility.Description;
            }

            this.InDriveTab.Content = localization.GetTranslation(this, "InDriveTab");
            this.DownloadButtonTextBlock.Text = localization.GetTranslation(this, nameof(DownloadButtonTextBlock));
            this.EditButtonTextBlock.Text = localization.GetTranslation(this, nameof(EditButtonTextBlock));
            this.OnPcTab.Content = localization.GetTranslation(this, "OnPcTab");
            this.ToolbarExpander.Header = localization.GetTranslation(this, nameof(ToolbarExpander));

            this.UndoButton.ToolTip = localization.GetTranslation(this, nameof(UndoButton));
            this.UndoButtonTextBlock.Text = localization.GetTranslation(this, nameof(UndoButtonTextBlock));
            this.RedoButton.ToolTip = localization.GetTranslation(this, nameof(RedoButton));
            this.RedoButtonTextBlock.Text = localization.GetTranslation(this, nameof(RedoButtonTextBlock));
            this.OpenButton.ToolTip = localization.GetTranslation(this, nameof(OpenButton));
            this.OpenButtonTextBlock.Text = localization.GetTranslation(this, nameof(OpenButtonTextBlock));
            this.SaveButton.ToolTip = localization.GetTranslation(this, nameof(SaveButton));
            this.SaveButtonTextBlock.Text = localization.GetTranslation(this, nameof(SaveButtonTextBlock));
            this.RunProgramButtonTextBlock.Text = localization.GetTranslation(this, nameof(RunProgramButtonTextBlock));
            this.RestoreButtonTextBlock.Text = localization.GetTranslation(this, nameof(RestoreButtonTextBlock));
            this.ImportBlocksButton.ToolTip = localization.GetTranslation(this, nameof(ImportBlocksButton));
            this.ImportBlocksButtonTextBlock.Text = localization.GetTranslation(this, nameof(ImportBlocksButtonTextBlock));

            this.SequenceStateExpander.Header = localization.GetTranslation(this, nameof(SequenceStateExpander));
            this.BlockExpander.Header = localization.GetTranslation(this, nameof(BlockExpander));
            this.InputExpander.Header = localization.GetTranslation(this, nameof(InputExpander));
            this.BaseProgramExpander.Header = localization.GetTranslation(this, nameof(BaseProgramExpander));
            this.SequenceProgramExpander.Header = localization.GetTranslation(this, nameof(SequenceProgramExpander));
            this.StateOutputExpander.Header = localization.GetTranslation(this, nameof(StateOutputExpander));
            this.OutputExpander.Header = localization.GetTranslation(this, nameof(OutputExpander));
            this.InspectorExpander.Header = localization.GetTranslation(this, nameof(InspectorExpander));
        }

        #endregion

        private void BlockScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            // Each wheel notch scrolls three lines horizontally, left for a positive delta and
            // right otherwise. Marking the event handled stops the wheel from reaching enclosing
            // scroll viewers.
            if (e.Delta > 0)
            {
                scrollViewer.LineLeft();
                scrollViewer.LineLeft();
                scrollViewer.LineLeft();
            }
            else
            {
                scrollViewer.LineRight();
                scrollViewer.LineRight();
                scrollViewer.LineRight();
            }

            e.Handled = true;
        }

        private void ResetBaseState(object sender, RoutedEventArgs e)
        {
            if (this._viewModel == null)
            {
                return;
            }
            if (this._viewModel.SequenceHost == null)
            {
                return;
            }

            // Opening the base program area makes the base program state current again.
            this._viewModel.BaseState = this._viewModel.SequenceHost.BaseProgramSequenceState;
        }

        private void SelectFirstState(object sender, RoutedEventArgs e)
        {
            if (this._viewModel == null)
            {
                return;
            }
            if (this._viewModel.SequenceHost == null)
            {
                return;
            }

            // Opening the sequence area selects the first state, or none when the host has no
            // states.
            this._viewModel.SelectedSequenceState = this._viewModel.SequenceHost.Items.OfType<SequenceStateElement>().FirstOrDefault();
        }

        private void RootControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var sequenceHost = this._viewModel.SequenceHost;

            if (sequenceHost == null)
            {
                return;
            }

            // Measurement is invalidated for the host and for every diagram, so that diagrams not
            // on screen also lay out again for the new size.
            sequenceHost.InvalidateMeasure();

            if (sequenceHost.BaseProgramSequenceState != null && sequenceHost.BaseProgramSequenceState.DiagramHost != null)
            {
                sequenceHost.BaseProgramSequenceState.DiagramHost.InvalidateMeasure();
            }

            foreach (var sequenceState in sequenceHost.GetSequenceStates())
            {
                if (sequenceState.DiagramHost == null)
                {
                    continue;
                }

                sequenceState.DiagramHost.InvalidateMeasure();
            }

            var activeSequenceState = this._viewModel.ActiveSequenceState;

            if (activeSequenceState != null)
            {
                activeSequenceState.InvalidateVisual();
            }
        }

        private void SequenceHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var activeSequenceState = this._viewModel.ActiveSequenceState;

            if (activeSequenceState != null)
            {
                activeSequenceState.InvalidateVisual();
            }
        }

        private void EnableUserInterface(EnableUserInterfaceMessage message)
        {
            // Messages for other drives are ignored. The same check guards every message handler
            // below.
            if (!this._viewModel.IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            this.InputsItemsControl.IsEnabled = true;
            this.OutputItemsControl.IsEnabled = true;
            this.StateTransitionOutputItemsControl.IsEnabled = true;
            this.BlockItemsControl.IsEnabled = true;
            this.BaseProgramDiagramHostHolder.IsEnabled = true;
            this.SequenceProgramDiagramHostHolder.IsEnabled = true;
        }

        private void DisableUserInterface(DisableUserInterfaceMessage message)
        {
            if (!this._viewModel.IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            this.InputsItemsControl.IsEnabled = false;
            this.OutputItemsControl.IsEnabled = false;
            this.StateTransitionOutputItemsControl.IsEnabled = false;
            this.BlockItemsControl.IsEnabled = false;
            this.BaseProgramDiagramHostHolder.IsEnabled = false;
            this.SequenceProgramDiagramHostHolder.IsEnabled = false;
        }

        public void SaveFile()
        {
            // Only in backup or simulation mode is the user asked to confirm the save. In any
            // other mode nothing happens.
            if (this._viewModel.WorkMode != ApWorkMode.backup && this._viewModel.WorkMode != ApWorkMode.simulation)
            {
                return;
            }

            var result = MessageBox.Show(LocalizationManager.Instance[this, "BackupModeSaveToFileWarning"], LocalizationManager.Instance[this, Constants.MODULE_NAME], MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.No)
            {
                return;
            }

            this.Save_OnClick(null, null);
        }

        private void SaveToFile(SaveToFileMessage message)
        {
            if (!this._viewModel.IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            Save_OnClick(null, null);
        }

        private void PathCalculationFailed(PathCalculationFailedMessage message)
        {
            if (message == null || this.SequenceHost == null)
            {
                return;
            }

            if (!this._viewModel.IsCorrectDevice(((BaseDriveConnectionMessage)message).Channel, ((BaseDriveConnectionMessage)message).DriveNode))
            {
                return;
            }

            foreach (var sequenceState in this.SequenceHost.GetSequenceStates())
            {
                // A failure is reported only when it comes from a diagram host shown in this view.
                // The method returns after the first match, so at most one message box appears.
                if (sequenceState.DiagramHost == null || message.ConnectionHost == null || !sequenceState.DiagramHost.Equals(message.ConnectionHost))
                {
                    continue;
                }

                MessageBox.Show(LocalizationManager.Instance[this, "PathCalculationFailed"]);
                return;
            }

            var baseProgramState = this.SequenceHost.BaseProgramSequenceState;

            if (baseProgramState == null || baseProgramState.DiagramHost == null || message.ConnectionHost == null || !baseProgramState.DiagramHost.Equals(message.ConnectionHost))
            {
                return;
            }

            MessageBox.Show(LocalizationManager.Instance[this, "PathCalculationFailed"]);
        }

        private void DiagramHostScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            var contentPresenter = scrollViewer.Content as ContentPresenter;
            if (contentPresenter == null)
            {
                return;
            }

            var diagramHost = contentPresenter.Content as DiagramHost;
            if (diagramHost == null)
            {
                // Refreshes the canvas button adorner so it follows the diagram while it scrolls.
                return;
            }

            CanvasButtonsAdorner.Refresh(diagramHost);
        }

        private void BaseProgramDiagramHostScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this.DiagramHostScrollViewer_OnScrollChanged(sender, e);
        }

        /// <summary>
        /// Called when the selection in the sequence host changed. Forces a recalculation of the used diagram outputs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SequenceHost_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.DiagramOutputListChanged();
        }

        private void DiagramOutputListChanged(DiagramOutputListChangedMessage message)
        {
            this.DiagramOutputListChanged();
        }

        private void DiagramOutputListChanged()
        {
            if (OutputItemsControl.ItemsSource == null)
            {
                return;
            }

            var viewModels = new List<DiagramOutputElementViewModel>();

            foreach (var viewModel in OutputItemsControl.ItemsSource)
            {
                if (!(viewModel is DiagramOutputElementViewModel model))
                {
                    continue;
                }

                // Parameter outputs are skipped, so their IsUsed value is never changed by this
                // method.
                if (model.Element.GetType() == typeof(ParameterBooleanDiagramOutput) ||
                    model.Element.GetType() == typeof(ParameterNumericDiagramOutput))
                {
                    continue;
                }

                viewModels.Add(model);
            }

            if (StateTransitionOutputItemsControl?.ItemsSource != null)
            {
                foreach (var viewModel in StateTransitionOutputItemsControl.ItemsSource)
                {
                    if (!(viewModel is DiagramOutputElementViewModel model))
                    {
                        continue;
                    }

                    viewModels.Add(model);
                }
            }

            // With no base program diagram loaded, every collected output is reset to unused.
            if (BaseProgramDiagramHostHolder.Content == null)
            {
                viewModels.ForEach(x => x.IsUsed = false);
                return;
            }

            // The holder content is cast directly, so it must be a DiagramHost whenever it is not
            // null.
            var usedOutputs = ((DiagramHost)BaseProgramDiagramHostHolder.Content).GetAllDiagramOutputElements().ToList();

            // Outputs are matched by DisplayName only. Two different outputs with the same display
            // name count as the same output.
            viewModels.ForEach(x => x.IsUsed = usedOutputs.Any(o => o.DisplayName == x.DisplayName));

            if (this.SequenceHost == null || this.SequenceHost.ActiveSequenceState == null)
            {
                return;
            }

            // For a state with Order above zero, only transition outputs belonging to that state
            // are marked used. Otherwise every transition output is marked used. Either way they
            // are only ever set to true here, on top of the display-name result.
            if (this.SequenceHost.ActiveSequenceState.Order > 0)
            {
                foreach (var viewModel in viewModels)
                {
                    if (viewModel.Element is StateTransitionDiagramOutput transitionOutput && transitionOutput.ParentState.Equals(this.SequenceHost.ActiveSequenceState))
                    {
                        viewModel.IsUsed = true;
                    }
                }
            }
            else
            {
                foreach (var viewModel in viewModels)
                {
                    if (viewModel.Element is StateTransitionDiagramOutput)
                    {
                        viewModel.IsUsed = true;
                    }
                }
            }
        }

        private void Open_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                DefaultExt = LocalizationManager.Instance[this, Constants.ZIP_FILE_PREFIX],
                Filter = LocalizationManager.Instance[this, Constants.ZIP_FILE_FILTER],
                Multiselect = false,
            };

            if (dialog.ShowDialog(Application.Current.MainWindow) == true)
            {
                ((MainViewModel)this.DataContext).OpenDiagramBinaryCommand.Execute(dialog.FileName);
            }
        }

        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            // The short date follows the current culture. Only '/' is replaced, because it is not
            // allowed in file names: for example a/b/c becomes a_b_c. Other separators stay as
            // they are.
            var value = new StringBuilder(DateTime.Now.ToShortDateString());
            value.Replace('/', '_');

            string activeDrive = null;

            if (this._viewModel.DriveSettings != null)
            {
                activeDrive = this._viewModel.DriveSettings.DriveName;
            }

            var dialog = new SaveFileDialog
            {
                DefaultExt = LocalizationManager.Instance[this, Constants.ZIP_FILE_PREFIX],
                Filter = LocalizationManager.Instance[this, Constants.ZIP_FILE_FILTER],
                FileName = activeDrive ?? string.Format(LocalizationManager.Instance[this, "SAVED_FILE_PREFIX"], value)
            };

            if (dialog.ShowDialog(Application.Current.MainWindow) != true)
            {
                return;
            }
            ((MainViewModel)this.DataContext).SaveToZipCommand.Execute(dialog.FileName);
        }

        private void ImportBlocks_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Filter = LocalizationManager.Instance[this, Constants.ZIP_FILE_FILTER],
            };

            if (dialog.ShowDialog() == true)
            {
                ((MainViewModel)this.DataContext).ImportBlocksCommand.Execute(dialog.FileName);
            }
        }

        public void ShowImportBlocksButton()
        {
            ImportBlocksButton.Visibility = Visibility.Visible;
            // Showing the import button also switches the view model to standalone mode.
            _viewModel.StandaloneApp = true;
        }

        private void UpdateUserInterface(UpdateUserInterfaceMessage message)
        {
            if (!this._viewModel.IsCorrectDevice(message.Channel, message.DriveNode))
            {
                return;
            }

            // In edit or demo mode the editing and file buttons are shown and running is hidden.
            // In the other mode only run and save are shown.
            if (message.IsEditOrDemoMode)
            {
                UndoButton.Visibility = Visibility.Visible;
                RedoButton.Visibility = Visibility.Visible;
                OpenButton.Visibility = Visibility.Visible;
                SaveButton.Visibility = Visibility.Visible;
                RestoreButton.Visibility = Visibility.Visible;
                RunProgramButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                RunProgramButton.Visibility = Visibility.Visible;
                SaveButton.Visibility = Visibility.Visible;
                UndoButton.Visibility = Visibility.Collapsed;
                RedoButton.Visibility = Visibility.Collapsed;
                OpenButton.Visibility = Visibility.Collapsed;
                RestoreButton.Visibility = Visibility.Collapsed;
            }
        }

        private void InputExpander_OnExpanded(object sender, RoutedEventArgs e)
        {
            // Expanded is a routed event and bubbles up from the group expanders inside. Only
            // events whose Source is the items control are handled; expanding the outer expander
            // itself is ignored.
            if (!(e.Source is ItemsControl))
            {
                return;
            }

            var allChildExpanders = InputExpander.GetAllVisualChildrenOfType<Expander>();

            if (allChildExpanders == null)
            {
                return;
            }

            foreach (var childExpander in allChildExpanders)
            {
                // Accordion behaviour: every other expander inside is collapsed, so only one input
                // group stays open.
                if (!childExpander.Equals(e.OriginalSource))
                {
                    childExpander.IsExpanded = false;
                }
            }
        }

        private void OutputExpander_OnExpanded(object sender, RoutedEventArgs e)
        {
            if (!(e.Source is ItemsControl))
            {
                return;
            }

            var allChildExpanders = OutputExpander.GetAllVisualChildrenOfType<Expander>();

            if (allChildExpanders == null)
            {
                return;
            }

            foreach (var childExpander in allChildExpanders)
            {
                // Same accordion rule as for inputs: only the expander that raised the event stays
                // open.
                if (!childExpander.Equals(e.OriginalSource))
                {
                    childExpander.IsExpanded = false;
                }
            }
        }

        private void ExpandInputExpander(ExpandInputExpanderMessage expandExpanderMessage)
        {
            if (!this._viewModel.IsCorrectDevice(expandExpanderMessage.Channel, expandExpanderMessage.DriveNode))
            {
                return;
            }

            // The group is not expanded directly here. It is stored, and each group expander
            // applies it when it loads.
            this._currentOpeningExpanderInputGroup = expandExpanderMessage.InputGroupName;

            this.InputScrollViewer.ScrollToHome();
        }

        private void ExpandOutputExpander(ExpandOutputExpanderMessage expandExpanderMessage)
        {
            if (!this._viewModel.IsCorrectDevice(expandExpanderMessage.Channel, expandExpanderMessage.DriveNode))
            {
                return;
            }

            this._currentOpeningExpanderOutputGroup = expandExpanderMessage.OutputGroupName;

            this.OutputScrollViewer.ScrollToHome();
        }

        private void InputGroupExpander_OnLoaded(object sender, RoutedEventArgs e)
        {
            var expander = sender as Expander;

            if (expander == null)
            {
                return;
            }

            // Every group expander except the one named in the last message is collapsed when it
            // loads, including all of them when no name has been stored. Header holds the group
            // name, so it is compared with that string.
            if (string.IsNullOrEmpty(this._currentOpeningExpanderInputGroup) || !expander.Header.Equals(this._currentOpeningExpanderInputGroup))
            {
                expander.IsExpanded = false;
                return;
            }

            expander.IsExpanded = true;
        }

        private void OutputGroupExpander_OnLoaded(object sender, RoutedEventArgs e)
        {
            var expander = sender as Expander;

            if (expander == null)
            {
                return;
            }

            // Same rule as for input groups, using the stored output group name.
            if (string.IsNullOrEmpty(this._currentOpeningExpanderOutputGroup) || !expander.Header.Equals(this._currentOpeningExpanderOutputGroup))
            {
                expander.IsExpanded = false;
                return;
            }

            expander.IsExpanded = true;
        }
    }
}
