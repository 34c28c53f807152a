/*
 * Runs a multiline regex search over document text on a BackgroundWorker and asks the view to
 * select the matched lines. BeginSearch packs the document and pattern into a WorkItem and starts
 * the worker. EvaluateMessage runs on the worker and calls view.SelectText itself. Dispose unhooks
 * the handler and releases the worker.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.XmlFileEditorControl;

namespace DocumentSearch
{
    internal class DocumentSearcher : IDisposable
    {
        private readonly IXmlFileEditorView view;
        private BackgroundWorker messageEvaluator;

        public DocumentSearcher(IXmlFileEditorView view)
        {
            this.view = view;
            this.messageEvaluator = new BackgroundWorker();
            this.messageEvaluator.DoWork += this.EvaluateMessage;
        }

        public void Dispose()
        {
            if (this.messageEvaluator != null)
            {
                this.messageEvaluator.DoWork -= this.EvaluateMessage;
                this.messageEvaluator.Dispose();
                this.messageEvaluator = null;
            }
        }

        public void BeginSearch(string document, string pattern)
        {
            // A request made while a search is still running is dropped, not queued.
            if (!this.messageEvaluator.IsBusy)
            {
                this.messageEvaluator.RunWorkerAsync(
                    new WorkItem { Document = document, Pattern = pattern });
            }
        }

        private void EvaluateMessage(object sender, DoWorkEventArgs e)
        {
            var workItem = (WorkItem)e.Argument;
            var pattern = workItem.Pattern;
            var document = workItem.Document;

            // Multiline lets ^ and $ match at each line boundary. If nothing matches, the view is
            // not called.
            var result = Regex.Match(document, pattern, RegexOptions.Multiline);
            if (result.Success)
            {
                var firstLineIndex = result.Captures[0].Index;
                // The line number is one-based. For "a\nb\ncd" with the match "cd" at index 4, the
                // prefix "a\nb\n" splits into 3 parts, so firstLine is 3.
                var firstLine = document.Substring(0, firstLineIndex).Split('\n').Length;
                var lines = result.Captures[0].Value.Split('\n');
                var lastLine = firstLine + lines.Length - 1;
                // This is the length of the match's last line, for example 2 for "cd", not the
                // total match length.
                var selectionLength = lines[lines.Length - 1].Length;
                this.view.SelectText(firstLine, selectionLength, lastLine);
            }
        }

        #region Nested type: WorkItem

        private class WorkItem
        {
            public string Document { get; set; }

            public string Pattern { get; set; }
        }

        #endregion
    }
}
