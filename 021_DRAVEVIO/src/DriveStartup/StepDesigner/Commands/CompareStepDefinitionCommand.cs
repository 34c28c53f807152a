using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.StepDesigner.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.ParameterComparer;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Microsoft.Practices.Prism.Modularity;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
  /// <summary>
  /// Command executing comparison of two step definitions. Users can select own parameter file and default attached to device.
  /// </summary>
  public partial class CompareStepDefinitionCommand : Command
  {

    #region Methods

    /// <inheritdoc />
    public override void Execute(object parameter)
    {
      LogUsage(parameter);

      try
      {
        // The comparer's launcher comes with the ParameterComparerLauncherModule; when it is not in the
        // catalog, the user gets an error message instead of an exception.
        if (m_moduleCatalog.Modules.Any(q => string.Equals(q.ModuleName, "ParameterComparerLauncherModule")))
        {
          if (projectManagementService.IsProjectPresent)
          {
            ExecuteCommand();
          }
          else
          {
            // Execution can be reached while no project is open, so this is reported as an
            // exception that the catch below logs and rethrows.
            throw new InvalidOperationException("No active project.");
          }
        }
        else
        {
          ShowMessage();
        }
      }
      catch (Exception ex)
      {
        // Logged at information level with the full exception text, then rethrown so the caller
        // still sees the failure.
        m_loggerManager.LogInformation("CompareStepDefinitionCommand ERROR: " + ex);
        throw;
      }
    }

    #endregion Methods
    #region private methods

    /// <summary>
    /// Executes comparison of the current step definition with the selected parameter source using the parameter comparer launcher.
    /// </summary>
    private void ExecuteCommand()
    {
      // The designer loads its files with their signature removed, unvalidated (and tests them in the
      // wizard so): the comparer loads the step definition the same way.
      string step_definition_validation = ArgumentValues.CommandLineArgusValueFalse;
      // The comparer's filter keeps the rows of the steps whose id starts with the current step's.
      string step_definition_path = navigationService.CurrentStep.Identyfier;
      string ctvFilePath = projectManagementService.CurrentFile;
      // The project file is read by the comparer's step definition parameter source.
      string target_type = nameof(StepsDefinitionParametersSource);
      // Cast assumes ParameterSource holds a string; any other type throws InvalidCastException,
      // which Execute logs and rethrows.
      string parameter_source = (string)StepDesignerContext.ParameterSource;
      // Throws NullReferenceException when no parameter source type is selected; OnContextChanged
      // disables the command in that state.
      string parameter_source_type = StepDesignerContext.ParameterSourceType.Name;
      _parameterComparerLauncher.Launch(step_definition_validation, step_definition_path, parameter_source, parameter_source_type, ctvFilePath, target_type);
    }

    /// <summary>
    /// Enables the command when a project is open and a parameter source is selected, otherwise disables it.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnContextChanged(object sender, PropertyChangedEventArgs e)
    {
      // Both conditions are required because ExecuteCommand reads the open project's file and the
      // parameter source type name.
      if (projectManagementService.IsProjectPresent && StepDesignerContext.ParameterSourceType != null)
      {
        CanExecute = true;
      }
      else
      {
        CanExecute = false;
      }
    }

    /// <summary>
    /// Displays error when the required module is not available.
    /// </summary>
    private void ShowMessage()
    {
      UIService.ShowError(Properties.Resources.NO_COMPARE_BINARIES_FOUND);
    }

    #endregion private methods
  }

}
