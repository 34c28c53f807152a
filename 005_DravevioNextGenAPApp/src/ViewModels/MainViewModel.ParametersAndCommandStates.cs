/*
 * Turns drive-parameter selections into ParameterSelectedMessage broadcasts and keeps command
 * availability current: undo, redo and save-to-zip are re-queried whenever the undo stack, a
 * watched collection or the sequence-host context changes. The predicates read shared state
 * (WorkMode, online and network status, the UndoRedoManager singleton counts), so the view only
 * learns of new values when these handlers raise CanExecuteChanged. Zip entries are filtered by
 * fixed folder strings, and blocks are switched on or off across the base state and each sequence
 * state. Elements are wrapped in view models that all share the same SequenceHost.
 */
namespace Dravevio.NextGenAP.App.ViewModels
{
	using System;
	using System.Collections.Specialized;
	using System.Linq;
	using Dravevio.NextGenAP.Controls.Abstract;
	using Dravevio.NextGenAP.Controls.BlockElements;
	using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
	using Dravevio.NextGenAP.Controls.Messages;
	using Dravevio.NextGenAP.Controls.Messages.AppMessages;
	using Dravevio.NextGenAP.Controls.SequenceElements;
	using Dravevio.NextGenAP.Core.Messages.Parameters;
	using Dravevio.NextGenAP.Core.Models;
	using Dravevio.Tools.Common.Messaging;
	using global::Core.Lib.BaseClass;
	using global::Core.Lib.Interface;
	using Ionic.Zip;

	public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
	{
		#region Methods and functions

		#region Event handlers

		/// <summary>
		/// Ignores the message until Commands exists or when it targets another channel and drive
		/// node; otherwise it maps the drive parameter kind to a ParameterType code and republishes
		/// it with the selected drive and that drive's parameter set.
		/// </summary>
		private void OnParameterSelected(DriveParameterSelectedMessage driveParameterSelectedMessage)
		{
			// Stays Parameter unless a case below applies; for example, TorqueLimit on a drive
			// where HasMultipleAxes is false remains Parameter.
			ParameterType type = ParameterType.Parameter;
			// Commands is dereferenced later for HasMultipleAxes, SelectedDrive and the CPU
			// commands, so this check must come first.
			if (Commands == null)
			{
				return;
			}

			if (!IsCorrectDevice(driveParameterSelectedMessage.Channel, driveParameterSelectedMessage.DriveNode))
			{
				return;
			}

			if (driveParameterSelectedMessage.DriveParameterType == DriveParameterType.IOElement)
			{
				type = ParameterType.ParameterBitPointer;
			}
			else if ((driveParameterSelectedMessage.DriveParameterType == DriveParameterType.SoftMotor || driveParameterSelectedMessage.DriveParameterType == DriveParameterType.TorqueLimit)
				 && Commands.HasMultipleAxes)
			{
				type = ParameterType.ParameterPointer;
			}

			// The enum is passed as its int value, so the receiver must use the same numbering.
			Messager.Instance.Publish(
				new ParameterSelectedMessage(
					this.I9Bq8o42nj,
					Commands.SelectedDrive,
					Commands.GetCpuCommands.GetDriveParameters,
					driveParameterSelectedMessage.Id,
					driveParameterSelectedMessage.Bit,
					(int)type));
		}

		/// <summary>
		/// Any add, remove or reset in the watched collection can change whether saving to a zip is
		/// possible.
		/// </summary>
		private void OnSaveToZipCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.SaveToZipCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// A context switch changes which undo history applies, so both commands are re-evaluated
		/// together.
		/// </summary>
		private void OnSequenceHostContextChanged(SequenceHostContextChangedMessage obj)
		{
			this.UndoCommand.RaiseCanExecuteChanged();
			this.RedoCommand.RaiseCanExecuteChanged();
		}
		#endregion

		#region Additional methods

		/// <summary>
		/// Builds the same view model as the StateTransitionDiagramOutput overload of
		/// CreateAndInit.
		/// </summary>
		private DiagramOutputElementViewModel CreateTransitionAndInit(StateTransitionDiagramOutput btn)
		{
			var newBtn = new DiagramOutputElementViewModel(btn, this.SequenceHost);
			return newBtn;
		}

		/// <summary>
		/// The argument is unused; this returns true once AvailableBlocks holds at least one item.
		/// </summary>
		private bool AvailableBlocksNotEmpty(string arg)
		{
			return this.AvailableBlocks.Any();
		}

		/// <summary>
		/// The file name is not consulted; only the work mode decides.
		/// </summary>
		private bool CanSaveToCurrentZip(string sequenceFileName)
		{
			return this.WorkMode == ApWorkMode.SdkEditor || this.WorkMode == ApWorkMode.SequenceProgramming;
		}

		/// <summary>
		/// Matches only entries whose path begins with the folder string, unlike
		/// ContainsFirmwareFolder, which matches it anywhere in the path.
		/// </summary>
		private bool IsFirmwareEntry(ZipEntry entry)
		{
			return entry.FileName.StartsWith(this.O0AqWBG7pl);
		}

		private bool IsBoardSchemaEntry(ZipEntry entry)
		{
			return entry.FileName.StartsWith(this.Y4KqxBr1qv);
		}

		private void InitializeState(SequenceStateElement state)
		{
			state.Initialize(this.SequenceHost);
		}

		private void InitializeBaseState(SequenceStateElement state)
		{
			state.Initialize(this.SequenceHost);
		}

		/// <summary>
		/// Ordinal substring test, so it also matches entries nested deeper in the archive.
		/// </summary>
		private bool ContainsFirmwareFolder(ZipEntry entry)
		{
			return entry.FileName.Contains(this.O0AqWBG7pl);
		}

		private bool ContainsBoardSchemaFolder(ZipEntry entry)
		{
			return entry.FileName.Contains(this.Y4KqxBr1qv);
		}

		private bool ContainsFirmwarePackageLevel(ZipEntry entry)
		{
			return entry.FileName.Contains(this.hHpq2ikqEp);
		}

		/// <summary>
		/// Requires online and network use, and excludes SdkEditor mode.
		/// </summary>
		private bool CanConnectOutsideSdkEditor()
		{
			return this.IsOnline() && this.WorkMode != ApWorkMode.SdkEditor && this.UseNetwork();
		}

		/// <summary>
		/// Adds two conditions to the SdkEditor online checks: VSTqFRkKKd must be false and
		/// VMqqkjB4XN.IsUnlocked must be true.
		/// </summary>
		private bool CanUploadSdkToTheController()
		{
			return this.IsOnline() && this.WorkMode == ApWorkMode.SdkEditor && this.UseNetwork() && !this.VSTqFRkKKd && this.VMqqkjB4XN.IsUnlocked;
		}

		/// <summary>
		/// Same gating as the SDK download, but for Parameterization mode.
		/// </summary>
		private bool CanUploadParametersToTheController()
		{
			return this.IsOnline() && this.WorkMode == ApWorkMode.Parameterization && this.UseNetwork() && this.VMqqkjB4XN.IsUnlocked;
		}

		private bool CanDownloadSdkFromTheController()
		{
			return this.IsOnline() && this.WorkMode == ApWorkMode.SdkEditor && this.UseNetwork() && this.VMqqkjB4XN.IsUnlocked;
		}

		/// <summary>
		/// Both conditions are needed; in Parameterization mode with three undo steps stored, this
		/// still returns false.
		/// </summary>
		private bool CanUndo()
		{
			return UndoRedoManager.Instance.UndoCount > 0 && (this.WorkMode == ApWorkMode.SdkEditor || this.WorkMode == ApWorkMode.SequenceProgramming);
		}

		private bool CanRedo()
		{
			return UndoRedoManager.Instance.RedoCount > 0 && (this.WorkMode == ApWorkMode.SdkEditor || this.WorkMode == ApWorkMode.SequenceProgramming);
		}

		/// <summary>
		/// An undo moves an entry onto the redo stack, so both commands are refreshed.
		/// </summary>
		private void OnUndoCanExecute(object sender, EventArgs e)
		{
			this.UndoCommand.RaiseCanExecuteChanged();
			this.RedoCommand.RaiseCanExecuteChanged();
		}

		private void OnRedoCanExecute(object sender, EventArgs e)
		{
			this.UndoCommand.RaiseCanExecuteChanged();
			this.RedoCommand.RaiseCanExecuteChanged();
		}

		private void OnUndoRemoveItemWrappers(object sender, EventArgs e)
		{
			this.UndoCommand.RaiseCanExecuteChanged();
			this.RedoCommand.RaiseCanExecuteChanged();
		}

		private void OnSequenceHostContextSwitched(Controls.Messages.AppMessages.SequenceHostContextChangedMessage obj)
		{
			this.UndoCommand.RaiseCanExecuteChanged();
			this.RedoCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// UndoRedoDone runs first, and the available blocks are then recomputed from the restored
		/// state.
		/// </summary>
		private void UndoRedoChanged()
		{
			this.UndoRedoDone();
			this.SetAvailableBlocks();
		}

		/// <summary>
		/// Covers the base diagram and each state's diagram; states without a diagram are skipped.
		/// </summary>
		private void DisableBlocks()
		{
			if (this.BaseState?.Diagram != null)
			{
				this.SetBlockUsability(false, this.BaseState.Diagram.GetBlockElements());
			}

			foreach (var state in this.SequenceHost.GetSequenceStates())
			{
				if (state.Diagram == null)
				{
					continue;
				}

				this.SetBlockUsability(false, state.Diagram.GetBlockElements());
			}
		}

		private void EnableBlocks()
		{
			if (this.BaseState?.Diagram != null)
			{
				this.SetBlockUsability(true, this.BaseState.Diagram.GetBlockElements());
			}

			// The states are materialized once, so the later SetNextState pass runs over the same
			// list without enumerating again.
			var allStates = this.SequenceHost.GetSequenceStates().ToList();
			foreach (var state in allStates)
			{
				if (state.Diagram == null)
				{
					continue;
				}

				this.SetBlockUsability(true, state.Diagram.GetBlockElements());
			}

			// When sequence programming is unsupported, the method stops after re-enabling blocks
			// and next-state links are not set.
			if (!this.SequenceProgrammingSupported)
			{
				return;
			}

			allStates.ForEach(x => x.SetNextState());
		}
		#endregion

		#region Conversion methods

		/// <summary>
		/// Create new the instance of DiagramOutputElement class and initialize it.
		/// </summary>
		/// <param name="btn"></param>
		/// <returns></returns>
		private DiagramOutputElementViewModel CreateAndInit(StateTransitionDiagramOutput btn)
			=> new DiagramOutputElementViewModel(btn, this.SequenceHost);

		/// <summary>
		/// Create new the instance of DiagramOutputElement class and initialize it.
		/// </summary>
		/// <param name="btn"></param>
		/// <returns></returns>
		private DiagramOutputElementViewModel CreateAndInit(BaseDiagramOutputElement btn)
			=> new DiagramOutputElementViewModel(btn, this.SequenceHost);

		/// <summary>
		/// Create new the instance of BlockInputElement class and initialize it.
		/// </summary>
		/// <param name="btn"></param>
		/// <returns></returns>
		private BlockInputElementViewModel CreateAndInit(BaseBlockIoElement btn)
			=> new BlockInputElementViewModel(btn, this.SequenceHost);

		/// <summary>
		/// Create new the instance of StateElement class and initialize it.
		/// </summary>
		/// <param name="btn"></param>
		/// <returns></returns>
		private StateElementViewModel CreateAndInit(SequenceStateElement btn)
			=> new StateElementViewModel(btn, this.SequenceHost);

		/// <summary>
		/// Create new the instance of BlockElement class and initialize it.
		/// </summary>
		/// <param name="btn"></param>
		/// <returns></returns>
		private BlockElementViewModel CreateAndInit(BlockElement btn)
			=> new BlockElementViewModel(btn, this.SequenceHost);

		/// <summary>
		/// Create new the instance of BlockElement class and initialize it.
		/// </summary>
		/// <param name="btn"></param>
		/// <returns></returns>
		private BlockElementViewModel CreateBlockAndInit(BlockElement btn)
			=> new BlockElementViewModel(btn, this.SequenceHost);

		#endregion

		#endregion
	}
}
