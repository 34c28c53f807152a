namespace Core.Lib.Xaml
{
    using System.Windows.Documents;

    /// <summary>
    /// Reads an RTF file and converts it to a FlowDocument
    /// </summary>
    public interface IRtfToFlowDocumentConverter
    {
        /// <summary>
        /// Reads an RTF file and converts it to a FlowDocument
        /// </summary>
        /// <param name="filePath">RTF file path</param>
        /// <returns>FlowDocument</returns>
        FlowDocument Convert(string filePath);
    }
}
