/*
 * A drop-down button that attaches files to the current wizard step and lets the user prune them.
 * Each attachment is a configuration item on the step whose name starts with the step identifier
 * plus "_Attachment_" and whose value is a project-relative path to a copy inside the project's
 * attachments directory. Connect resolves every service and subscribes to step changes, so the
 * menu handlers depend on it having run. After each step change or menu action,
 * UpdateAttachmentImage turns the clip icon blue if the current step has any attachment key and
 * black otherwise.
 */
using System;
using System.Linq;
using System.IO.Abstractions;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using ContextMenu = DRAVEVIO.DriveStartup.Forms.ContextMenu;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class AttachmentButton : DropDownButton, IWizardConnectable, IComponentTextInitialization
    {
        private const string ATTACHMENT = "_Attachment_";
        /// <summary>
        /// Sits between the step identifier and a numeric suffix, so a step identified as "S1" gets
        /// keys such as "S1_Attachment_1".
        /// </summary>
        private readonly string keySuffix = ATTACHMENT;
        private IFileSystem fileSystem;
        private IDSLoggerManager _logger;
        private INavigationService navigation;
        private IProjectPathProvider projectPathProvider;
        private IProjectManagementService projectManagement;
        private ICommand attachCommand;
        private IUIService uiService;

        /// <summary>
        /// Initializes the control and its context menu.
        /// </summary>
        public AttachmentButton()
        {
            InitializeComponent();

            DrawArrow = false;

            var contextMenu = new ContextMenu();

            // InitializeComponentText re-translates these items by index, so their order matters.
            // The first item opens a file picker and the second opens the list editor.
            contextMenu.MenuItems.Add(Translator.Translate("STR_ATTACH_MENU_ADD_EXISTING")).Click += OnCreateNewClick;
            contextMenu.MenuItems.Add(Translator.Translate("STR_ATTACH_MENU_CREATE_NEW")).Click += OnAddItemClick;

            this.DropDownMenu = contextMenu;
            // Stays disabled until OnStepChanged runs after Connect and finds an applicable step.
            Enabled = false;
            UpdateAttachmentImage();
        }

        /// <inheritdoc/>
        public virtual void Connect(IWizardContext context)
        {
            _logger = context.Resolve<IDSLoggerManager>();
            projectManagement = context.Resolve<IProjectManagementService>();
            navigation = context.Resolve<INavigationService>();
            // Step changes drive both the enabled state and the icon colour.
            navigation.StepChanged += OnStepChanged;
            uiService = context.Resolve<IUIService>();
            fileSystem = context.Resolve<IFileSystem>();
            projectPathProvider = context.Resolve<IProjectPathProvider>();
            // Runs after each new attachment, with the current file as its argument.
            attachCommand = context.Resolve<ICommandRepository>().GetCommand(DriveStartupCommands.SaveProject);
        }

        /// <inheritdoc/>
        public virtual void Disconnect()
        {
        }

        /// <inheritdoc/>
        public virtual void InitializeComponentText()
        {
            // Assumes the two items added in the constructor are still at positions 0 and 1.
            DropDownMenu.MenuItems[0].Text = Translator.Translate(@"STR_ATTACH_MENU_ADD_EXISTING");
            DropDownMenu.MenuItems[1].Text = Translator.Translate(@"STR_ATTACH_MENU_CREATE_NEW");
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            FlatAppearance.BorderSize = 0;
            Image = Properties.Resources.paper_clip_black;
            ResumeLayout(false);
        }

        /// <summary>
        /// Builds the target path from the provider's relative path joined to the project location,
        /// and creates the attachments directory if it does not exist. An existing target is
        /// overwritten. Only the relative path is returned, so the stored value stays relative to
        /// the project.
        /// </summary>
        private string CopyFile(string file)
        {
            var currentProject = projectManagement.CurrentProject.Name;
            var projectLocation = projectManagement.CurrentProject.Location;
            var relativePath = projectPathProvider.GetAttachmentsDirectoryRelativePath(file, currentProject);
            var targetLocation = projectPathProvider.GetFullPath(projectLocation, relativePath);

            // Project/Attachments
            if (!fileSystem.Directory.Exists(projectPathProvider.GetAttachmentsDirectoryPath(projectManagement.CurrentProject)))
            {
                fileSystem.Directory.CreateDirectory(projectPathProvider.GetAttachmentsDirectoryPath(projectManagement.CurrentProject));
            }

            fileSystem.File.Copy(file, targetLocation, true);

            return relativePath;
        }

        /// <summary>
        /// Uses the file name alone, so "C:\a\Report.PDF" and "D:\b\report.pdf" both give
        /// "report.pdf". A null name becomes "".
        /// </summary>
        private string MakeFileNameLowerCase(string file)
        {
            return (fileSystem.Path.GetFileName(file) ?? "").ToLower();
        }

        private void OnCreateNewClick(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                var currentStep = navigation.CurrentStep;
                var keyPrefix = currentStep.Identyfier + keySuffix;

                // Duplicate check covers only this step's attachment keys and compares file names
                // without regard to directory or case. On a match, an error is shown and nothing
                // is copied or stored.
                if (currentStep.Configuration.Any(item => (item.Name ?? "").StartsWith(keyPrefix) && MakeFileNameLowerCase(item.Value ?? "") == MakeFileNameLowerCase(dlg.FileName)))
                {
                    uiService.ShowError(Translator.Translate("STR_ATTACHMENT_ALREADY_EXISTS"));
                    return;
                }

                // The copy happens before the key is chosen, so a failing copy leaves the
                // configuration unchanged.
                string attachmentPath = CopyFile(dlg.FileName);

                // Count before adding: the new key starts at prefix plus count+1, so one existing
                // attachment gives suffix 2. If a removed middle entry left that key still in use,
                // the suffix moves up until it names no existing entry.
                var itemsCount = currentStep.Configuration.Count(item => item.Name.StartsWith(keyPrefix)); //najpierw należy pobrać ilość plików, a dopiero później dodać ten, ktory się właśnie doda.

                var suffix = itemsCount + 1;
                // For example, with keys ending in 1 and 3, the count gives 3, which is taken, so
                // the suffix becomes 4.
                while (currentStep.Configuration.Any(item => item.Name == keyPrefix + suffix))
                {
                    suffix++;
                }

                string newItemKey = keyPrefix + suffix;
                currentStep.Configuration.Set(newItemKey, attachmentPath);
                attachCommand.Execute(projectManagement.CurrentFile);
            }

            // Also runs when the dialog is cancelled.
            UpdateAttachmentImage();
        }

        private void OnStepChanged(object sender, EventArgs e)
        {
            var step = navigation.CurrentStep;
            // Disabled when there is no step, or the step is not enabled or cannot apply.
            Enabled = step != null && step.Enabled && step.CanApply;
            UpdateAttachmentImage();
        }

        private void OnAddItemClick(object sender, EventArgs e)
        {
            var step = navigation.CurrentStep;
            var keyPrefix = step.Identyfier + keySuffix;
            var files = step.Configuration.Where(item => item.Name.StartsWith(keyPrefix)).ToList();
            string projectLocation = projectManagement.CurrentProject.Location;
            // Tag keeps the original configuration item so that entries removed in the dialog can
            // be traced back to their keys.
            var attachmentList = files.Select(item => new AttachmentItem
            {
                FullName = projectPathProvider.GetFullPath(projectLocation, item.Value),
                Name = fileSystem.Path.GetFileName(item.Value),
                Tag = item
            }).ToList();

            using (var dlg = new AttachmentList(_logger))
            {
                // The dialog gets a separate list, so attachmentList still holds the state from
                // before the dialog opened.
                dlg.Files = attachmentList.ToList(); //wyświetla pliki dodane wcześniej w liście
                dlg.ShowDialog();

                // Any item no longer in dlg.Files has its configuration entry removed. The copied
                // file on disk is not touched here.
                attachmentList.Where(attachment => !dlg.Files.Contains(attachment)).ToList().ForEach(item => step.Configuration.Remove(item.Tag as ConfigurationItem));
            }

            UpdateAttachmentImage();
        }

        private void UpdateAttachmentImage() //dodaje symbol spinacza do przycisku 
        {
            bool hasAttachments = false;
            // navigation is null until Connect, so the constructor's call always shows the black
            // clip.
            if (navigation != null)
            {
                var step = navigation.CurrentStep;
                if (step != null)
                {
                    var keyPrefix = step.Identyfier + keySuffix;
                    hasAttachments = step.Configuration.Any(item => item.Name.StartsWith(keyPrefix));
                }
            }

            if (hasAttachments)
            {
                Image = Properties.Resources.paper_clip_blue;
            }
            else
            {
                Image = Properties.Resources.paper_clip_black;
            }
        }
    }
}
