namespace PdfControlLibrary
{
    /// <summary>
    /// A PDF viewer that can load files and navigate inside them
    /// </summary>
    public interface IPdfViewer
    {
        /// <summary>
        /// The strategies read this to decide whether to resolve a new viewer.
        /// </summary>
        bool IsClosed { get; set; }

        void Dispose();

        bool Goto(string destination);

        bool GoToAcrobatReaderPage(int pageNumber);

        bool LoadFile(string Filename);

        bool LoadFile(string Filename, string destination);
    }
}
