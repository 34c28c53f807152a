/*
 * Finds a block element's RTF legend document and loads it into a flow document. The static
 * ShowLegend gets the folder setting from the shared Instance. It joins that setting with the
 * application base directory and the last two namespace segments of the element's type. When there
 * is no element, no file, or the load fails, it builds a paragraph with a localized message
 * instead.
 */
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.Tools.Common.Localization;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Dravevio.NextGenAP.Controls.Models
{
    public class ElementInspector
    {
        private static ElementInspector _instance;

        /// <summary>
        /// The object is created on first access, and every later call returns the same object, so
        /// the InspectorDocumentPath set on it is what ShowLegend reads.
        /// </summary>
        public static ElementInspector Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ElementInspector();
                }

                return _instance;
            }
        }

        /// <summary>The folder, below the block's own, that holds the legend documents.</summary>
        public string InspectorDocumentPath { get; set; } = string.Empty;

        internal static void ShowLegend(object obj)
        {
            // A null argument stays null here and reaches the check below, but an object of any
            // other type throws InvalidCastException.
            var blockElement = (BlockElement)obj;

            if (blockElement == null)
            {
                Paragraph paragraph = new Paragraph();
                string text = LocalizationManager.Instance["infotipnolegend"];
                paragraph.Inlines.Add(text);
                return;
            }

            string[] namespaces = blockElement.GetType().Namespace.Split('.');

            // For example, for type T in namespace A.B.C, the path becomes base
            // directory\B\C\InspectorDocumentPath\TLegend.rtf.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, namespaces[namespaces.Count() - 2]);
            path = Path.Combine(path, namespaces[namespaces.Count() - 1]);
            path = Path.Combine(path, Instance.InspectorDocumentPath);
            path = Path.Combine(path, $"{blockElement.GetType().Name}Legend.rtf");

            if (File.Exists(path))
            {
                try
                {
                    // Any failure while opening the file or parsing the RTF goes to the catch
                    // below.
                    using (FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var inspectorDocument = new FlowDocument();
                        new TextRange(inspectorDocument.ContentStart, inspectorDocument.ContentEnd).Load(fileStream, DataFormats.Rtf);
                    }
                }
                catch
                {
                    Paragraph paragraph = new Paragraph();
                    string text = LocalizationManager.Instance["legendfileisopened"];
                    paragraph.Inlines.Add(text);
                }
            }
            else
            {
                Paragraph paragraph = new Paragraph();
                string text = LocalizationManager.Instance["legendfilenotfound"];
                paragraph.Inlines.Add(text);
            }
        }
    }
}
