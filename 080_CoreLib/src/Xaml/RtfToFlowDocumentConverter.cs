using Core.Lib.Interface;
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace Core.Lib.Xaml
{
    /// <summary>
    /// provides conversion from a rtf document to a flowdocument </summary>
    public class RtfToFlowDocumentConverter : IRtfToFlowDocumentConverter
    {
        /// <summary>
        /// instance of the filestreamprovider </summary>
        private IFileStreamProvider fileStreamProvider;

        /// <summary>
        /// constructor, takes and assigns a filestreamprovider</summary>
        /// <param name="fileStreamProvider">The filestreamprovider passed from outside</param>
        public RtfToFlowDocumentConverter(IFileStreamProvider fileStreamProvider)
        {
            this.fileStreamProvider = fileStreamProvider;
        }

        /// <summary>
        /// Convert to flowdocument </summary>
        /// <param name="filePath">The path to the rtf file</param>
        /// <returns>A flowdocument or null</returns>
        public FlowDocument Convert(string filePath)
        {
            Stream d = null;


            // Refs.:
            // https://stackoverflow.com/questions/16519480/convert-rtf-file-into-flowdocument-wpf-c-sharp

            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            d = fileStreamProvider.Load(filePath);
            // Stream.Null is treated the same as no stream, so both give null instead of an empty
            // document.
            if (d == null || d == Stream.Null)
            {
                return null;
            }

            FlowDocument flowDoc = new FlowDocument();
            var doc = new TextRange(flowDoc.ContentStart, flowDoc.ContentEnd);

            try
            {
                // The range spans the whole empty document, so loading fills flowDoc itself.
                doc.Load(d, DataFormats.Rtf);
            }
            catch (ArgumentException) // Corrupt RTF
            {
                return null;
            }
            // The stream is not disposed here, so closing it is left to the provider or the
            // caller.
            return flowDoc;
        }
    }
}
