/*
 * Builds and tears down the main view model's runtime state. The constructor stores localization
 * keys, creates empty element collections, attaches the sequence host, subscribes message
 * handlers, sets up commands in offline mode and creates a background worker for saving programs.
 * Dispose detaches and releases that worker, and UnsubscribeMessages removes the handler
 * subscriptions. UpdateMaxBlockCountIndicator counts the blocks nested in the sequence states
 * against the limit held in FJpqplroBF, and it runs both at construction and whenever a matching
 * UpdateBlockCountIndicatorMessage arrives.
 */
#region

using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.App.Models;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Microsoft.Practices.Prism;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
#endregion

namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    ///     The class MainViewModel.
    /// </summary>
    /// <seealso cref="Dravevio.NextGenAP.Core.Models.ProgressViewModel" />
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Constructors

        /// <summary>
        ///     The constructor of <see cref="MainViewModel" />.
        /// </summary>
        /// <param name="sequenceHost"></param>
        public MainViewModel(SequenceHost sequenceHost)
        {
            TPHq6BsBxL = string.Empty;
            RbkqoFyVag = true;

            // These are stored as "$"-prefixed resource keys rather than resolved text, the same
            // key format that LocalizationProvider.GetTextValue resolves further down.
            O0AqWBG7pl = "$NextGenAP_Strings.CanReAllocateDiskMoreThanOnceWhileInstallingApp";
            Y4KqxBr1qv = "$NextGenAP_Strings.ReAllocateDiskToIncreaseItMoreThanOnceWhileInstallingApp";
            hHpq2ikqEp = "$NextGenAP_Strings.StartDiskDoesNotHaveEnoughRoomForThisApplication";

            VMqqkjB4XN = DriveAccessibility.Instance;

            InitializeViewModel();
            RegisterAssemblyResources(typeof(MainViewModel).Assembly);
            InitializeResources();

            // The change handler is attached immediately, so every later addition or removal
            // raises AvailableBlocks_CollectionChanged.
            AvailableBlocks = new ObservableCollection<GroupedElementViewModel>();
            AvailableBlocks.CollectionChanged += AvailableBlocks_CollectionChanged;

            // The property is assigned before AttachSequenceHost receives the same instance, so
            // code run during attachment already sees it through SequenceHost.
            SequenceHost = sequenceHost;
            AttachSequenceHost(SequenceHost);

            DriveSettings = new DriveSettings();
            DriveSettings.EnableIecProtocol = true;

            L2cqwFQTsF = new ProgramMetadata();

            // The element lists start empty and are filled later, for example when
            // OnSequenceStatesChanged fills AvailableStateTransitionOutputs.
            SetAvailableIoElements(Enumerable.Empty<BaseBlockIoElement>());
            SetAvailableDiagramOutputs(Enumerable.Empty<BaseDiagramOutputElement>());
            SetAvailableSequenceStates(Enumerable.Empty<SequenceStateElement>());
            AvailableStateTransitionOutputs = AvailableStateTransitionOutputs = new ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>>();

            // A single localized paragraph forms the initial FlowDocument held in LD3q1vmnjE.
            var noPrintingParagraph = new Paragraph();
            var noPrintingText = LocalizationProvider.Instance.GetTextValue(this, "$NextGenAP_Strings.NoPrintingContents");
            noPrintingParagraph.Inlines.Add(noPrintingText);
            LD3q1vmnjE = new FlowDocument(noPrintingParagraph);

            ((Messager) Messager).Subscribe<SelectedElementDocumentChangedMessage>(MessageReceiverSelectedElementChanged);
            ((Messager) Messager).Subscribe<FetchDraggedElementMessage>(OnFetchDraggedElement);
            ((Messager) Messager).Subscribe<FetchDiagramOutputFromShelfMessage>(OnFetchDiagramOutputFromShelf);
            ((Messager) Messager).Subscribe<UpdateBlockCountIndicatorMessage>(UpdateBlockCountIndicator);
            ((Messager) Messager).Subscribe<SequenceStatesChangedMessage>(OnSequenceStatesChanged);
            ((Messager) Messager).Subscribe<IsMaximizedChangedMessage>(OnIsMaximizedChanged);
            ((Messager) Messager).Subscribe<DeleteSequenceStateRequestMessage>(OnDeleteSequenceStateRequest);
            ((Messager) Messager).Subscribe<ValueUpdatesMessage>(OnValueUpdates);
            ((Messager) Messager).Subscribe<DiagramLoadFinishedMessage>(OnDiagramLoadFinished);

            // Commands exist before WorkMode is set, and RefreshCommands then re-evaluates them
            // with the offline mode in place.
            InitializeCommands();
            WorkMode = ApWorkMode.Offline;
            RefreshCommands();

            // The save handlers attached here are the same ones Dispose detaches before disposing
            // the worker.
            yRYqc7koT3 = new BackgroundWorker();
            yRYqc7koT3.DoWork += ProgramSaveWorkerDoWork;
            yRYqc7koT3.RunWorkerCompleted += ProgramSaveWorkerRunWorkerCompleted;
            yRYqc7koT3.WorkerReportsProgress = true;

            // This computes the indicator once at construction, so with a limit of zero it stays
            // hidden.
            UpdateMaxBlockCountIndicator();
        }

        #endregion

        #region Destructors
        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // The field is set to null after disposal, so a second Dispose call skips this block
            // and goes straight to the base.
            if (yRYqc7koT3 != null)
            {
                yRYqc7koT3.DoWork -= ProgramSaveWorkerDoWork;
                yRYqc7koT3.RunWorkerCompleted -= ProgramSaveWorkerRunWorkerCompleted;
                yRYqc7koT3.Dispose();
                yRYqc7koT3 = null;
            }

            base.Dispose();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Unsubscribes the messages of this view model.
        /// </summary>
        public void UnsubscribeMessages()
        {
            ((Messager) Messager).Unsubscribe<SelectedElementDocumentChangedMessage>(MessageReceiverSelectedElementChanged);
            ((Messager) Messager).Unsubscribe<FetchDraggedElementMessage>(OnFetchDraggedElement);
            ((Messager) Messager).Unsubscribe<FetchDiagramOutputFromShelfMessage>(OnFetchDiagramOutputFromShelf);
            ((Messager) Messager).Unsubscribe<UpdateBlockCountIndicatorMessage>(UpdateBlockCountIndicator);
            ((Messager) Messager).Unsubscribe<SequenceStatesChangedMessage>(OnSequenceStatesChanged);
            ((Messager) Messager).Unsubscribe<IsMaximizedChangedMessage>(OnIsMaximizedChanged);
            ((Messager) Messager).Unsubscribe<DeleteSequenceStateRequestMessage>(OnDeleteSequenceStateRequest);
            ((Messager) Messager).Unsubscribe<ValueUpdatesMessage>(OnValueUpdates);
            ((Messager) Messager).Unsubscribe<DiagramLoadFinishedMessage>(OnDiagramLoadFinished);
            ((Messager) Messager).Unsubscribe<SequenceHostContextChangedMessage>(OnSequenceHostContextChanged);
        }

        /// <summary>
        /// Updates the block count indicator.
        /// </summary>
        /// <param name="c">The c.</param>
        private void UpdateBlockCountIndicator(UpdateBlockCountIndicatorMessage c)
        {
            // Messages addressed to a different channel or drive node are ignored.
            if (!IsCorrectDevice(((BaseDriveConnectionMessage)c).Channel, ((BaseDriveConnectionMessage)c).DriveNode)) return;

            UpdateMaxBlockCountIndicator();
        }

        /// <summary>
        /// Updates the maximum block count indicator.
        /// </summary>
        private void UpdateMaxBlockCountIndicator()
        {
            // The flag and the visibility are reset before the limit check, so a limit of zero
            // leaves the indicator hidden and the flag false.
            VSTqFRkKKd = false;
            BlockCountIndicatorVisibility = Visibility.Hidden;

            if (FJpqplroBF <= 0u) return;

            // TryFindResource returns null when the key is missing, and the "as" cast yields null
            // for a non-brush resource, so the default colour may be null.
            var colorBrush = Application.Current.TryFindResource("Element.Disabled.Editor.Background") as Brush;

            BlockCountIndicatorVisibility = Visibility.Visible;

            // The host comes from the current diagram when it is a sequence diagram host,
            // otherwise from a DifferentStartStateEditorHost editor. If neither gives a host, the
            // indicator stays visible but keeps its previous counts and colour.
            var sequenceHost = (SequenceHost)(CurrentDiagram as ISequenceDiagramHost ?? (Editor as DifferentStartStateEditorHost)?.SequenceDiagramHost);
            if (sequenceHost == null) return;

            var childCount = 0;

            if (sequenceHost.SelectedState != null && sequenceHost.SelectedState.NestedDiagramHost != null)
            {
                var blockElements = ((DiagramHost)sequenceHost.SelectedState.NestedDiagramHost).GetBlockElements();
                childCount += blockElements.Count();
            }

            var sequenceStates = sequenceHost.GetSequenceElements().OfType<SequenceStateElement>().ToList();
            foreach (var sequenceState in sequenceStates)
            {
                if (sequenceState.NestedDiagramHost == null || ReferenceEquals(sequenceState, sequenceHost.SelectedState)) continue;
                var blockElements = ((DiagramHost)sequenceState.NestedDiagramHost).GetBlockElements();
                childCount += blockElements.Count();
            }

            // The limit is shown as MaxBlockCount after conversion from its unsigned field to int.
            CurrentBlockCount = childCount;
            MaxBlockCount = (int)FJpqplroBF;

            // The block count sums the blocks nested in every sequence state, plus those of the
            // selected state's nested diagram. A selected state that is also in the state list is
            // counted only once.
            if (CurrentBlockCount > (int)FJpqplroBF)
            {
                // With a limit of 50 and two states holding 20 and 35 blocks, the count is 55,
                // which exceeds 50, so the brush turns dark red and VSTqFRkKKd becomes true. A
                // count of exactly 50 keeps the default brush.
                colorBrush = new SolidColorBrush(Color.FromRgb(0xB1, 0, 0));
                VSTqFRkKKd = true;
            }

            // This runs after the flag has its final value for this pass, and before the colour
            // property is updated.
            OnBlockLimitStateChanged();

            CurrentBlockCountColor = colorBrush;

            // Command states are re-evaluated so they reflect the new flag value.
            RefreshCommands();
        }

        #endregion

        #region Handler

        /// <summary>
        ///     Handles the <see cref="DiagramLoadFinishedMessage" /> message.
        /// </summary>
        /// <param name="c"></param>
        private void OnDiagramLoadFinished(DiagramLoadFinishedMessage c)
        {
            // Completes loading whenever any DiagramLoadFinishedMessage arrives, because no device
            // check is applied here.
            CompleteDiagramLoading();
        }

        /// <summary>
        ///     Handles the <see cref="SequenceStatesChangedMessage" /> message.
        /// </summary>
        /// <param name="c"></param>
        private void OnSequenceStatesChanged(SequenceStatesChangedMessage c)
        {
            // As with the block count, only messages for this view model's channel and drive node
            // are handled.
            if (!IsCorrectDevice(((BaseDriveConnectionMessage)c).Channel, ((BaseDriveConnectionMessage)c).DriveNode)) return;

            if (AvailableStateTransitionOutputs != null)
            {
                // Clearing keeps the existing collection instance, and a new collection is created
                // only when the property is null.
                AvailableStateTransitionOutputs.Clear();
            }
            else
            {
                AvailableStateTransitionOutputs = new ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>>();
            }

            // One StateTransitionDiagramOutput is built per state, in the message's order, so
            // three states give three outputs. Each output is wrapped by
            // CreateDiagramOutputViewModel and replaces the entries cleared above.
            var stateTransitionOutputs = new List<StateTransitionDiagramOutput>();
            foreach (var state in c.States)
            {
                var output = new StateTransitionDiagramOutput();
                output.State = state;
                stateTransitionOutputs.Add(output);
            }

            AvailableStateTransitionOutputs.AddRange(stateTransitionOutputs.Select(CreateDiagramOutputViewModel));
        }

        #endregion
    }
}
