namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// Interface for selectable objects.
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// Gets or sets a value indicating if an element has been selected.
        /// </summary>
        bool IsSelected { get; set; }
    }
}
