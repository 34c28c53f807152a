using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// Interface for elements that implement diagram output element drawing
    /// </summary>
    public interface IDiagramOutputElementDrawing
    {
        /// <summary>
        /// The drawing method for diagram output elements
        /// </summary>
        void DrawDiagramOutputElement(ref PathFigure figure);
    }
}
