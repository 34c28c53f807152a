/*
 * Saves the step definition text from the XML editor to a file the user chooses. Execute first
 * checks the text against the schema, loads it into wizard steps and runs the save validation
 * strategy, and only then shows the save dialog. The steps are serialised again with a Draft
 * status and a version, and that text is shown in the editor and stored. Any exception along the
 * way is logged and shown as a translated error.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
	using System;
	using System.Collections.Generic;
	using System.IO.Abstractions;
	using System.Windows.Forms;
	using DRAVEVIO.DriveStartup.Commands;
	using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
	using DRAVEVIO.DriveStartup.StepDesigner.Controls.XmlFileEditorControl;
	using DRAVEVIO.DriveStartup.StepDesigner.Properties;
	using DRAVEVIO.DriveStartup.Utils;
	using DRAVEVIO.DriveStartup.Versioning;
	using DRAVEVIO.DriveStartup.WizardEngine;
	using DRAVEVIO.DriveStartup.WizardEngine.Steps;
	using DRAVEVIO.StepDesigner.Core.Api;
	using DRAVEVIO.StepDesigner.Core.Api.Projects;
	using DRAVEVIO.StepDesigner.Core.Api.Validation;
	using DRAVEVIO.WizardEngine.Api.ProjectManagement;
	using DRAVEVIO.WizardEngine.Api.Steps;

	/// <summary>
	/// Command to save to XML File.
	/// </summary>
	public class SaveXMLAsCommand : Command
	{
		public SaveXMLAsCommand(IFileSystem fileSystem, IDesignerProjectManager designerProjectManager, IStepDefinitionSchemaValidator oldStepDefinitionSchemaValidator, ServiceFactory<IUIService> userInterfaceService,
			ISaveStepDefinitionValidationStrategy saveValidationStrategy, IVersioning versioningService, IWizardStepsLoader wizardStepsLoader, IWziardStepsPersister wziardStepsPersister, IDSLoggerManager loggerManager)
			: base(StepDesignerCommands.SaveXMLAsCommand, loggerManager)
		{
			this.fileSystem = fileSystem;
			this.designerProjectManager = designerProjectManager;
			this.oldStepDefinitionSchemaValidator = oldStepDefinitionSchemaValidator;
			this.userInterfaceService = userInterfaceService;
			this.saveValidationStrategy = saveValidationStrategy;
			this.versioningService = versioningService;
			this.wizardStepsLoader = wizardStepsLoader;
			this.wziardStepsPersister = wziardStepsPersister;
		}

		#region Begin Fields

		private readonly IFileSystem fileSystem;
		private readonly IDesignerProjectManager designerProjectManager;
		private readonly IStepDefinitionSchemaValidator oldStepDefinitionSchemaValidator;

		private readonly ServiceFactory<IUIService> userInterfaceService;

		private readonly ISaveStepDefinitionValidationStrategy saveValidationStrategy;
        private readonly IVersioning versioningService;

		private readonly IWizardStepsLoader wizardStepsLoader;
		private readonly IWziardStepsPersister wziardStepsPersister;
		#endregion

		#region Implementation of ICommand
		/// <summary>
		/// Saves content of the XML file editor to the new file.
		/// </summary>
		/// <param name="parameter">Parameters are ignored.</param>
		public override void Execute(object parameter)
		{
			this.LogUsage(parameter);
			try
			{
				// Editor must be set before Execute. If it is null, the NullReferenceException is
				// caught below and reported as a save failure.
				this.oldStepDefinitionSchemaValidator.ValidateContentAgainstSchemaString(this.Editor.GetContent());

				// The version defaults to the project manager's FileVersion. It is replaced by the
				// versioning service's value only when a current file is open.
				string vCurrentFile = this.designerProjectManager.FileVersion;

				if (this.designerProjectManager.CurrentFile != null)
				{
					vCurrentFile = this.versioningService.GetVersion(this.designerProjectManager.CurrentFile);
				}

				var vStepDefinition = new DefinitionConfig { Status = "Draft", Version = vCurrentFile };

				ICollection<IWizardStep> vWizardSteps = this.wizardStepsLoader.LoadStepsFromContent(this.Editor.GetContent());

				// When validation returns false, the method ends without showing a dialog or a
				// message from this code.
				if (this.saveValidationStrategy.Validate(vWizardSteps))
				{
					var vSaveDialog = new SaveFileDialog { Filter = Settings.Default.StepDefinitionFileFilter };

					if (vSaveDialog.ShowDialog() == DialogResult.OK)
					{
						string vFileName = vSaveDialog.FileName;
						string vPersistToString = this.wziardStepsPersister.PersistToString(vWizardSteps, vStepDefinition);

						// The serialised text replaces the editor content first, because both save
						// paths below read it back from the Editor.
						this.Editor.DisplayContent(vPersistToString);

						// Exact, case-sensitive string comparison with the current file's path.
						if (vFileName != this.designerProjectManager.CurrentFile)
						{
							this.SaveContentOnNewFile(vFileName);
							return;
						}

						// For the current file, the project manager receives the content and
						// reloads the project, instead of this command writing through the file
						// system.
						this.designerProjectManager.SetFileContent(this.Editor.GetContent());
						this.designerProjectManager.LoadProject(vFileName);
					}
				}
			}
			catch (Exception vEx)
			{
				// Catches exceptions from every step above, including schema checks, step loading,
				// persisting, writing and reloading.
				this.m_loggerManager.LogError(vEx);

				string vErrorMessage = string.Format(Translator.Translate("Save failed: {0}"), vEx.Message);
				this.userInterfaceService().ShowError(vErrorMessage);
			}
		}
		#endregion

		/// <summary>
		/// Writes the editor text to fileName and has the project manager sign and encrypt it when
		/// required. It then asks the user whether to switch to that file.
		/// </summary>
		private void SaveContentOnNewFile(string fileName)
		{
			this.fileSystem.File.WriteAllText(fileName, this.Editor.GetContent());
			this.designerProjectManager.SignAndEncryptFilesIfRequired(fileName);

			// If the user declines, the written file stays on disk and the current project stays
			// loaded. If the user agrees, any loaded project is unloaded before the new file is
			// loaded.
			if (this.userInterfaceService().Confirm($"{fileName} already exists. Do you want to replace?", ""))
			{
				if (this.designerProjectManager.IsProjectPresent) 
				{
					this.designerProjectManager.UnloadProject();
				}

				this.designerProjectManager.LoadProject(fileName);
            }
		}

		/// <summary>
		/// Gets or sets the editor currently displaying step definition XML.
		/// </summary>
		public IXmlFileEditorView Editor { get; set; }
	}
}
