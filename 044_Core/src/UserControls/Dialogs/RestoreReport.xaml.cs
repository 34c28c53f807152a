/*
 * Shows a report text in a dialog and lets the user save it to a text file. The constructor counts
 * the report's lines once, and Show uses that count to pick a narrow page layout for short reports
 * before creating the window.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;

namespace Core.UserControls.Dialogs
{
    public partial class RestoreReport : DialogControl
    {
        private int LineCount { get; set; }

        public RestoreReport(string report)
        {
            InitializeComponent();
            reportText.Inlines.Add(new Run(report));
            LineCount = CountLines(report);
        }

        public void Show()
        {
            // For example, "a\nb" counts as 2 lines, so the dialog gets a fixed 267 width and page
            // viewing.
            if (LineCount < 15)
            {
                Width = 267d;
                reportReader.ViewingMode = FlowDocumentReaderViewingMode.Page;
            }
            DialogWidth = (int)Width;
            DialogHeight = (int)Height;
            base.CreateCustomWindow();
        }

        private static int CountLines(string text)
        {
            // Starts at 1 because text with no newline is one line. Each '\n' adds one, so a
            // trailing newline counts an extra line.
            int count = 1;
            int index = 0;
            while ((index = text.IndexOf('\n', index)) != -1)
            {
                count++;
                // Steps past the newline just found; otherwise IndexOf would keep returning it.
                index++;
            }
            return count;
        }

        private void SaveReportButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "";
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.Filter = "";
            bool? dialogResult = saveFileDialog.ShowDialog();
            // Both null and false mean the user cancelled, so nothing is written.
            if (dialogResult != true)
            {
                return;
            }
            StreamWriter writer = new StreamWriter(new FileStream(saveFileDialog.FileName, FileMode.Create));
            // Header runs each get their own line, while body runs are written as they are and
            // keep their own line breaks.
            foreach (Run run in reportHeader.Inlines.OfType<Run>())
            {
                writer.WriteLine(run.Text);
            }
            foreach (Run run in reportText.Inlines.OfType<Run>())
            {
                writer.Write(run.Text);
            }
            writer.Close();
        }
    }
}
