/*
 * A dialog view model for building a lineup from a package tree. The add command reads the package
 * selected in PackagesTreeViewModel and wraps it in a lineup item. It asks SelectedLineup to
 * validate that item, then either shows the error or appends the item. The OK command is enabled
 * only while the lineup reports itself valid, and it closes the window passed in with a true
 * dialog result. The caller then reads Result, which turns the lineup items into
 * ProjectElementInfo records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine;
using System.Windows.Input;
using DRAVEVIO.DriveStartup.Download;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WpfControls.Commands;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    public class SelectLineupViewModel : ISelectLineupCommonViewModel
    {
        #region Fields

        /// <summary>
        /// When true, the lineup is limited to a single item: adding is disabled as soon as the
        /// lineup holds any item.
        /// </summary>
        private readonly bool ifSoftwareDownload;
        private readonly IUIService uiService;
        #endregion

        #region Constructor

        public SelectLineupViewModel(PackagesTreeViewModel packagesTreeViewModel, LineUpViewModel lineUpModel, IUIService uiService, bool ifSoftwareDownload)
        {
            this.ifSoftwareDownload=ifSoftwareDownload;
            this.uiService= uiService;
            this.PackagesTreeViewModel = packagesTreeViewModel;
            this.SelectedLineup = lineUpModel;
            this.OkCommand = new RelayCommand(OkClick, OkEnabled);
            this.AddSelectedPackage = new RelayCommand(AddSelectedHandler, AddSelectedEnabled);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the add selected package command.
        /// </summary>
        public ICommand AddSelectedPackage { get; private set; }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        public ICommand OkCommand { get; set; }

        /// <summary>
        /// Get package tree view model
        /// </summary>
        public PackagesTreeViewModel PackagesTreeViewModel { get; private set; }

        /// <summary>
        /// Get the list of selected projects.
        /// </summary>
        public IEnumerable<ProjectElementInfo> Result
        {
            get
            {
                // Each read builds a new list, so later lineup changes do not alter a list already
                // returned. Index is the item's position in the lineup, so the third item gets 2.
                // Each item's Package and its StepsDefinition are dereferenced and must not be
                // null.
                return this.SelectedLineup.Items.Select((item, index) =>
                {
                    ProjectElementInfo result = new ProjectElementInfo();
                    result.Package = item.Package;
                    result.IsPrimary = item.IsPrimary;
                    result.PackageVersion = item.Package.Version;
                    result.StepsDefinitionVersion = item.Package.StepsDefinition.Version;
                    result.Identyfier = item.Identyfier;
                    result.Index = index;
                    return result;
                }).ToList();
            }
        }

        /// <summary>
        /// Gets the selected lineup.
        /// </summary>
        public LineUpViewModel SelectedLineup { get; private set; }

        #endregion

        #region Private methods

        private bool AddSelectedEnabled(object c)
        {
            // Adding needs a selected tree node that carries a package; in download mode the
            // lineup must also still be empty.
            if (this.PackagesTreeViewModel.SelectedItem == null || this.PackagesTreeViewModel.SelectedItem.Package == null)
            {
                return false;
            }

            if (!ifSoftwareDownload)
            {
                return true;
            }

            return SelectedLineup.Items.Count < 1;
        }

        private void OkClick(object c)
        {
            // The command parameter must be the dialog Window; any other value, including null,
            // makes the click do nothing.
            var wnd = c as System.Windows.Window;
            if (wnd == null)
            {
                return;
            }
            wnd.DialogResult = true;
            wnd.Close();
        }

        private void AddSelectedHandler(object c)
        {
            // This relies on AddSelectedEnabled having confirmed the selection. The cast throws if
            // the package is not a DriveStartupPackage.
            var selectedPackage = (DRAVEVIO.DriveStartup.Packaging.DriveStartupPackage) (this.PackagesTreeViewModel.SelectedItem).Package;
            LineupItemViewModel selectedItem = default;
            string boardType = string.Empty;
            // A board type is set only when there is exactly one software package; with two or
            // more, it stays empty.
            if (selectedPackage.SoftwarePackages.Count() == 1)
            {
                boardType = (this.PackagesTreeViewModel.SelectedItem.Package as DRAVEVIO.DriveStartup.Packaging.DriveStartupPackage).SoftwarePackages.First().Info.BoardType;
            }
            selectedItem = new LineupItemViewModel(selectedPackage, boardType);

            // A null result means the item may be added; otherwise the message is shown and the
            // lineup is left unchanged.
            var error = SelectedLineup.ValidateAdd(selectedItem);
            if (error != null)
            {
                this.uiService.ShowError(error);
                return;
            }
            this.SelectedLineup.Add(selectedItem);
        }

        private bool OkEnabled(object c)
        {
            return SelectedLineup.IsValid;
        }
        #endregion
    }
}
