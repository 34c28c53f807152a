using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.App.Controls;
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;
using DriveSettings = Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection.DriveSettings;

using Logger = Core.Lib.BaseClass.Logger;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.Interface;
using Ionic.Zip;
using Microsoft.Practices.Prism.Commands;
using Dravevio.NextGenAP.Core;

namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    /// Main view model that drives the primary page.
    /// </summary>
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Method to determine whether the Save Program As command can be executed or not.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteSaveProgramAs()
        {
            // Enabled only in Offline mode, only when the field blockCountExceeded is false, and only when
            // driveAccessibility is true; unlike CanExecuteGenerateAlternateFormat, it also requires that
            // blockCountExceeded be false.
            return CanExecuteDriveCommand() && this.WorkMode == ApWorkMode.Offline && IsWorkModeActive() && !this.blockCountExceeded && (bool)this.driveAccessibility;
        }


        /// <summary>
        /// Checks whether the "Create File Update" command can be executed or not.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteCreateFileUpdateCommand()
        {
            // The same checks as Save Program As, except that this one needs MonitorAndBrowse mode
            // instead of Offline and ignores blockCountExceeded.
            return CanExecuteDriveCommand() && this.WorkMode == ApWorkMode.MonitorAndBrowse && IsWorkModeActive() && (bool)this.driveAccessibility;
        }

        /// <summary>
        /// Enabled in Offline mode under the same CanExecuteDriveCommand, IsWorkModeActive and driveAccessibility checks as
        /// Save Program As, but without the blockCountExceeded condition.
        /// </summary>
        private bool CanExecuteGenerateAlternateFormat()
        {
            return CanExecuteDriveCommand() && this.WorkMode == ApWorkMode.Offline && IsWorkModeActive() && (bool)this.driveAccessibility;
        }


        /// <summary>
        /// Checks whether undo command can be executed.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteUndo()
        {
            // Undo needs at least one entry, counted from UndoRedo.Instance, and is allowed only
            // in Offline or Simulation mode, so a non-empty stack stays disabled in
            // MonitorAndBrowse.
            return GetManagerUndoStackCount(UndoRedo.Instance) > 0 && (WorkMode is ApWorkMode.Offline or ApWorkMode.Simulation);
        }

        /// <summary>
        /// Checks whether redo command can be executed.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteRedo()
        {
            // Mirrors CanExecuteUndo: a positive count from UndoRedo.Instance, plus Offline or
            // Simulation mode.
            return GetManagerRedoStackCount(UndoRedo.Instance) > 0 && (WorkMode is ApWorkMode.Offline or ApWorkMode.Simulation);
        }

        /// <summary>
        /// Called when the sequence host changed notification has been received.
        /// </summary>
        /// <param name="context">The context.</param>
        private void OnSequenceHostContextChanged(SequenceHostContextChangedMessage context)
        {
            // Undo and redo depend on the active sequence context, so both commands are re-queried
            // when it changes.
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when undo redo changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUndoRedoChanged(object sender, EventArgs e)
        {
            // Both commands are raised together, because a single undo or redo can change both
            // counts.
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when the work mode changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnWorkModeChanged(object sender, EventArgs e)
        {
            // The work mode is part of both CanExecute checks, so a mode switch alone can enable
            // or disable them.
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Refreshes the undo and redo commands.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUndoRedoStacksChanged(object sender, EventArgs e)
        {
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when the breakpoint changed.
        /// </summary>
        private void OnBreakpointChanged()
        {
            // The hosts are updated before the work-mode-none flag, and this order is kept.
            UpdateDiagramOutputHosts();
            UpdateBreakpointHasChangedInWorkModeNone();
        }

        /// <summary>
        /// Updates the diagram output hosts, so that they are updated according to the breakpoint list independent
        /// if there has been any change at that place or not.
        /// </summary>
        private void UpdateDiagramOutputHosts()
        {
            IEnumerable<BlockElement> blockElements;
            if (this.BaseState?.DiagramHost != null)
            {
                // The cast assumes that every DiagramHost is the concrete DiagramHost type; any
                // other implementation throws InvalidCastException.
                blockElements = ((DiagramHost)this.BaseState.DiagramHost).GetBlockElements();

                // Passing false updates every block element regardless of breakpoints, which
                // matches the method summary.
                SetIoDisplayModeToValue(false, blockElements);
            }

            // Every sequence state is visited as well as BaseState; states that have no diagram
            // host are skipped rather than treated as an error.
            foreach (var baseState in this.SequenceHost.GetSequenceStates())
            {
                var diagramHost = baseState.DiagramHost;

                if (diagramHost == null)
                {
                    continue;
                }

                blockElements = ((DiagramHost)diagramHost).GetBlockElements();

                SetIoDisplayModeToValue(false, blockElements);
            }
        }

        /// <summary>
        /// Updates the diagram output hosts which have a breakpoint so that they are updated according
        /// to the breakpoint list even if there has been change at that place or not.
        /// </summary>
        private void UpdateBreakpointHasChangedInWorkModeNone()
        {
            IEnumerable<BlockElement> blockElements;
            if (this.BaseState?.DiagramHost != null)
            {
                blockElements = ((DiagramHost)this.BaseState.DiagramHost).GetBlockElements();

                // Passing true limits the update to elements that have a breakpoint, as opposed to
                // the full refresh in UpdateDiagramOutputHosts.
                SetIoDisplayModeToValue(true, blockElements);
            }

            // ToList takes a snapshot of the sequence states before the loop, so the iteration
            // does not read from the live source while elements are updated.
            foreach (var baseState in this.SequenceHost.GetSequenceStates().ToList())
            {
                var diagramHost = baseState.DiagramHost;

                if (diagramHost == null)
                {
                    continue;
                }

                blockElements = ((DiagramHost)diagramHost).GetBlockElements();

                SetIoDisplayModeToValue(true, blockElements);
            }
        }
    }
}
