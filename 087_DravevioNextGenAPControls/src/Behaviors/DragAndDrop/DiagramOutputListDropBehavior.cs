/*
 * Handles drops of IO elements onto a diagram output list. The dropped element is reused as is
 * rather than copied, and on drop end a message is published. It carries the current sequence
 * host's channel and drive node, the list control, the element and the mouse position.
 */
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Behaviors;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop
{
    public class DiagramOutputListDropBehavior : BaseDropBehavior<BaseIoElement>
    {
        #region Overrides

        protected override BaseElementDropInfo PreviewAssociatedObjectOnDrop(System.Windows.DragEventArgs dragEventArgs)
        {
            // The as-cast returns null when the payload under the BaseElementDropInfo key is not
            // IO element drop info.
            return dragEventArgs.Data.GetData(typeof(BaseElementDropInfo)) as IoElementDropInfo;
        }

        protected override BaseElement CreateNewElement(BaseElementDropInfo elementDropInfo)
        {
            // The explicit cast throws InvalidCastException when the element is not a BaseElement.
            return (BaseElement)elementDropInfo.Element;
        }

        protected override void AssociatedObjectOnNewElementDropEnd(BaseElement element, BaseElement originalElement, Point mousePosition)
        {
            // Nothing is published unless the associated object is an ItemsControl.
            if (AssociatedObject is not ItemsControl outputListItemControl)
            {
                return;
            }

            // The hard cast throws when the resolved host is not a SequenceHost, while a null host
            // passes through to the check below.
            var hst = (SequenceHost)SequenceHostHelper.Resolve().GetHost();

            if (hst is null)
            {
                return;
            }

            Messager.Instance.Publish(
                       new FetchDiagramOutputFromShelfMessage(hst.Channel, hst.DriveNode, outputListItemControl, element as BaseIoElement, mousePosition));
        }

        #endregion
    }
}
