/*
 * Grouped-list view model for diagram outputs. It mirrors the element's used and hovered flags and
 * notifies bindings after each write.
 */
using Dravevio.NextGenAP.Controls.Abstract;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public class DiagramOutputElementViewModel : GroupedElementViewModel<BaseDiagramOutputElement>
    {
        public bool IsUsed
        {
            get => _element.IsUsed;
            set
            {
                // The element is updated before the notification, so listeners always read the new
                // value.
                _element.IsUsed = value;
                RaisePropertyChanged(nameof(IsUsed));
            }
        }

        public bool IsHovered
        {
            get => _element.IsHovered;
            set
            {
                _element.IsHovered = value;
                RaisePropertyChanged(nameof(IsHovered));
            }
        }
    }
}
