using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ParameterConverter.View
{
    /// <summary>
    /// The arrow on the header of the column a parameter list is sorted by: up for ascending, down for descending.
    /// </summary>
    public class SortAdorner : Adorner
    {
        private static readonly Geometry Ascending = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        private static readonly Geometry Descending = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

        public SortAdorner(UIElement element, ListSortDirection direction)
            : base(element)
        {
            Direction = direction;
        }

        public ListSortDirection Direction { get; private set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // No arrow on a header narrower than the arrow and its margin.
            if (AdornedElement.RenderSize.Width < 20)
            {
                return;
            }

            var transform = new TranslateTransform(AdornedElement.RenderSize.Width - 15, (AdornedElement.RenderSize.Height - 5) / 2);
            drawingContext.PushTransform(transform);
            drawingContext.DrawGeometry(Brushes.Black, null, Direction == ListSortDirection.Ascending ? Ascending : Descending);
            drawingContext.Pop();
        }
    }
}
