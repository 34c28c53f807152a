/*
 * Tracks which sequence state is selected, which is the base state and which is active, and wires
 * up undo and redo for the sequence diagram. Setting SelectedSequenceState or BaseState selects
 * that state on SequenceHost, focuses its diagram and then passes it to ActiveSequenceState.
 * ActiveSequenceState connects the host's diagram, publishes a DiagramOutputListChangedMessage,
 * expands the matching expander and refreshes the highlighting. Undo and redo read a 1-based state
 * order from the UndoRedo singleton before applying the step, reselect the state at that position
 * or fall back to the base state, then publish the new state list and refresh connections.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.Commands;

using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        public SequenceStateElement SelectedSequenceState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return selectedStateElement; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is stored even when null. A null value skips the host selection and
                // focus, and the ActiveSequenceState setter ignores null, so the previous active
                // state stays. The property-changed notification is still raised.
                selectedStateElement = value;
                if (selectedStateElement != null)
                {
                    SequenceHost.SelectSequenceState(selectedStateElement);
                    Keyboard.Focus(selectedStateElement.DiagramHost);
                }
                ActiveSequenceState = selectedStateElement;
                OnPropertyChanged("SelectedSequenceState");
            }
        }

        public SequenceStateElement BaseState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (SequenceHost != null)
                    return (SequenceStateElement)SequenceHost.BaseProgramSequenceState;
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Without a host nothing is stored and no notification is raised.
                if (SequenceHost == null)
                    return;

                SequenceHost.BaseProgramSequenceState = value;
                if (SequenceHost.BaseProgramSequenceState != null)
                {
                    SequenceHost.SelectSequenceState(SequenceHost.BaseProgramSequenceState);
                    Keyboard.Focus(SequenceHost.BaseProgramSequenceState.DiagramHost);
                    // The brush is looked up from the base state's own resources. If the key is
                    // missing, the cast gives null and the diagram background is cleared.
                    SequenceHost.BaseProgramSequenceState.DiagramHost.Background = BaseState.TryFindResource("BaseStateBrush") as SolidColorBrush;
                }
                // The active state is read back from the host rather than taken from value, so it
                // always matches what the host holds. If the host holds null, the
                // ActiveSequenceState setter ignores it.
                ActiveSequenceState = (SequenceStateElement)SequenceHost.BaseProgramSequenceState;
                OnPropertyChanged("BaseState");
            }
        }

        public SequenceStateElement ActiveSequenceState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _activeSequenceState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (value == null)
                    return;

                // Assigning the state that is already active skips reconnecting the host. The
                // message below is still published and the highlighting is still refreshed.
                if (_activeSequenceState == null || !_activeSequenceState.Equals(value))
                {
                    _activeSequenceState = value;
                    // Connect Diagram
                    if (SequenceHost != null)
                        SequenceHost.ActiveSequenceState = value;
                }

                Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new DiagramOutputListChangedMessage());

                if (_activeSequenceState == null)
                    return;

                // A non-base state opens the sequence program expander and the base state opens
                // the base program expander. Neither expander is collapsed here, so earlier
                // expanded ones stay open.
                if (!_activeSequenceState.Equals(BaseState))
                    SequenceProgramExpanderIsExpanded = true;
                else
                    BaseProgramExpanderIsExpanded = true;

                UpdateStateHighlighting();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateStateHighlighting()
        {
            // Every state is cleared first, so that after the loop only the active one is marked.
            if (BaseState != null && BaseState.DiagramHost != null)
                BaseState.IsActive = false;

            // The items are copied with ToList so the loop works on a snapshot of the host's
            // collection.
            foreach (var seqElement in SequenceHost.Items.OfType<SequenceStateElement>().ToList())
            {
                if (seqElement.DiagramHost != null)
                    seqElement.IsActive = false;
            }

            // Only the active state ends up highlighted.
            if (ActiveSequenceState != null && ActiveSequenceState.DiagramHost != null)
                ActiveSequenceState.IsActive = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddStandardCommands()
        {
            // CanExecuteUndo and CanExecuteRedo decide whether the commands are enabled. Each +=
            // adds another handler to the singleton's events, so calling this method twice would
            // run every handler twice per event.
            UndoCommand = new DelegateCommand(UndoChangedOutput, CanExecuteUndo);
            RedoCommand = new DelegateCommand(RedoChangedOutput, CanExecuteRedo);
            UndoRedo.Instance.UndoStateSaved += OnUndoRedoStacksChanged;
            UndoRedo.Instance.Undone += OnUndoRedoChanged;
            UndoRedo.Instance.Redone += OnUndoRedoChanged;
            Dravevio.Tools.Common.Messaging.Messager.Instance.Subscribe<SequenceHostContextChangedMessage>(OnSequenceHostContextChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UndoChangedOutput()
        {
            if (SequenceHost == null)
                return;

            // The order is read before UndoState runs. It is a 1-based position among the host's
            // SequenceStateElement items. For example, an order of 3 with at least three states
            // selects the item at index 2. An order of 0, or a position past the end of the list,
            // selects the base state instead.
            int temp2 = UndoRedo.Instance.PeekSequenceStateOrderFromUndoStack();
            UndoRedo.Instance.UndoState();

            if (temp2 > 0 && SequenceHost.Items.OfType<SequenceStateElement>().Count() >= temp2)
                SelectedSequenceState = SequenceHost.Items.OfType<SequenceStateElement>().ToList()[temp2 - 1];
            else
                BaseState = (SequenceStateElement)SequenceHost.BaseProgramSequenceState;

            // Publishing happens after the reselection, so subscribers receive the list and the
            // selection as they are after the undo.
            var temp = SequenceHost.GetSequenceStates().ToList();
            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new SequenceStatesChangedMessage(SequenceHost.Channel, SequenceHost.DriveNode, temp));
            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new DiagramOutputListChangedMessage());
            SequenceHost.RefreshConnections(SequenceHost.Connections, null, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RedoChangedOutput()
        {
            if (SequenceHost == null)
                return;

            int temp2 = UndoRedo.Instance.PeekSequenceStateOrderFromRedoStack();

            // Counting before and after the redo shows whether the redo added or removed states.
            // For example, 2 states before and 3 after opens the sequence program expander, so the
            // restored state is visible.
            int countBefore = SequenceHost.Items.OfType<SequenceStateElement>().ToList().Count;
            UndoRedo.Instance.RedoState();

            // The same 1-based lookup and base-state fallback as in UndoChangedOutput are used
            // here.
            if (temp2 > 0 && SequenceHost.Items.OfType<SequenceStateElement>().Count() >= temp2)
                SelectedSequenceState = SequenceHost.Items.OfType<SequenceStateElement>().ToList()[temp2 - 1];
            else
                BaseState = (SequenceStateElement)SequenceHost.BaseProgramSequenceState;

            int countAfter = SequenceHost.Items.OfType<SequenceStateElement>().ToList().Count;
            if (countBefore != countAfter)
                SequenceProgramExpanderIsExpanded = true;

            var temp = SequenceHost.GetSequenceStates().ToList();
            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new SequenceStatesChangedMessage(SequenceHost.Channel, SequenceHost.DriveNode, temp));
            Dravevio.Tools.Common.Messaging.Messager.Instance.Publish(new DiagramOutputListChangedMessage());
            SequenceHost.RefreshConnections(SequenceHost.Connections, null, false);
        }

        /// <summary>
        /// The setter is private, so only this class can replace the drive settings. Outside code
        /// can only read them.
        /// </summary>
        public DriveSettings DriveSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return driveSettings; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { driveSettings = value; }
        }
    }
}
