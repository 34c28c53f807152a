/*
 * Sets up and tears down the main view model: the constructor fills in defaults, wires commands,
 * subscribes handlers on the shared Messager and prepares a cancellable background worker. The
 * sequence-state and block-count message handlers act only when IsCorrectDevice accepts the
 * message's channel and drive node. SequenceStatesChanged rebuilds the list of state-transition
 * outputs from the states it receives. UpdateBlockCounter adds up the blocks in every sequence
 * state's diagram and compares the total with internalMaxBlockCount to set the indicator's
 * visibility, color and exceeded flag. Dispose detaches and cancels the background worker, and
 * UnsubscribeMessages removes the message handlers as a separate call.
 */
using Dravevio.NextGenAP.App.Extensions;
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Localization;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dravevio.NextGenAP.App.ViewModels {

  /// <summary>
  /// The main view model.
  /// </summary>
  /// <seealso cref="Dravevio.NextGenAP.Core.Models.ProgressViewModel" />
  /// <seealso cref="Core.Lib.Interface.IPrintable" />
  public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters {

    /// <summary>
    /// Initializes a new instance of the <see cref="MainViewModel"/> class.
    /// </summary>
    public MainViewModel(SequenceHost sequenceHost, IMessageWindowService messageWindowService) {
      FSKg5WujUq = string.Empty;
      BJUg1bA5WK = true;

      blocksFilePath = "COMMON_CC_ENABLE";
      programFilePath = "APP_DIAGRAM_CONTROLS_PROGRAM_CHANNEL";
      NY0gS6BdiX = "APP_MAIN_WINDOWS_MAINVIEWMODEL_IN_ERROR";

      driveAccessibility = DriveAccessibility.Unlocked;

      this.messageWindowService = messageWindowService;

      var assembly = typeof(MainViewModel).Assembly;
      ViewDialogFactory.AddAdditionalAssembyToCatalog(assembly);

      InitializeCommands();

      AvailableBlocks = new ObservableCollection<GroupedElementViewModel>();
      // Every add, remove or reset of AvailableBlocks calls OnSaveToZipCommand_CanExecuteChanged,
      // so InitializeCommands runs before this handler is attached.
      AvailableBlocks.CollectionChanged += OnSaveToZipCommand_CanExecuteChanged;

      SequenceHost = sequenceHost;
      // SequenceHost is assigned before OnSequenceHostLoaded receives it, so the property already
      // holds the host when the load handler runs.
      OnSequenceHostLoaded(SequenceHost);

      DriveSettings = new DriveSettings();
      DriveSettings.IsDefault = true;

      _driveProgramMetadata = new ProgramMetadata();

      // The inputs, outputs and states start from empty sequences, and the state-transition
      // outputs start as an empty collection that SequenceStatesChanged fills in later.
      InitializeAvailableInputs(Enumerable.Empty<BaseBlockIoElement>());
      InitializeAvailableOutputs(Enumerable.Empty<BaseDiagramOutputElement>());
      InitializeAvailableStates(Enumerable.Empty<SequenceStateElement>());

      AvailableStateTransitionOutputs = new ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>>();

      // Builds a flow document that holds one paragraph with the localized text for the given key
      // and stores it in nqXgmlc7LU.
      var paragraph = new Paragraph();
      var documentText = (string)LocalizationManager.Instance["APP_MAIN_WINDOWS_MAINVIEWMODEL_DOCUMENT_TEXT"];
      paragraph.Inlines.Add(documentText);

      nqXgmlc7LU = new FlowDocument(paragraph);

      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<SelectedElementDocumentChangedMessage>(OnSelectedElementDocumentChanged);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<FetchDraggedElementMessage>(FetchDraggedElement);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<FetchDiagramOutputFromShelfMessage>(FetchDiagramOutputFromShelf);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<UpdateBlockCountIndicatorMessage>(UpdateMaxBlockCountIndicator);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<SequenceStatesChangedMessage>(SequenceStatesChanged);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<IsMaximizedChangedMessage>(OnIsMaximizedChanged);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<DeleteSequenceStateRequestMessage>(DeleteSequenceStateRequest);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<ValueUpdatesMessage>(OnProcessValuesResultReceived);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<DiagramLoadFinishedMessage>(DiagramLoadFinished);

      RegisterEventListeners();

      WorkMode = ApWorkMode.Configuration;

      ExecuteStateChangedCommands();

      backgroundWorker = new BackgroundWorker();

      backgroundWorker.DoWork += _backgroundWorkerForValueUpdates_DoWork;
      // When a run finishes, its RunWorkerCompleted event goes to GetDefaultConstantsValue.
      backgroundWorker.RunWorkerCompleted += GetDefaultConstantsValue;

      // BackgroundWorker.CancelAsync throws InvalidOperationException unless
      // WorkerSupportsCancellation is true, so this setting is what lets Dispose cancel the
      // worker.
      backgroundWorker.WorkerSupportsCancellation = true;

      // The counter is computed once here so the indicator matches the host's initial contents
      // before any UpdateBlockCountIndicatorMessage arrives.
      UpdateBlockCounter();
    }

    /// <inheritdoc />
    public override void Dispose() {
      if (backgroundWorker != null) {
        // The handlers are detached before cancelling, so a run that completes later does not call
        // GetDefaultConstantsValue on a disposed instance.
        backgroundWorker.DoWork -= _backgroundWorkerForValueUpdates_DoWork;
        backgroundWorker.RunWorkerCompleted -= GetDefaultConstantsValue;

        backgroundWorker.CancelAsync();

        // Clearing the field means a second call to Dispose skips this block.
        backgroundWorker = null;
      }

      base.Dispose();
    }

    public void UnsubscribeMessages() {
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<DiagramLoadFinishedMessage>(DiagramLoadFinished);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<FetchDraggedElementMessage>(FetchDraggedElement);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<DeleteSequenceStateRequestMessage>(DeleteSequenceStateRequest);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<UpdateBlockCountIndicatorMessage>(UpdateMaxBlockCountIndicator);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<SelectedElementDocumentChangedMessage>(OnSelectedElementDocumentChanged);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<SequenceStatesChangedMessage>(SequenceStatesChanged);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<ValueUpdatesMessage>(OnProcessValuesResultReceived);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<FetchDiagramOutputFromShelfMessage>(FetchDiagramOutputFromShelf);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<SequenceHostContextChangedMessage>(OnSequenceHostContextChanged);
      Dravevio.Tools.Common.Messaging.Messager.Instance.Unsubscribe<IsMaximizedChangedMessage>(OnIsMaximizedChanged);
    }

    private void DiagramLoadFinished(DiagramLoadFinishedMessage c) {
      // Raising the change notification makes bindings read SelectedElementDocument again after a
      // diagram has loaded.
      this.OnPropertyChanged(nameof(this.SelectedElementDocument));
    }

    private void SequenceStatesChanged(SequenceStatesChangedMessage c) {
      // Messages meant for another channel or drive node are ignored.
      if (!IsCorrectDevice(c.Channel, c.DriveNode)) {
        return;
      }

      var states = new List<StateTransitionDiagramOutput>();

      foreach (SequenceStateElement element in c.States) {
        var state = new StateTransitionDiagramOutput();
        state.ParentState = element;

        states.Add(state);
      }

      // The existing collection is cleared in place rather than replaced, so bindings keep the
      // same instance; if the message has no states, the list ends up empty.
      if (AvailableStateTransitionOutputs != null) {
        AvailableStateTransitionOutputs.Clear();
      } else {
        AvailableStateTransitionOutputs = new ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>>();
      }

      // Each state is wrapped as a StateTransitionDiagramOutput whose ParentState is that state,
      // and then as a DiagramOutputElementViewModel.
      AvailableStateTransitionOutputs.AddRange(states.Select(a => new DiagramOutputElementViewModel(a)));
    }

    /// <summary>
    /// Updates the block counter, from the received message.
    /// </summary>
    /// <param name="c">The UpdateBlockCountIndicatorMessage.</param>
    private void UpdateMaxBlockCountIndicator(UpdateBlockCountIndicatorMessage c) {
      if (!IsCorrectDevice(c.Channel, c.DriveNode)) {
        return;
      }

      UpdateBlockCounter();
    }

    /// <summary>
    /// The flag and the hidden visibility are reset first. A limit of zero or less leaves the
    /// indicator hidden and returns without updating the counts, the download button state or the
    /// commands. A missing host leaves the indicator visible with its earlier counts.
    /// </summary>
    private void UpdateBlockCounter() {
      Brush blockColor = null;

      blockCountExceeded = false;
      BlockCountIndicatorVisibility = Visibility.Hidden;

      if (internalMaxBlockCount <= 0) {
        return;
      }

      blockColor = Application.Current.TryFindResource("BlockIndicatorDefaultTextColorBrush") as Brush;

      BlockCountIndicatorVisibility = Visibility.Visible;

      var sequenceHost = SequenceHost;

      if (sequenceHost == null) {
        return;
      }

      // Example: with a limit of 10, a selected state holding 4 blocks and two other states
      // holding 3 and 5 blocks, blockCount becomes 12. That is more than 10, so the color turns
      // red and blockCountExceeded is set. With exactly 10 blocks, the default brush is kept.
      int blockCount = 0;

      // The selected state's blocks are added here; the loop below skips that state, so it is
      // counted once.
      if (sequenceHost.SelectedItem is SequenceStateElement selectedState && selectedState.DiagramHost != null) {
        var blocks = selectedState.DiagramHost.GetBlockElements();

        blockCount += blocks.Count();
      }

      // ToList takes a snapshot of the states, so the loop does not enumerate the host's live
      // collection while counting.
      foreach (var sequenceState in sequenceHost.Items.OfType<SequenceStateElement>().ToList()) {
        if (sequenceState.DiagramHost != null && !ReferenceEquals(sequenceState, sequenceHost.SelectedItem)) {
          var blocks = sequenceState.DiagramHost.GetBlockElements();

          //Count up for each block
          blockCount += blocks.Count();
        }
      }

      CurrentBlockCount = blockCount;
      MaxBlockCount = (int)internalMaxBlockCount;

      // The check is strictly greater than the limit, so reaching the limit exactly is still
      // allowed.
      if (CurrentBlockCount > (int)internalMaxBlockCount) {
        blockColor = new SolidColorBrush(Colors.Red);

        blockCountExceeded = true;
      }

      // The download button state is refreshed after blockCountExceeded is settled, and the
      // commands are re-evaluated only after the color has been applied.
      InitializeDownloadButtonState();

      CurrentBlockCountColor = blockColor;

      ExecuteStateChangedCommands();
    }
  }
}
