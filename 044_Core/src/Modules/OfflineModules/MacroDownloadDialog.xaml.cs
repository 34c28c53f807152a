/*
 * Asks the user how to download macros. The constructor stores the message and the owner window,
 * and the Loaded handler shows that message with translated labels. Each button sets a true
 * DialogResult, records its choice and closes the window, so the caller reads DownloadType once
 * ShowDialog returns true.
 */
#pragma warning disable BabelXmlLib_AllowStringLiterals, BabelXmlLib_CodeQuality, BabelXmlLib_Formatters, BabelXmlLib_Variables
using System.Windows;
using Core.Utils;

namespace Core.Modules.OfflineModules
{
    public partial class MacroDownloadDialog : Window
    {
        private string mSelectString { get; set; }
        private MacroDownLoadType mType { get; set; }
        /// <summary>
        /// Keeps its default value if the window is closed without either button, in which case
        /// DialogResult is not true.
        /// </summary>
        internal MacroDownLoadType DownloadType { get => mType; set => mType = value; }
        public MacroDownloadDialog(string text, Window ownerwindow) 
        {
            InitializeComponent();
            this.Owner = ownerwindow;
            mSelectString = text;
            Loaded += MacroDownloadDialog_Loaded;
        }

        private void MacroDownloadDialog_Loaded(object sender, RoutedEventArgs e) {
            RestoreBtn.Content = InstanceContainer.Localization.GetTranslation("58924");
            DownloadText.Text = mSelectString;
            MacrosOnlyBtn.Content = InstanceContainer.Localization.GetTranslation("58828");
            this.Title = InstanceContainer.Localization.GetTranslation("59030");
        }

        private void RestoreBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            mType = MacroDownLoadType.FullRestore;
            Close();
        }

        private void MacrosOnlyBtn_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
            mType = MacroDownLoadType.MacrosOnly;
            Close();
        }
    }
}
