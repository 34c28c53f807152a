/*
 * Modal dialog that lets the user pick a print template from a supplied list and, when the
 * constructor's fileSelect flag is set, also choose a template file from disk. The constructor
 * fills the combo box and the localized texts. The event handlers keep TemplateName and
 * OfflineFilePath current, and callers read both properties after ShowDialog returns.
 */
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    public partial class SafetyPrintWizardSelector : Core.UserControls.ModalDialogControl, ISafetyPrintWizardSelector
    {
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;

        /// <summary>
        /// Empty until a file is chosen through the picker, and it keeps its last value if a later
        /// pick is cancelled.
        /// </summary>
        public string OfflineFilePath { get; private set; }
        public string TemplateName { get; private set; }

        /// <summary>
        /// TemplateNames may be null or empty; then the combo box stays empty and TemplateName
        /// remains an empty string.
        /// </summary>
        public SafetyPrintWizardSelector(List<string> TemplateNames, IUsageAnalyticsCollector usageAnalyticsCollector, ILocalizationProvider localizationProvider, bool fileSelect = false)
        {
            InitializeComponent();
            TemplateName = string.Empty;
            OfflineFilePath = string.Empty;
            _usageAnalyticsCollector = usageAnalyticsCollector;
            _localizationProvider = localizationProvider;
            if (TemplateNames != null && TemplateNames.Count > 0)
            {
                foreach (var entry in TemplateNames)
                {
                    cmbTemplateSelection.Items.Add(entry);
                }
                // Preselecting the first entry sets TemplateName even if the user never touches
                // the combo box: with names A and B, TemplateName starts as A.
                cmbTemplateSelection.SelectedIndex = 0;
                TemplateName = cmbTemplateSelection.SelectedItem.ToString();
            }
            DialogTitle = localizationProvider.GetTranslation(nameof(Properties.Resources.SafePrint_WizardSelectDialog_DialogTitle));
            DialogOkButtonText = localizationProvider.GetTranslation(nameof(Properties.Resources.SafePrint_WizardSelectDialog_TemplateSelect_Header));
            DialogCancelButtonText = localizationProvider.GetTranslation(nameof(Properties.Resources.SafePrint_WizardSelectDialog_TemplateSelect_Footer));
            
            lblSelectTemplate.Text = localizationProvider.GetTranslation(nameof(Properties.Resources.SafePrint_WizardSelectDialog_TemplateSelect_Header));
            lblSelectFile.Text = localizationProvider.GetTranslation(nameof(Properties.Resources.SafePrint_WizardSelectDialog_OfflineSelect_Header));
            btnFileSelect.Content = localizationProvider.GetTranslation(nameof(Properties.Resources.SafePrint_WizardSelectDialog_OfflineSelect_Footer));

            // Without file selection the file row is collapsed and the dialog shrinks to a height
            // of 150.
            if (fileSelect == false)
            {
                stackOpenFile.Visibility = Visibility.Collapsed;
                DialogHeight = 150;
                Height = 150;
            }
        }

        public new bool ShowDialog()
        {
            // True when the file row is hidden, which is when the constructor got fileSelect
            // false.
            bool offline = stackOpenFile.Visibility != Visibility.Visible;
            return CreateCustomWindow(null, offline, true);
        }
        
        private void SelectFileClick(object sender, RoutedEventArgs e)
        {

            var openFileDlg = new OpenFileDialog();
            openFileDlg.CheckFileExists = true;
            // The allowed file extensions are read from a resource string.
            openFileDlg.Filter = Properties.Resources.SafePrint_TemplateFileExtensions;
            var result = openFileDlg.ShowDialog();
            if (result == true)
            {
                OfflineFilePath = openFileDlg.FileName;
                lblFileName.Content = openFileDlg.FileName;
                // Enables OK after a successful pick, and the analytics event carries the template
                // name selected at that moment.
                IsOkButtonEnabled = true;

                _usageAnalyticsCollector.PublishEventData(nameof(Properties.Resources.UsageAnalytics_PrintTemplateTextName), _usageAnalyticsCollector.PropertiesFactory.GetNameProperty(TemplateName), null);
            }
            else
            {
                // Cancelling clears only the label, so OfflineFilePath and the OK button keep
                // their earlier state.
                lblFileName.Content = string.Empty;
            }
        }

        private void TemplateSelect(object sender, SelectionChangedEventArgs e)
        {
            TemplateName = cmbTemplateSelection.SelectedItem.ToString();
        }
    }
}
