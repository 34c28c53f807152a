/*
 * Packs a shelf drop into a message for one channel and drive node: the target items control, the
 * dropped IO element and the mouse point. All three are get-only and set at construction.
 */
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message for fetching a diagram output from a shelf element.
    /// </summary>
    public class FetchDiagramOutputFromShelfMessage : BaseDriveConnectionMessage
    {
        public FetchDiagramOutputFromShelfMessage(int channel, int driveNode, ItemsControl itemsControl, BaseIoElement droppedElement, Point mousePosition) : base(channel, driveNode)
        {
            ItemsControl = itemsControl;
            DroppedElement = droppedElement;
            MousePosition = mousePosition;
        }

        public ItemsControl ItemsControl { get; }

        public BaseIoElement DroppedElement { get; }

        /// <summary>
        /// Point is a struct, so this holds a copy that later mouse moves cannot change.
        /// </summary>
        public Point MousePosition { get; }

    }
}
