/*
 * Lets the user edit a comment stored in the configuration of the wizard's current step. Connect
 * resolves the navigation and project management services and subscribes to step changes, which
 * alone turn the button on. A click opens a modal dialog prefilled from the current step's
 * configuration and, on OK, writes the text back and marks the project dirty.
 */
using System;
using System.Drawing;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Controls
{
	/// <summary>
	/// Button control that opens the comment edit dialog.
	/// </summary>
	public class CommentButton : DRAVEVIO.DriveStartup.Forms.Button, DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardConnectable
	{
		#region -- Initialization --

		/// <summary>
		/// Initializes a new instance of this type.
		/// </summary>
		public CommentButton()
		{
			this.InitializeComponent();

			// Stays disabled until a step change after Connect enables it, so the user cannot
			// click before the services are set.
			this.Enabled = false;

			this.Click += this.OnClick;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.FlatAppearance.BorderSize = 0;
			this.Image = Properties.Resources.CommentsControl;

			this.ResumeLayout(false);
		}

		#endregion

		#region -- IWizardConnectable Members --

		/// <summary>
		/// Initializes this component with the provided context.
		/// </summary>
		/// <param name="context">The context to use for initialization.</param>
		public virtual void Connect(DRAVEVIO.DriveStartup.WizardEngine.IWizardContext context)
		{
			_navigationService = context.Resolve<DRAVEVIO.DriveStartup.WizardEngine.INavigationService>();

			_navigationService.StepChanged += OnStepChanged;

			_projectManagement = context.Resolve<IProjectManagementService>();
		}

		/// <summary>
		/// Disconnects from the wizard context.
		/// </summary>
		public virtual void Disconnect()
		{
		}

		#endregion

		#region -- Private Members --

		private void OnStepChanged(object sender, EventArgs args)
		{
			IWizardStep currentStep = _navigationService.CurrentStep;
			// A missing step, a disabled step, or one that cannot apply each leave the button
			// disabled.
			this.Enabled = currentStep != null
							&& currentStep.Enabled
							&& currentStep.CanApply;
		}

		private void OnClick(object sender, EventArgs e)
		{
			using (CommentDialog dialog = new CommentDialog())
			{
				dialog.StartPosition = FormStartPosition.CenterParent;

				IWizardComponent element = _navigationService.CurrentStep;
				// The key joins the step identifier with the comment suffix, giving each step its
				// own comment entry.
				string key = element.Identyfier + M.DataStorageKeys.ElementComment;
				DRAVEVIO.DriveStartup.WizardEngine.Configuration.IConfiguration config = element.Configuration;
				// Prefills only when a comment was stored before; otherwise the dialog keeps its
				// own initial text.
				if (config.Contains(key))
					dialog.Comment = config[key].Value;

				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// Cancelling skips this, leaving the stored comment and the project's dirty
					// state unchanged.
					config.Set(key, dialog.Comment);
					_projectManagement.MarkProjectDirty();
				}
			}
		}

		private DRAVEVIO.DriveStartup.WizardEngine.INavigationService _navigationService;
		private IProjectManagementService _projectManagement;
		#endregion
	}
}
