namespace Core.Modules.WindowManager.View
{
    /// <summary>
    /// This class represents a view document.
    /// It is used to store information about a particular (tab)window.
    /// </summary>
    public class ViewDocument
    {
        /// <summary>
        /// Id and Title start empty rather than null; ContentObjectType is not set and stays null
        /// until assigned.
        /// </summary>
        public ViewDocument()
        {
            Id = string.Empty;
            Title = string.Empty;
        }

        public string ContentObjectType { get; set; }

        public string Id { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Height, Left, Top and Width default to zero until assigned.
        /// </summary>
        public double Height { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Width { get; set; }
    }

}
