namespace Dravevio.NextGenAP.App.ViewModels
{
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.BlockElements;
    using Dravevio.NextGenAP.Core.Models;
    using Dravevio.NextGenAP.Controls;
    using Dravevio.NextGenAP.Controls.Hosts;
    using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;

    /// <summary>
    /// Inner presentation object of <see cref="BaseDiagramOutputElement"/> for the sequence list.
    /// </summary>
    /// <seealso cref="GroupedElementViewModel{T}" />
    public class DiagramOutputElementViewModel : GroupedElementViewModel<BaseDiagramOutputElement>
    {
        /// <summary>
        /// Writes through to the wrapped element and then raises the change, so the list entry and
        /// the diagram element show the same used state.
        /// </summary>
        public bool IsUsed
        {
            get => this._element.IsUsed;
            set
            {
                this._element.IsUsed = value;
                this.RaisePropertyChanged(nameof(this.IsUsed));
            }
        }

        /// <summary>
        /// Reads and writes the wrapped element's hover flag, so the list and the diagram highlight
        /// together.
        /// </summary>
        public bool IsHovered
        {
            get => this._element.IsHovered;
            set
            {
                this._element.IsHovered = value;
                this.RaisePropertyChanged(nameof(this.IsHovered));
            }
        }
    }
}
