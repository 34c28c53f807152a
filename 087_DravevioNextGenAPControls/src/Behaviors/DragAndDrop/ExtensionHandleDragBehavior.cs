/*
 * Lets the user drag a block's extension handle vertically to preview a new size before dropping.
 * When a drag starts, a drop info wrapping the handle is packed into a DataObject and published
 * through the messenger. The adorner step puts a preview adorner on the adorner layer of the
 * diagram host that holds the handle's block. Mouse moves then update that preview, and it comes
 * off the layer when the drag ends.
 */
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.Tools.Common.Messaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    public partial class ExtensionHandleDragBehavior : BaseDragBehavior<ExtensionHandle>
    {
        /// <summary>The preview of the resized block, shared by the drag and the drop behavior.</summary>
        public static ExtensionHandleAdorner ExtensionHandleAdorner;

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();
            // The north-south cursor signals, before any press, that this handle is dragged up and
            // down.
            AssociatedObject.Cursor = Cursors.ScrollNS;
        }

        protected override void SendRequestToGetDataObject(MouseEventArgs mouseEventArgs, Point draggingStartingPoint)
        {
            var extensionHandle = (ExtensionHandle)AssociatedObject as ExtensionHandle;
            if (extensionHandle != null)
            {
                var dataObject = new DataObject();
                var elementDropInfo = new ExtensionHandleDropInfo(extensionHandle);
                // The payload is stored under the base drop info type, which is the key the drop
                // side reads with.
                dataObject.SetData(typeof(BaseElementDropInfo), elementDropInfo);
                // The DataObject is not returned; it goes out in a message so another part of the
                // program can run the actual drag.
                Messager.Instance.Publish(new DataObjectOfDraggedElementFetchedMessage(extensionHandle, mouseEventArgs, dataObject, extensionHandle));
            }
        }

        protected override AdornerLayer CreateAdorner(BaseElement draggedElement)
        {
            // Setting the drag scope to the main window's content lets the drag be tracked across
            // the whole window.
            DragScope = Application.Current.MainWindow.Content as FrameworkElement;
            var extensionHandle = (ExtensionHandle)AssociatedObject as ExtensionHandle;
            var blockElement = extensionHandle.GetParent<BlockElement>();
            var diagramHost = blockElement.GetParent<DiagramHost>();

            // A block outside any diagram host has no layer for a preview, so an error is logged
            // and null comes back with no adorner created.
            if (diagramHost == null)
            {
                Logger.Instance.Error(Dravevio.NextGenAP.Localization.Localization.GetString("LOG_ERROR_UNABLETOPERFORMACTION"));
                return null;
            }

            var layer = AdornerLayer.GetAdornerLayer(diagramHost);

            // An adorner is bound to one element when it is built. The shared one is reused only
            // while it adorns this same host, and a new one is made on the first drag or when the
            // host differs.
            if(ExtensionHandleAdorner == null || ExtensionHandleAdorner.AdornedElement != diagramHost)
            {
                ExtensionHandleAdorner = new ExtensionHandleAdorner(diagramHost);
            }
            // This runs on every drag, so a reused adorner previews the current block and not the
            // one from the last drag.
            ExtensionHandleAdorner.SetBlockElement(blockElement);
            layer.Add(ExtensionHandleAdorner);
            return layer;
        }

        protected override void RemoveAdorner(AdornerLayer layer)
        {
            // The adorner leaves the layer, but the static field keeps it so the drop side and
            // later drags can still reach it.
            layer.Remove(ExtensionHandleAdorner);
            base.RemoveAdorner(layer);
        }

        protected override void PreviewAssociatedObjectOnDrag(MouseEventArgs mouseEventArgs)
        {
            var extensionHandle = (ExtensionHandle)AssociatedObject as ExtensionHandle;
            if (extensionHandle != null)
            {
                var block = extensionHandle.GetParent<BlockElement>();
                if (block == null)
                {
                    return;
                }

                // The position is taken relative to the block, so the preview gets coordinates
                // local to the block.
                ExtensionHandleAdorner.UpdateAdorner(mouseEventArgs.GetPosition(block));
            }
        }
        #endregion
    }
}
