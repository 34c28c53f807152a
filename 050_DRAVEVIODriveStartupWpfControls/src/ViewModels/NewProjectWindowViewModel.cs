using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    /// <summary>
    /// The new-project window's choices: name, location (optionally a folder of the project's own)
    /// and the package. Accepting builds the project through the caller's builder.
    /// </summary>
    public class NewProjectWindowViewModel
    {
        private readonly Func<NewProjectWindowViewModel, ProjectInfo> resultBuilder;
        private readonly IUIService uiService;

        public NewProjectWindowViewModel(IEnumerable<DriveStartupPackage> packages, Func<NewProjectWindowViewModel, ProjectInfo> resultBuilder,
            IUIService uiService, ICommand packageDetailsCommand)
        {
            Packages = packages.ToList();
            SelectedPackage = Packages.FirstOrDefault();
            this.resultBuilder = resultBuilder;
            this.uiService = uiService;
            PackageDetailsCommand = packageDetailsCommand;
        }

        public IList<DriveStartupPackage> Packages { get; }

        public DriveStartupPackage SelectedPackage { get; set; }

        public string ProjectName { get; set; }

        public string ProjectLocation { get; set; }

        public bool CreateDirectoryForProject { get; set; }

        public ICommand PackageDetailsCommand { get; }

        public ProjectInfo Result { get; private set; }

        /// <summary>A name and a package are needed; otherwise the window stays open with an error.</summary>
        public bool Accept()
        {
            if (string.IsNullOrWhiteSpace(ProjectName) || SelectedPackage == null)
            {
                uiService.ShowError("Enter a project name and choose a package.");
                return false;
            }

            Result = resultBuilder(this);
            return Result != null;
        }
    }
}
