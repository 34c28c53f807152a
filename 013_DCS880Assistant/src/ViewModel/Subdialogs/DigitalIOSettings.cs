/*
 * Loads the drive's standard digital I/O parameters into four collections of setting controls,
 * plus compact editor views for the configured I/O function parameters. Initialize fills these
 * collections. OK writes the changed values to the drive and returns to page 2, while Cancel
 * returns without writing. SaveChanges and Dispose both depend on each control's DataContext being
 * an IOParameter or a ConfigurationParameter that wraps a CachedDriveParameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;
using Microsoft.Practices.Prism.Commands;

namespace DCS880_Assistant.ViewModel.Subdialogs
{
	public class DigitalIOSettings : SubdialogViewModel
	{
	    /// <summary>
	    /// The collections start empty and are filled only when Initialize runs, so the view shows
	    /// nothing before that call.
	    /// </summary>
	    public DigitalIOSettings(AssistantViewModel assistant) : base(assistant)
	    {
			DigitalInputOutputFunctions = new ObservableCollection<Control>();
			DigitalInputs = new ObservableCollection<DigitalInputSettings>();
			DigitalInputsOutputsUsedAsInputs = new ObservableCollection<DigitalInputSettings>();
			DigitalInputsOutputsUsedAsOutputs = new ObservableCollection<DigitalOutputSettings>();
			RelayOutputs = new ObservableCollection<DigitalOutputSettings>();
			NavigationCommands = new SubdialogNavigationCommands
			{
				Cancel = new DelegateCommand(GoBack),
				OK = new DelegateCommand(SaveChanges),
				ShowHelp = new DelegateCommand(ShowHelp)
			};
	    }

		public ObservableCollection<Control> DigitalInputOutputFunctions { get; set; }
		public ObservableCollection<DigitalInputSettings> DigitalInputs { get; set; }
		public ObservableCollection<DigitalInputSettings> DigitalInputsOutputsUsedAsInputs { get; set; }
		public ObservableCollection<DigitalOutputSettings> DigitalInputsOutputsUsedAsOutputs { get; set; }
		public ObservableCollection<DigitalOutputSettings> RelayOutputs { get; set; }

		/// <summary>
		/// Gathers the controls of all four I/O collections and disposes the IOParameter behind
		/// each one before the base disposal runs. A DataContext of another type throws an
		/// InvalidCastException here.
		/// </summary>
		public override void Dispose(Guid windowId)
		{
			var parameters = new List<Control>();
			parameters.AddRange(DigitalInputs);
			parameters.AddRange(DigitalInputsOutputsUsedAsInputs);
			parameters.AddRange(DigitalInputsOutputsUsedAsOutputs);
			parameters.AddRange(RelayOutputs);
			foreach (IOParameter ViewModel in parameters.Select(C => (IOParameter)C.DataContext))
				ViewModel.Dispose();

			base.Dispose(windowId);
		}

		public override void Initialize()
		{
			InitializeIOParameters();
		}

		/// <summary>
		/// Used by Cancel and again at the end of SaveChanges, so Cancel leaves every cached edit
		/// unapplied.
		/// </summary>
		private void GoBack()
		{
			Assistant.GotoPage(2);
		}

		private void InitializeIOParameters()
		{
			var ioParameter = Assistant.Config.Parameters.StandardIO;
			var sourceParameters = Assistant.Config.Parameters.Dialogs.DigitalInputOutput;
			// Checked before anything is read from the drive, so a missing function list fails
			// before any collection is touched.
			if (sourceParameters.DigitalInputOutputFunctions == null)
				throw new Exception(nameof(sourceParameters.DigitalInputOutputFunctions));

			var drive = Assistant.Drive;
			var source = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);

			// Each group counts its own position from zero, so the second relay output and the
			// second digital input both get index 1.
			for (var i = 0; i < ioParameter.StandardDigitalInputs.Count; i++)
			{
				var parameter = ioParameter.StandardDigitalInputs[i];
				var settings = new DigitalInputSettings(LoadParameter(source, parameter), i);
				DigitalInputs.Add(settings);
			}
			for (var i = 0; i < ioParameter.StandardDigitalInputsOutputsUsedAsInputs.Count; i++)
			{
				var parameter = ioParameter.StandardDigitalInputsOutputsUsedAsInputs[i];
				var settings = new DigitalInputSettings(LoadParameter(source, parameter), i);
				DigitalInputsOutputsUsedAsInputs.Add(settings);
			}
			for (var i = 0; i < ioParameter.StandardDigitalInputsOutputsUsedAsOutputs.Count; i++)
			{
				var parameter = ioParameter.StandardDigitalInputsOutputsUsedAsOutputs[i];
				var settings = new DigitalOutputSettings(LoadParameter(source, parameter), i);
				DigitalInputsOutputsUsedAsOutputs.Add(settings);
			}
			for (var i = 0; i < ioParameter.StandardRelayOutputs.Count; i++)
			{
				var parameter = ioParameter.StandardRelayOutputs[i];
				var settings = new DigitalOutputSettings(LoadParameter(source, parameter), i);
				RelayOutputs.Add(settings);
			}

			foreach (var sourceParameter in sourceParameters.DigitalInputOutputFunctions)
			{
				var viewModel = LoadParameter(source, sourceParameter);
				// A parameter that fails to load aborts initialization, but the I/O collections
				// already filled above keep their entries.
				if (viewModel == null)
					throw new Exception(
						$"Parameter {nameof(DigitalInputOutputFunctions)} {sourceParameter.Group}.{sourceParameter.Index} not loaded.");

				// The clone is edited instead of the loaded model. Its parameter is wrapped in a
				// CachedDriveParameter, which SaveChanges later casts back and applies only when
				// IsChanged is set.
				var modifiedViewModel = Clone(viewModel);
				modifiedViewModel.Parameter = new CachedDriveParameter(modifiedViewModel.Parameter);

				// Limits the selectable values to the configured visible items, and the
				// configuration flags decide whether free values are allowed.
				var filteredSource = new FilteredValueList(modifiedViewModel.ValueList, sourceParameter.VisibleSelectionListItems);

				var parameter = new ConfigurationParameter(modifiedViewModel, filteredSource, sourceParameter.AllowArbitraryValues,
					sourceParameter.HasDependentParameters);

				// Uses the same help key that ShowHelp opens.
				var view = new View.Components.ConfigurationParameter(parameter, "D1.4_Dig I/O");
				view.Compact(true);

				DigitalInputOutputFunctions.Add(view);
			}
		}

		/// <summary>
		/// Output and function parameters apply their own cached changes. Input groups instead
		/// write only their attached parameters, and only when HasChangedAttachedParameters is set.
		/// </summary>
		private void SaveChanges()
		{
			var drive = Assistant.Drive;
			var source = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);

			foreach (var item in RelayOutputs)
			{
				// Requires the source parameter to be a CachedDriveParameter, otherwise the cast
				// throws and the save stops partway through.
				var cachedParameter = (CachedDriveParameter)((IOParameter)item.DataContext).SourceParameter.Parameter;
				if (cachedParameter.IsChanged)
					cachedParameter.ApplyChanges();
			}

			foreach (var item in DigitalInputsOutputsUsedAsOutputs)
			{
				var cachedParameter = (CachedDriveParameter)((IOParameter)item.DataContext).SourceParameter.Parameter;
				if (cachedParameter.IsChanged)
					cachedParameter.ApplyChanges();
			}

			foreach (var item in DigitalInputOutputFunctions)
			{
				var cachedParameter = (CachedDriveParameter)((ConfigurationParameter)item.DataContext).Parameter.Parameter;
				if (cachedParameter.IsChanged)
					cachedParameter.ApplyChanges();
			}

			foreach (var item in DigitalInputs)
			{
				if (!item.HasChangedAttachedParameters)
					continue;
				var ioParameter = (IOParameter)item.DataContext;
				// Passes the parameter Id together with both the original and the edited attached
				// parameters, so the helper can compare and write the differences.
				SaveAttachedParameterChanges(source, ioParameter.Id, ioParameter.AttachedParameters, item.AttachedParameters);
			}

			foreach (var item in DigitalInputsOutputsUsedAsInputs)
			{
				if (!item.HasChangedAttachedParameters)
					continue;
				var ioParameter = (IOParameter)item.DataContext;
				SaveAttachedParameterChanges(source, ioParameter.Id, ioParameter.AttachedParameters, item.AttachedParameters);
			}

			// Navigation happens only after every write has run, so an exception in a write keeps
			// the dialog open.
			GoBack();
		}

		private void ShowHelp()
		{
			AssistantExtensions.ShowHelp("D1.4_Dig I/O");
		}
	}
}
