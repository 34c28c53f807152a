/*
 * Shows a modal dialog in which channels are matched to configurations or software packages, then
 * reports what the user chose. Each AssignDongles overload fills the view model on the window's
 * dispatcher thread, shows the window modally and calls ShowWpfWindowOwner once it closes. The Get
 * methods then read the same Model.Items and turn each row into an AssignDongleIdWindowItem. They
 * reflect the most recent AssignDongles call, so they belong after it.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Download;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DRAVEVIO.DriveStartup.WpfControls.Windows
{
    /// <summary>
    /// Interaction logic for AssignDongleIdsWindow.xaml
    /// </summary>
    public partial class AssignDongleIdsWindow : Window, IAssignDongleIdsWindowView
    {
        private readonly IDSLoggerManager _loggerManager;
        private AssignDongleIdsViewModel _model;
        public AssignDongleIdsViewModel Model
        {
            get => _model;
            set
            {
                // DataContext is replaced together with the field, so the XAML bindings follow a
                // swapped model.
                _model = value;
                DataContext = value;
            }
        }

        public AssignDongleIdsWindow(AssignDongleIdsViewModel model, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;

            InitializeComponent();
            Model = model;
        }
        /// <summary>
        /// Returns true without showing the dialog when Initialize yields no rows. Otherwise it
        /// returns true only when ShowDialog returns true; false and null both count as cancelled.
        /// </summary>
        public bool AssignDongles(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager, IProjectManagementService projectManagementService)
        {
            var result = false;

            // Dispatcher.Invoke runs synchronously, so result is set before the method returns,
            // even when the caller is on another thread.
            Dispatcher.Invoke(() =>
            {
                Model.Initialize(channels, configurationManager.GetAll(), projectManagementService.CurrentProject.PackagesInformations);

                if (Model.Items.Count == 0)
                {
                    result = true;
                }
                else
                {
                    result = ShowDialog() == true;
                }

                // Runs whether the dialog was shown or skipped.
                this.ShowWpfWindowOwner();
            });

            return result;
        }

        /// <summary>
        /// Unlike the bool overload, this one shows the dialog even when there are no rows. For
        /// example, rows selecting channels with DongleId "A" and "B" and Software "X" and "Y" give
        /// {A: X, B: Y}. ToDictionary throws if two rows select channels with the same DongleId.
        /// </summary>
        public Dictionary<string, string> AssignDongles(IEnumerable<IChannelInfo> channels, IEnumerable<ProjectElementInfo> infos, IEnumerable<IConfiguration> configurations)
        {
            var result = false;
            Dispatcher.Invoke(() =>
            {
                Model.Initialize(channels, infos, configurations);
                Activate();
                result = ShowDialog() == true;
                this.ShowWpfWindowOwner();
            });

            // Logs every info after the dialog closes, whether it was accepted or cancelled.
            foreach (var info in infos)
            {
                _loggerManager.LogImportantInfo($"{info.DongleId} - {info.Index}");
            }

            if (!result)
            {
                return new Dictionary<string, string>();
            }

            return Model.Items.Where(item => item.SelectedItem != null).ToDictionary(item => ((IChannelInfo)item.SelectedItem).DongleId, item => item.Software);
        }

        /// <summary>
        /// With 3 configurations and 2 channels this returns true. With 0 channels it is always
        /// true. Both sequences are enumerated in full.
        /// </summary>
        public bool CanAssign(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager)
        {
            return configurationManager.GetAll().Count() >= channels.Count();
        }

        public ICollection<AssignDongleIdWindowItem> GetDeselected()
        {
            var result = new List<AssignDongleIdWindowItem>();
            foreach (var item in Model.Items.Where(item => item.Deselected))
            {
                var windowItem = ToWindowItem(item);
                result.Add(windowItem);
            }
            return result;
        }

        public IEnumerable<AssignDongleIdWindowItem> GetItems()
        {
            var result = new List<AssignDongleIdWindowItem>();
            foreach (var item in Model.Items)
            {
                var windowItem = ToWindowItem(item);
                result.Add(windowItem);
            }
            return result;
        }

        public IEnumerable<AssignDongleIdWindowItem> GetReselected()
        {
            var result = new List<AssignDongleIdWindowItem>();
            foreach (var item in Model.Items.Where(item => item.Reselected))
            {
                var windowItem = ToWindowItem(item);
                result.Add(windowItem);
            }
            return result;
        }

        public ICollection<AssignDongleIdWindowItem> GetSelected()
        {
            var result = new List<AssignDongleIdWindowItem>();
            foreach (var item in Model.Items.Where(item => item.SelectedItem != null))
            {
                var windowItem = ToWindowItem(item);
                result.Add(windowItem);
            }
            return result;
        }

        /// <summary>
        /// The as cast turns a selection that is not an IChannelInfo into null rather than
        /// throwing.
        /// </summary>
        private AssignDongleIdWindowItem ToWindowItem(AssignmentViewModel c)
        {
            var result = new AssignDongleIdWindowItem
            {
                SelectedItem = c.SelectedItem as IChannelInfo,
                Configuration = c.Configuration,
                Software = c.Software
            };
            return result;
        }
    }
}
