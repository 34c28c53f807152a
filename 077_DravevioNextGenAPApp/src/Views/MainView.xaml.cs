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
using Dravevio.NextGenAP.App.Resources;
using Dravevio.NextGenAP.App.ViewModels;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Models;

using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;

using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.UserControls.MessageWindowServices;
using Core.Utils;

using Unity;
using Microsoft.Win32;

namespace Dravevio.NextGenAP.App.Views
{
	/// <summary>
	/// Interaction logic for MainView.xaml.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export(typeof(IView))]
	public partial class MainView : UserControl, IView, Dravevio.NextGenAP.Controls.IMainView, IDisposable
	{
		private MainViewModel mainViewModel;
        private string expandedInputGroupName = null;
        private string expandedOutputGroupName = null;
        private DriveAccessibility driveAccessibility = DriveAccessibility.Unlocked;
        private bool isActive;
        private bool hasFocus;
        #region Properties

        /// <summary>
        /// Event to get the information if the GUI module is changed.
        /// </summary>
        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        /// <summary>
        /// Disposes the view when it is read.
        /// </summary>
        Func<object> IView.Dispose
        {
            // Reading this property disposes the whole view as a side effect and always returns
            // null. Any code that merely inspects the getter ends the view's life.
            get
            {
                this.Dispose();
                return null;
            }

            // ReSharper disable once ValueParameterNotUsed
            set { }
        }

        /// <summary>
        /// Gets or sets the data context of the view.
        /// </summary>
        object IView.DataContext
        {
            get => this.DataContext;
            set => this.DataContext = value;
        }

        /// <summary>
        /// Gets or sets the flag whether the <see cref="UserControl"/> has focus.
        /// </summary>
        public bool HasFocus
        {
            get => this.hasFocus;
            set
            {
                this.hasFocus = value;

                // Losing focus leaves the helpers pointing at this view's hosts. Only gaining
                // focus re-registers them.
                if (this.hasFocus)
                {
                    // On focus this view's sequence host becomes the one the shared helpers act
                    // on. The diagram host prefers the active sequence state and falls back to the
                    // base program. If neither exists, the previous diagram host stays registered.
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
        }

		/// <summary>
		/// [COMMON.IV.037] If this view represents a module in the module list, the height and position is bound.        
		/// </summary>
		public bool IsActive {
            get => this.isActive;
            set
            {
                // RaiseActivityChanged compares the new value with the stored isActive, so it must
                // run before the field is updated. Dispatcher.Invoke is synchronous, so that order
                // still holds when the setter is called from another thread.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => this.RaiseActivityChanged(value)));
                }
                else
                {
                    this.RaiseActivityChanged(value);
                }

                // Stored only after the event is raised. Storing it first would make the change
                // check in RaiseActivityChanged see no difference and suppress the event.
                this.isActive = value;
            }
        }

        /// <summary>
        /// [COMMON.IV.046] GUI modules should publicly declare the module name (public property).        
        /// </summary>
        public string ModuleName
        {
            get => (string)LocalizationManager.Instance["MODULE_NAME"];
            // ReSharper disable once ValueParameterNotUsed
            set { }
        }

        /// <summary>
        /// Func for reconnection to datamodel
        /// </summary>
        public Func<object> ReconnectDataSource { get; set; }
		#endregion

		#region Constructor

		public MainView()
		{
			this.InitializeComponent();
			this.SetTooltipKeys();
            // The view model is built in code rather than resolved, so each view owns its own
            // instance and disposes it in Dispose.
            this.mainViewModel = new MainViewModel(this.SequenceHost, InstanceContainer.UnityContainer.Resolve<MessageWindowService>());

			this.DataContext = this.mainViewModel;

			// Input Items must be sorted, because of the Grouping by IoType
			if (this.InputsItemsControl.Items.GroupDescriptions != null)
			{
				// Grouping by DataType only shows contiguous groups if the items are also ordered
				// by DataType. The sort descriptions below provide that order.
				this.InputsItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription($"{nameof(this.mainViewModel.DiagramInputElements)}.{nameof(this.mainViewModel.DiagramInputElements.Element.DataType)}"));
			}

			// Ascending IsLinked puts unlinked items (false) before linked ones. DataType is the
			// secondary key, so grouping applies within each linked state.
			this.InputsItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramInputElements) + "." + "Element.IsLinked", ListSortDirection.Ascending));
			this.InputsItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramInputElements) + "." + "Element.DataType", ListSortDirection.Ascending));

			// Output Items must be sorted, because of the Grouping by IoType
			if (this.OutputItemsControl.Items.GroupDescriptions != null)
			{
				this.OutputItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription($"{nameof(this.mainViewModel.DiagramOutputElements)}.{nameof(this.mainViewModel.DiagramOutputElements.Element.DataType)}"));
			}

			this.OutputItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramOutputElements) + "." + "Element.IsLinked", ListSortDirection.Ascending));
			this.OutputItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramOutputElements) + "." + "Element.DataType", ListSortDirection.Ascending));

			// Block Items must be sorted, because of the Grouping by IoType
			if (this.BlockItemsControl.Items.GroupDescriptions != null)
			{
				// Blocks use the same grouping and sort paths as the inputs.
				this.BlockItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription($"{nameof(this.mainViewModel.DiagramInputElements)}.{nameof(this.mainViewModel.DiagramInputElements.Element.DataType)}"));
			}

			this.BlockItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramInputElements) + "." + "Element.IsLinked", ListSortDirection.Ascending));
			this.BlockItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramInputElements) + "." + "Element.DataType", ListSortDirection.Ascending));

			// StateTransition Items must be sorted, because of the Grouping by IoType
			if (this.StateTransitionOutputItemsControl.Items.GroupDescriptions != null)
			{
				// State transition outputs use the same grouping and sort paths as the diagram
				// outputs.
				this.StateTransitionOutputItemsControl.Items.GroupDescriptions.Add(new PropertyGroupDescription($"{nameof(this.mainViewModel.DiagramOutputElements)}.{nameof(this.mainViewModel.DiagramOutputElements.Element.DataType)}"));
			}

			this.StateTransitionOutputItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramOutputElements) + "." + "Element.IsLinked", ListSortDirection.Ascending));
			this.StateTransitionOutputItemsControl.Items.SortDescriptions.Add(new SortDescription(nameof(this.mainViewModel.DiagramOutputElements) + "." + "Element.DataType", ListSortDirection.Ascending));

			// Called before any ItemsSource is bound. It returns at once while the output list is
			// unbound, and later refreshes come from selection changes and
			// DiagramOutputListChangedMessage.
			this.RefreshUnusedOutputElements();

			// These subscriptions live until Dispose. Only the DiagramOutputListChangedMessage
			// subscription is also toggled by Loaded and Unloaded.
			Messager.Instance.Subscribe<DiagramOutputListChangedMessage>(this.OnDiagramOutputListChangedMessage);
			Messager.Instance.Subscribe<EnableUserInterfaceMessage>(this.OnEnableUserInterfaceMessage);
			Messager.Instance.Subscribe<DisableUserInterfaceMessage>(this.OnDisableUserInterfaceMessage);
			Messager.Instance.Subscribe<UpdateUserInterfaceMessage>(this.OnUpdateUserInterfaceMessage);
            Messager.Instance.Subscribe<SaveToFileMessage>(this.OnSaveToFileMessage);
			Messager.Instance.Subscribe<PathCalculationFailedMessage>(this.OnPathCalculationFailedMessage);
            Messager.Instance.Subscribe<ExpandInputExpanderMessage>(this.HandleExpandInputExpanderMessage);
			Messager.Instance.Subscribe<ExpandOutputExpanderMessage>(this.HandleExpandOutputExpanderMessage);
			Messager.Instance.Subscribe<DriveWritingLockMessage>(this.OnDriveWritingLockMessage);

			this.OutputItemsControl.DragEnter += this.OutputItemsControlDragEnter;
			this.OutputItemsControl.DragLeave += this.IoItemsControlDragLeave;
			// Drop shares the DragLeave handler, so hover highlights are cleared whether the drag
			// ends by leaving or by dropping.
			this.OutputItemsControl.Drop += this.IoItemsControlDragLeave;

			this.Loaded += this.MainView_Loaded;
			this.Unloaded += this.MainView_Unloaded;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Saves the backup file after the user confirmed the operation.
		/// </summary>
		public void SaveFile()
		{
			// Saving from this entry point is allowed only in the UserManager and Engineer work
			// modes. All other modes return silently.
			if (this.mainViewModel.WorkMode != ApWorkMode.UserManager && this.mainViewModel.WorkMode != ApWorkMode.Engineer)
			{
				return;
			}

			// Answering No cancels. Any other result, including closing the box, continues to the
			// save dialog.
			if (MessageBox.Show((string)LocalizationManager.Instance[this, ApplicationConstants.ApplicationWideMessageBoxAdministratorAuthenticationRequiredForThisOperationCaption], (string)LocalizationManager.Instance[this, ApplicationConstants.ModuleName], MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
			{
				return;
			}

			this.DownloadBackupFile();
		}

		
		/// <summary>
		/// [COMMON.IV.044] Implements this interface on the UI's main user control class.        
		/// </summary>
		public UserControl ToUserControl()
		{
			return this;
		}

		/// <summary>
		/// Disposes the control resources.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		/// <summary>
		/// Disposes the control resources (e.g. event handlers and the view model)
		/// </summary>
		private void Dispose()
		{
			if (this.OutputItemsControl != null)
			{
				this.OutputItemsControl.DragEnter -= this.OutputItemsControlDragEnter;
				this.OutputItemsControl.DragLeave -= this.IoItemsControlDragLeave;
				this.OutputItemsControl.Drop -= this.IoItemsControlDragLeave;
			}

			this.Loaded -= this.MainView_Loaded;
			this.Unloaded -= this.MainView_Unloaded;

			if (InstanceContainer.Localization != null)
			{
				InstanceContainer.Localization.LanguageChanging -= this.OnLanguageChanging;
			}

			this.UnsubscribeMessages();

			if (this.mainViewModel != null)
			{
				this.mainViewModel.CleanAll();
				this.mainViewModel.StopBackgroundWorkerForValueUpdates();
				this.mainViewModel.Dispose();
			}

			// Nulling the model makes a second Dispose skip the view model block. Handlers that
			// dereference mainViewModel must not run after this point.
			this.mainViewModel = null;
		}

		/// <summary>
		/// Unsubscribes all messages of the view and its view model.
		/// </summary>
		private void UnsubscribeMessages()
		{
			Messager.Instance.Unsubscribe<DiagramOutputListChangedMessage>(this.OnDiagramOutputListChangedMessage);
			Messager.Instance.Unsubscribe<EnableUserInterfaceMessage>(this.OnEnableUserInterfaceMessage);
			Messager.Instance.Unsubscribe<DisableUserInterfaceMessage>(this.OnDisableUserInterfaceMessage);
			Messager.Instance.Unsubscribe<UpdateUserInterfaceMessage>(this.OnUpdateUserInterfaceMessage);
            Messager.Instance.Unsubscribe<SaveToFileMessage>(this.OnSaveToFileMessage);
			Messager.Instance.Unsubscribe<PathCalculationFailedMessage>(this.OnPathCalculationFailedMessage);
            Messager.Instance.Unsubscribe<ExpandInputExpanderMessage>(this.HandleExpandInputExpanderMessage);
			Messager.Instance.Unsubscribe<ExpandOutputExpanderMessage>(this.HandleExpandOutputExpanderMessage);
			Messager.Instance.Unsubscribe<DriveWritingLockMessage>(this.OnDriveWritingLockMessage);

			if (this.mainViewModel != null)
			{
				this.mainViewModel.UnsubscribeMessages();
			}
		}

		/// <summary>
		/// Raises <see cref="ActivityChanged"/> if the activity differs from the current one.
		/// </summary>
		/// <param name="value">The new activity.</param>
		private void RaiseActivityChanged(bool value)
		{
			// Raised only when there is a subscriber and the value really changes against the
			// stored state. Setting the same value twice raises nothing.
			if (this.ActivityChanged != null && this.isActive != value)
			{
				this.ActivityChanged((object)this, new ContentActiveEventArgs { IsActive = value });
			}
		}

		#region Event Handling

		#region DragDrop

		/// <summary>
		/// Handles the DragEnter event of the OutputItemsControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Instance containing the event data.</param>
		private void OutputItemsControlDragEnter(object sender, DragEventArgs e)
		{
			// Only drags that carry an IoElementDropInfo wrapping a BaseIoElement are considered.
			// Other drag data leaves the outputs untouched.
			if (!(e.Data.GetData(typeof(BaseElementDropInfo)) is IoElementDropInfo ioDropInfo) ||
				!(ioDropInfo.Element is BaseIoElement ioElement))
			{
				return;
			}

			var position = e.GetPosition(this.OutputItemsControl);
			// The view model resolves which diagram output lies under the pointer. Both the return
			// value and the out element must be non-null before it is highlighted.
			if (this.mainViewModel.GetDiagramOutput(this.OutputItemsControl, ioElement, position, out var diagramOutputElement) == null ||
				diagramOutputElement == null)
			{
				return;
			}

			diagramOutputElement.IsHovered = true;
		}

		/// <summary>
		/// Handles the DragLeave and Drop events of the OutputItemsControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Instance containing the event data.</param>
		private void IoItemsControlDragLeave(object sender, DragEventArgs e)
		{
			if (!(e.Data.GetData(typeof(BaseElementDropInfo)) is IoElementDropInfo ioDropInfo) ||
				!(ioDropInfo.Element is BaseIoElement ioElement))
			{
				return;
			}

			var position = e.GetPosition(this.OutputItemsControl);

			// Every output's hover flag is cleared first, so no stale highlight survives even if
			// the pointer position no longer maps to the output that was highlighted.
			foreach (var item in this.OutputItemsControl.Items)
			{
				if (!(item is DiagramOutputElementViewModel diagramOutput))
				{
					continue;
				}

				diagramOutput.IsHovered = false;
			}

			// The output under the pointer is then cleared explicitly. This covers an element that
			// is not one of the listed items.
			if (this.mainViewModel.GetDiagramOutput(this.OutputItemsControl, ioElement, position, out var diagramOutputElement) != null &&
				diagramOutputElement != null)
			{
				diagramOutputElement.IsHovered = false;
			}
		}

		#endregion

		/// <summary>
		/// occurs when the scollviewer's inner scrollviewer has scrolled
		/// </summary>
		/// <param name="sender">this programs scrollviewer instance</param>
		/// <param name="e">EventArg</param>
		private void DiagramHostScrollViewerOfSelectedState_OnScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Shared by both diagram scroll viewers. It acts only when the layout is ScrollViewer,
			// then ContentPresenter, then DiagramHost. A holder with no content does nothing.
			if (!(sender is ScrollViewer senderScrollViewer) || !(senderScrollViewer.Content is ContentPresenter senderContentPresenter) || !(senderContentPresenter.Content is DiagramHost diagramHost))
			{
				return;
			}

			// The canvas button adorner is repositioned so it follows the scrolled diagram.
			CanvasButtonsAdorner.Refresh(diagramHost);
		}

        private void BaseProgramDiagramHostScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The base program viewer has the same ScrollViewer, ContentPresenter and DiagramHost
            // layout, so the state handler is reused.
            this.DiagramHostScrollViewerOfSelectedState_OnScrollChanged(sender, e);
        }

        /// <summary>
        /// Handles the selection change of the sequence host.
        /// </summary>
        /// <param name="sender">The source UI element</param>
        /// <param name="e">The event arguments</param>
        private void SequenceHost_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the selected state changes which state transition outputs count as used.
            this.RefreshUnusedOutputElements();
        }

        /// <summary>
        /// Action on the 'Open' button.
        /// Opens a program file.
        /// </summary>
        /// <param name="sender">The source UI element</param>
        /// <param name="e">The event arguments</param>
        private void OpenButtonOnClick(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
			{
				DefaultExt = ApplicationConstants.DefaultProjectFileExtension,
				Filter = ApplicationConstants.ProjectFileFilter,
				Multiselect = false
			};

			// The main window is passed as owner so the dialog is modal to it. A null result
			// (cancel) opens nothing.
			var dialogResult = fileDialog.ShowDialog(Application.Current.MainWindow);
			if (dialogResult == true)
			{
				((MainViewModel)this.DataContext).OpenDiagramBinaryCommand.Execute(fileDialog.FileName);
			}
		}

		/// <summary>
		/// Action on the 'Save' button.
		/// Saves the backup file.
		/// </summary>
		/// <param name="sender">The source UI element</param>
		/// <param name="e">The event arguments</param>
		private void SaveButtonOnClick(object sender, RoutedEventArgs e)
		{
			this.DownloadBackupFile();
		}

        /// <summary>
        /// Downloads the backup file.
        /// </summary>
        private void DownloadBackupFile()
        {
            // The date text is needed only for the default file name when the drive has no name.
            // Each character listed in IllegalFileCharactersForBackup is replaced by '_' so the
            // date can appear in a file name.
            var now = DateTime.Now;
            var newDateTimeParam = new StringBuilder(now.ToShortDateString());

            for (var i = 0; i < ApplicationConstants.IllegalFileCharactersForBackup.Length; i++)
            {
                var illegalCharacterInFile = ApplicationConstants.IllegalFileCharactersForBackup[i];
                newDateTimeParam = newDateTimeParam.Replace(illegalCharacterInFile, '_');
            }

            // A named drive uses its name as the suggested file name. The date-based default
            // applies only when DriveName is null.
            var fileName = this.mainViewModel.DriveSettings.DriveName;
            if (fileName == null)
            {
                // The formatted default has the first and third configured characters both
                // replaced by the second one.
                fileName = string.Format(ApplicationConstants.BackupFileDefaultPathAndFileNameString, newDateTimeParam)
                    .Replace(ApplicationConstants.BackupFileDefaultPathAndFileNameStringCharacter1, ApplicationConstants.BackupFileDefaultPathAndFileNameStringCharacter2)
                    .Replace(ApplicationConstants.BackupFileDefaultPathAndFileNameStringCharacter3, ApplicationConstants.BackupFileDefaultPathAndFileNameStringCharacter2);
            }

            var fileDialog = new SaveFileDialog
			{
				DefaultExt = ApplicationConstants.DefaultProjectFileExtension,
				Filter = ApplicationConstants.ProjectFileFilter,
				FileName = fileName
			};

			var dialogResult = fileDialog.ShowDialog(Application.Current.MainWindow);
			// Only a confirmed dialog (true) saves. Cancel or null skips the save command.
			if (dialogResult == true)
			{
				((MainViewModel)this.DataContext).SaveToZipCommand.Execute(fileDialog.FileName);
			}
		}

		/// <summary>
		/// Action on the 'Import blocks' button.
		/// Imports blocks from a file.
		/// </summary>
		/// <param name="sender">The source UI element</param>
		/// <param name="e">The event arguments</param>
		private void ImportBlocksButtonOnClick(object sender, RoutedEventArgs e)
		{
			var fileDialog = new OpenFileDialog
			{
				Filter = ApplicationConstants.ProjectFileFilter
			};

			// Unlike Open and Save, this dialog is shown without an owner window.
			var dialogResult = fileDialog.ShowDialog();

			// GetValueOrDefault treats a null result the same as cancel.
			if (!dialogResult.GetValueOrDefault())
			{
				return;
			}

			((MainViewModel)this.DataContext).ImportBlocksCommand.Execute(fileDialog.FileName);
		}

		private void BlockScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (!(sender is ScrollViewer senderScrollViewer))
			{
				return;
			}

			// Wheel up scrolls left and wheel down scrolls right, three lines per notch. A Delta
			// of exactly zero counts as right.
			if (e.Delta > 0)
			{
				senderScrollViewer.LineLeft();
				senderScrollViewer.LineLeft();
				senderScrollViewer.LineLeft();
			}
			else
			{
				senderScrollViewer.LineRight();
				senderScrollViewer.LineRight();
				senderScrollViewer.LineRight();
			}

			// Marked handled so the wheel does not also scroll an enclosing vertical scroller.
			e.Handled = true;
		}

		private void BaseProgramExpander_OnExpanded(object sender, RoutedEventArgs e)
		{
			if (this.mainViewModel == null || this.mainViewModel.SequenceHost == null)
			{
				return;
			}

			// Expanding the base program section makes the base program state the current base
			// state.
			this.mainViewModel.BaseState = this.mainViewModel.SequenceHost.BaseProgramSequenceState;
		}

		private void SequenceProgramExpander_OnExpanded(object sender, RoutedEventArgs e)
		{
			if (this.mainViewModel != null && this.mainViewModel.SequenceHost != null)
			{
				// Expanding the sequence section selects the first sequence state. With no states,
				// the selection becomes null.
				this.mainViewModel.SelectedSequenceState = this.mainViewModel.SequenceHost.Items.OfType<SequenceStateElement>().FirstOrDefault();
			}
		}

		/// <summary>
		/// Called when the view is sized; remeasures the sequence host and its diagram hosts.
		/// </summary>
		/// <param name="sender">the main view</param>
		/// <param name="e">Containing information wether the size has changed, etc.</param>
		private void RootControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Runs on every size change of the whole view. All hosts are remeasured so diagrams
			// adapt to the new space.
			var sequenceHost = this.mainViewModel.SequenceHost;

			if (sequenceHost == null)
			{
				return;
			}

			sequenceHost.InvalidateMeasure();

			if (sequenceHost.BaseProgramSequenceState != null && sequenceHost.BaseProgramSequenceState.DiagramHost != null)
			{
				sequenceHost.BaseProgramSequenceState.DiagramHost.InvalidateMeasure();
			}

			// States without a diagram host are skipped. All others are remeasured, not just the
			// active one.
			foreach (var sequenceState in sequenceHost.GetSequenceStates())
			{
				if (sequenceState.DiagramHost == null)
				{
					continue;
				}

				sequenceState.DiagramHost.InvalidateMeasure();
			}

			var selectedState = this.mainViewModel.ActiveSequenceState;

			if (selectedState != null)
			{
				// The active state is redrawn because its visual depends on the new layout.
				selectedState.InvalidateVisual();
			}
		}

		/// <summary>
		/// Called when the sequence host is sized
		/// </summary>
		/// <param name="sender">the sequence host</param>
		/// <param name="e">Containing information wether the size has changed, etc.</param>
		private void SequenceHost_OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The active state is redrawn whenever the sequence host itself resizes, even if the
			// whole view did not.
			var selectedState = this.mainViewModel.ActiveSequenceState;

			if (selectedState != null)
			{
				selectedState.InvalidateVisual();
			}
		}

		/// <summary>
		/// Handles the OnEnableUserInterfaceMessage event of the MainView.
		/// </summary>
		/// <param name="message">The <see cref="EnableUserInterfaceMessage" /> instance containing the event data.</param>
		private void OnEnableUserInterfaceMessage(EnableUserInterfaceMessage message)
		{
			// Several drives can share the messenger. Messages for any other channel or drive node
			// are ignored by this view.
			if (!this.mainViewModel.IsCorrectDevice(message.Channel, message.DriveNode))
			{
				return;
			}

			// Enabling touches the item lists and diagram holders. The toolbar buttons are left
			// unchanged here.
			this.InputsItemsControl.IsEnabled = true;
			this.OutputItemsControl.IsEnabled = true;
			this.StateTransitionOutputItemsControl.IsEnabled = true;
			this.BlockItemsControl.IsEnabled = true;
			this.BaseProgramDiagramHostHolder.IsEnabled = true;
			this.SequenceProgramDiagramHostHolder.IsEnabled = true;
		}

		/// <summary>
		/// Handles the OnDisableUserInterfaceMessage event of the MainView.
		/// </summary>
		/// <param name="message">The <see cref="DisableUserInterfaceMessage" /> instance containing the event data.</param>
		private void OnDisableUserInterfaceMessage(DisableUserInterfaceMessage message)
		{
			if (!this.mainViewModel.IsCorrectDevice(message.Channel, message.DriveNode))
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

		/// <summary>
		/// Handles the OnUpdateUserInterfaceMessage event of the MainView.
		/// </summary>
		/// <param name="message">The <see cref="UpdateUserInterfaceMessage" /> instance containing the event data.</param>
		private void OnUpdateUserInterfaceMessage(UpdateUserInterfaceMessage message)
		{
			if (!this.mainViewModel.IsCorrectDevice(message.Channel, message.DriveNode))
			{
				return;
			}

			// In edit or demo mode the editing tools are shown and Run is hidden. Otherwise only
			// Run and Save remain. Save is visible in both modes, and ImportBlocks is never
			// changed here.
			if (message.IsEditOrDemoMode)
			{
                this.UndoButton.Visibility = Visibility.Visible;
                this.RedoButton.Visibility = Visibility.Visible;
                this.OpenButton.Visibility = Visibility.Visible;
                this.SaveButton.Visibility = Visibility.Visible;
                this.RestoreButton.Visibility = Visibility.Visible;
                this.RunProgramButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.RunProgramButton.Visibility = Visibility.Visible;
                this.SaveButton.Visibility = Visibility.Visible;
                this.UndoButton.Visibility = Visibility.Collapsed;
                this.RedoButton.Visibility = Visibility.Collapsed;
                this.OpenButton.Visibility = Visibility.Collapsed;
                this.RestoreButton.Visibility = Visibility.Collapsed;
            }
		}

		/// <summary>
		/// Shows import block button
		/// </summary>
		public void ShowImportBlocksButton()
		{
            this.ImportBlocksButton.Visibility = Visibility.Visible;
			// The import button is shown only through this call, which also switches the view
			// model to standalone mode.
			this.mainViewModel.StandaloneApp = true;
		}

        /// <summary>
        /// Handle the user interface language event.
        /// </summary>
        /// <param name="sender">The source UI element</param>
        /// <param name="e">The event arguments</param>
        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
            this.SetTooltipKeys();
        }

        /// <summary>
        /// Records the drive's lock state for this drive only and refreshes the texts that depend
        /// on it.
        /// </summary>
        private void OnDriveWritingLockMessage(DriveWritingLockMessage message)
        {
			if (!this.mainViewModel.IsCorrectDevice(message.Channel, message.DriveNode))
			{
                return;
			}

			this.driveAccessibility = message.Accessibility;
			// The message may arrive off the UI thread, so the tooltip update is marshalled to the
			// dispatcher.
			ThreadUtil.ExecuteInUiThread(this.SetTooltipKeys, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Sets the localized tool tips, texts and headers.
        /// </summary>
        private void SetTooltipKeys()
        {
            // Without a localization service no text is set, so labels keep their XAML defaults.
            if (InstanceContainer.Localization == null)
            {
                return;
            }

            // DriveAccessibility converts to bool. When true, Run and Restore get their normal
            // tooltips. Otherwise both show the accessibility description, which explains why the
            // drive is not writable.
            if ((bool)this.driveAccessibility)
            {
                this.RunProgramButton.ToolTip = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.RunProgramToolTip);
                this.RestoreButton.ToolTip = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.RestoreToolTip);
            }
            else
            {
                this.RunProgramButton.ToolTip = this.driveAccessibility.Description;
                this.RestoreButton.ToolTip = this.driveAccessibility.Description;
            }

            // The remaining labels do not depend on drive access and are refreshed on every
            // language change.
            this.OpenButton.ToolTip = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.LoadProgramToolTip);
            this.ImportBlocksButton.ToolTip = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.ImportBlocksToolTip);
            this.RedoButton.ToolTip = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.RedoToolTip);
            this.UndoButton.ToolTip = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.UndoToolTip);
            this.SaveButton.ToolTip = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.SaveToolTip);
            this.OnPcTab.Content = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.OnPcToolTip);
            this.DownloadButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.DownloadToolTip);
            this.EditButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.EditBlocksToolTip);
            this.ImportBlocksButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.ImportBlocksToolTip);
            this.InDriveTab.Content = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.InDriveToolTip);
            this.OpenButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.LoadProgramToolTip);
            this.RedoButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.RedoToolTip);
            this.RestoreButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.RestoreToolTip);
            this.RunProgramButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.RunProgramToolTip);
            this.SaveButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.SaveToolTip);
            this.UndoButtonTextBlock.Text = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.UndoToolTip);
            this.OutputExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.OutputsHeaderString);
            this.InspectorExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.InspectorHeaderString);
            this.BaseProgramExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.BaseProgramHeaderString);
            this.InputExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.InputsHeaderString);
            this.SequenceProgramExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.SequenceProgramHeaderString);
            this.BlockExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.BlockHeaderString);
            this.SequenceStateExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.SequenceStateHeaderString);
            this.ToolbarExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.ToolbarHeaderString);
            this.StateOutputExpander.Header = InstanceContainer.Localization.GetTranslation(this, ApplicationConstants.StateOutputsHeaderString);
        }

		/// <summary>
		/// Handles the Loaded event of the MainView.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Instance containing the event data.</param>
		private void MainView_Loaded(object sender, RoutedEventArgs e)
		{
			if (InstanceContainer.Localization != null)
			{
				InstanceContainer.Localization.LanguageChanging += this.OnLanguageChanging;
			}

			// The constructor has already subscribed, and Loaded can fire again after each
			// Unloaded. Unsubscribing first keeps exactly one subscription.
			Messager.Instance.Unsubscribe<DiagramOutputListChangedMessage>(this.OnDiagramOutputListChangedMessage);
			Messager.Instance.Subscribe<DiagramOutputListChangedMessage>(this.OnDiagramOutputListChangedMessage);
		}

		/// <summary>
		/// Instance container unsubscribe from language event
		/// </summary>
		/// <param name="sender">the main view</param>
		/// <param name="e">the routed event args</param>
		private void MainView_Unloaded(object sender, RoutedEventArgs e)
		{
			// Only the output list message and the language event are dropped while unloaded. All
			// other subscriptions persist until Dispose.
			Messager.Instance.Unsubscribe<DiagramOutputListChangedMessage>(this.OnDiagramOutputListChangedMessage);

			if (InstanceContainer.Localization != null)
			{
				InstanceContainer.Localization.LanguageChanging -= this.OnLanguageChanging;
			}
		}

        private void OnPathCalculationFailedMessage(PathCalculationFailedMessage c)
        {
            // A null message, a missing sequence host or a message for another drive is ignored.
            if (c == null || this.SequenceHost == null || !this.mainViewModel.IsCorrectDevice(c.Channel, c.DriveNode))
            {
                return;
            }

            // The failed connection is searched among the sequence states' diagrams first. The
            // first match shows the warning once and stops.
            foreach (var path in this.SequenceHost.GetSequenceStates())
            {
                if (path.DiagramHost == null || c.ConnectionHost == null)
                {
                    continue;
                }

                if (path.DiagramHost.Equals(c.ConnectionHost))
                {
                    MessageBox.Show((string)LocalizationManager.Instance[this, ApplicationConstants.InvalidConnection]);
                    return;
                }
            }

            // The base program diagram is checked only when no sequence state matched. A failure
            // in any other host shows nothing.
            var baseState = this.SequenceHost.BaseProgramSequenceState;

            if (baseState == null || baseState.DiagramHost == null || c.ConnectionHost == null)
            {
                return;
            }

            if (baseState.DiagramHost.Equals(c.ConnectionHost))
            {
                MessageBox.Show((string)LocalizationManager.Instance[this, ApplicationConstants.InvalidConnection]);
            }
        }

		/// <summary>
		/// Collapses all other input group expanders when one is expanded.
		/// </summary>
		/// <param name="sender">the input expander</param>
		/// <param name="e">the routed event arguments</param>
		private void InputExpander_OnExpanded(object sender, RoutedEventArgs e)
		{
			// Expanded bubbles up from the group expanders inside the list. Only events coming
			// through the ItemsControl are handled, so expanding the outer section does not
			// collapse its groups.
			if (!(e.Source is ItemsControl))
			{
				return;
			}

			var allExpanders = this.InputExpander.GetAllVisualChildrenOfType<Expander>();

			if (allExpanders == null)
			{
				return;
			}

			// Accordion behaviour: every expander under the input section except the one just
			// opened is collapsed.
			foreach (var expander in allExpanders)
			{
				if (expander.Equals(e.OriginalSource))
				{
					continue;
				}

				expander.IsExpanded = false;
			}
		}

		/// <summary>
		/// Collapses all other output group expanders when one is expanded.
		/// </summary>
		/// <param name="sender">the output expander</param>
		/// <param name="e">the routed event arguments</param>
		private void OutputExpander_OnExpanded(object sender, RoutedEventArgs e)
		{
			// Same accordion rule as the inputs. Only group expanders raised through the
			// ItemsControl count.
			if (!(e.Source is ItemsControl))
			{
				return;
			}

			var allExpanders = this.OutputExpander.GetAllVisualChildrenOfType<Expander>();

			if (allExpanders == null)
			{
				return;
			}

			foreach (var expander in allExpanders)
			{
				if (expander.Equals(e.OriginalSource))
				{
					continue;
				}

				expander.IsExpanded = false;
			}
		}

		/// <summary>
		/// Expands an input group expander only if it shows the requested input group.
		/// </summary>
		/// <param name="sender">the group expander</param>
		/// <param name="e">the routed event arguments</param>
		private void InputGroupExpander_OnLoaded(object sender, RoutedEventArgs e)
		{
			if (!(sender is Expander expander))
			{
				return;
			}

			// Group expanders are recreated as groups are regenerated. On load a group opens only
			// if its header equals the requested name, so a null or empty name leaves every group
			// closed.
			expander.IsExpanded = !string.IsNullOrEmpty(this.expandedInputGroupName) && expander.Header.Equals(this.expandedInputGroupName);
		}

		/// <summary>
		/// Expands an output group expander only if it shows the requested output group.
		/// </summary>
		/// <param name="sender">the group expander</param>
		/// <param name="e">the routed event arguments</param>
		private void OutputGroupExpander_OnLoaded(object sender, RoutedEventArgs e)
		{
			if (!(sender is Expander expander))
			{
				return;
			}

			// Same rule for outputs. Header is the group name, which is the DataType value.
			expander.IsExpanded = !string.IsNullOrEmpty(this.expandedOutputGroupName) && expander.Header.Equals(this.expandedOutputGroupName);
		}

		/// <summary>
		/// Refreshes the diagram outputs which are used in the diagrams.
		/// </summary>
		private void RefreshUnusedOutputElements()
		{
			// Until the output list is bound there is nothing to mark.
			if (this.OutputItemsControl.ItemsSource == null)
			{
				return;
			}

			//Gets all diagram outputs except the parameter outputs
			var allElements = new List<DiagramOutputElementViewModel>();
			foreach (var item in this.OutputItemsControl.ItemsSource)
            {
                if (!(item is DiagramOutputElementViewModel diagramOutput))
                {
                    continue;
                }

                // An exact type comparison excludes only these two parameter output types. Derived
                // types would still be included.
                var elementType = diagramOutput.Element.GetType();
                if (elementType == typeof(ParameterBooleanDiagramOutput) || elementType == typeof(ParameterNumericDiagramOutput))
                {
                    continue;
                }

                allElements.Add(diagramOutput);
            }

			//Adds the state transition outputs
			if (this.StateTransitionOutputItemsControl != null)
			{
				foreach (var item in this.StateTransitionOutputItemsControl.ItemsSource)
				{
					if (!(item is DiagramOutputElementViewModel parameterDiagramOutputs))
					{
						continue;
					}

					allElements.Add(parameterDiagramOutputs);
				}
			}

			// Without a base program diagram, every collected output, including the state
			// transition outputs, is marked unused.
			if (this.BaseProgramDiagramHostHolder.Content == null)
			{
				allElements.ForEach(x => x.IsUsed = false);
				return;
			}

			var currentRunModeDiagramHost = (DiagramHost)this.BaseProgramDiagramHostHolder.Content;

			var usedOutputs = currentRunModeDiagramHost.GetAllDiagramOutputElements().ToList();
			// Usage is matched by DisplayName. Any used output with the same display name marks
			// the entry as used.
			allElements.ForEach(x => x.IsUsed = usedOutputs.Any(usedOutput => usedOutput.DisplayName == x.DisplayName));

			// With no active state only the base program usage applies.
			if (this.SequenceHost == null || this.SequenceHost.ActiveSequenceState == null)
			{
				return;
			}

			var activeState = this.SequenceHost.ActiveSequenceState;

			// For a state with Order above zero, only transition outputs belonging to that state
			// are forced to used. For Order zero or below, every transition output counts as used.
			if (activeState.Order > 0)
			{
				foreach (var diagramOutput in allElements)
				{
					if (!(diagramOutput.Element is StateTransitionDiagramOutput stateTransition))
					{
						continue;
					}

					if (!stateTransition.ParentState.Equals(activeState))
					{
						continue;
					}

					diagramOutput.IsUsed = true;
				}
			}
			else
			{
				foreach (var diagramOutput in allElements)
				{
					if (!(diagramOutput.Element is StateTransitionDiagramOutput))
					{
						continue;
					}

					diagramOutput.IsUsed = true;
				}
			}
		}

		#region NotificationHandling

		/// <summary>
		/// Handles the expand output expander message.
		/// </summary>
		/// <param name="c">The message.</param>
		private void HandleExpandOutputExpanderMessage(ExpandOutputExpanderMessage c)
		{
			if (!this.mainViewModel.IsCorrectDevice(c.Channel, c.DriveNode))
            {
                return;
			}

			// The name is stored and applied when the group expanders load. Scrolling to the top
			// brings the groups back into view.
			this.expandedOutputGroupName = c.OutputGroupName;
			this.OutputScrollViewer.ScrollToHome();
		}

		/// <summary>
		/// Handles the expand input expander message.
		/// </summary>
		/// <param name="c">The message.</param>
		private void HandleExpandInputExpanderMessage(ExpandInputExpanderMessage c)
		{
			if (!this.mainViewModel.IsCorrectDevice(c.Channel, c.DriveNode))
			{
				return;
			}

            // Same as outputs. Expansion happens later in InputGroupExpander_OnLoaded.
            this.expandedInputGroupName = c.InputGroupName;
			this.InputScrollViewer.ScrollToHome();
		}

		/// <summary>
		/// Handles the save to file message.
		/// </summary>
		/// <param name="c">The message.</param>
		private void OnSaveToFileMessage(SaveToFileMessage c)
		{
			if (!this.mainViewModel.IsCorrectDevice(c.Channel, c.DriveNode))
			{
				return;
			}

			// Unlike SaveFile, this path skips the work mode check and the confirmation prompt.
			this.DownloadBackupFile();
		}

		/// <summary>
		/// Handles the OnDiagramOutputListChanged event of the MainView.
		/// </summary>
		/// <param name="c">The <see cref="DiagramOutputListChangedMessage"/> instance containing the event data.</param>
		private void OnDiagramOutputListChangedMessage(DiagramOutputListChangedMessage c)
		{
			// The message carries no drive filter, so every loaded view refreshes its used flags.
			this.RefreshUnusedOutputElements();
		}

		#endregion
		#endregion
		#endregion
	}
}
