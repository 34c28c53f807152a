/*
 * Turns a press-and-move on the associated element into a WPF drag-and-drop, shown as a
 * semi-transparent floating copy of the element that follows the cursor. Mouse down arms the drag
 * and records the start point. The next move with the left button still pressed asks the subclass,
 * through SendRequestToGetDataObject, for the data. The drag only proceeds when a
 * DataObjectOfDraggedElementFetchedMessage for this same associated object comes back through the
 * messenger. That handler builds the floating window, runs the blocking DoDragDrop, calls the drop
 * and drag-end hooks, then tears the window down, while GiveFeedback events during the drag keep
 * moving the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Unmanaged;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;

namespace Dravevio.NextGenAP.Core.Behaviors;

public abstract class BaseDragBehavior<T> : BaseDragBehavior where T : BaseElement
{
    #region Fields

    /// <summary>
    /// Set on mouse down; cleared on mouse up, when the left button is found released, after a
    /// request is sent and after a drop. OnMouseMove does nothing while it is false.
    /// </summary>
    private bool _isDragging;
    /// <summary>
    /// Position relative to AssociatedObject at mouse down, handed to the subclass with the data
    /// request.
    /// </summary>
    private Point _draggingStartingPoint;
    private readonly GiveFeedbackEventHandler _onGiveFeedBack;
    /// <summary>
    /// Floating preview window, non-null only between CreateAdorner and CloseDragdropWindow.
    /// </summary>
    private Window? _dragdropWindow;
    private MouseEventHandler? _onMouseMove;
    private MouseButtonEventHandler? _onMouseDown;
    private MouseButtonEventHandler? _onMouseUp;

    #endregion

    /// <summary>
    /// The delegates are created once, so OnDetaching removes the same instances that OnAttached
    /// added.
    /// </summary>
    protected BaseDragBehavior()
    {
        _onGiveFeedBack = new GiveFeedbackEventHandler(OnGiveFeedback);
        _onMouseMove = new MouseEventHandler(OnMouseMove);
        _onMouseDown = new MouseButtonEventHandler(OnMouseDown);
        _onMouseUp = new MouseButtonEventHandler(OnMouseUp);
    }

    #region Methods

    /// <summary>
    /// The drag goes on only if a message then arrives whose AssociatedObject matches this one and
    /// whose Element and DataObject are both non-null.
    /// </summary>
    protected abstract void SendRequestToGetDataObject(MouseEventArgs mouseEventArgs,
        Point draggingStartingPoint);

    protected virtual void PreviewAssociatedObjectOnDrag(MouseEventArgs mouseEventArgs)
    {
    }

    protected virtual void AssociatedObjectOnDragEnd(MouseEventArgs mouseEventArgs)
    {
    }

    protected override void OnAttached()
    {
        AssociatedObject.Cursor = Cursors.Hand;
        AssociatedObject.AddHandler(UIElement.MouseMoveEvent, _onMouseMove);
        AssociatedObject.AddHandler(UIElement.MouseDownEvent, _onMouseDown);
        AssociatedObject.AddHandler(UIElement.MouseUpEvent, _onMouseUp);
        base.OnAttached();
        // Every instance receives every fetched message, which is why the handler first compares
        // AssociatedObject.
        Messager.Instance.Subscribe<DataObjectOfDraggedElementFetchedMessage>(OnDataObjectOfDraggedElementFetched);
    }

#pragma warning disable CA1502 // Avoid excessive complexity
    protected override void OnDetaching()
#pragma warning restore CA1502 // Avoid excessive complexity
    {
        AssociatedObject.RemoveHandler(UIElement.MouseMoveEvent, _onMouseMove);
        AssociatedObject.RemoveHandler(UIElement.MouseDownEvent, _onMouseDown);
        AssociatedObject.RemoveHandler(UIElement.MouseUpEvent, _onMouseUp);
        base.OnDetaching();
        Messager.Instance.Unsubscribe<DataObjectOfDraggedElementFetchedMessage>(OnDataObjectOfDraggedElementFetched);
    }

    protected virtual void OnDroppedElement()
    {
    }

    #endregion

    #region Events

    private void OnMouseMove(object sender, MouseEventArgs mouseEventArgs)
    {
        if (!_isDragging)
        {
            return;
        }

        // Moves from senders that are neither T nor an ItemsControl are ignored and leave the drag
        // armed.
        if (sender is not T && sender is not ItemsControl)
        {
            return;
        }

        // Catches a release that OnMouseUp did not see and disarms the drag.
        if (mouseEventArgs.LeftButton != MouseButtonState.Pressed)
        {
            _isDragging = false;
            return;
        }

        var draggedElement = sender as BaseElement;

        // An element marked IsUsed keeps the drag armed but requests nothing. An ItemsControl
        // sender is not a BaseElement, gives null here and passes on.
        if (draggedElement is not null &&
            draggedElement.IsUsed)
        {
            return;
        }

        // Cleared right after the request so further moves before the reply cannot send a second
        // request.
        SendRequestToGetDataObject(mouseEventArgs, _draggingStartingPoint);
        _isDragging = false;
    }

    private void OnDataObjectOfDraggedElementFetched(DataObjectOfDraggedElementFetchedMessage message)
    {
        if (!AssociatedObject.Equals(message.AssociatedObject))
        {
            return;
        }

        if (message.Element is null)
        {
            return;
        }

        if (message.DataObject is null)
        {
            return;
        }

        // Creates the preview window and hooks GiveFeedback before the drag starts, so feedback
        // raised during DoDragDrop can move it.
        AdornerLayer? layer = CreateAdorner(message.Element);

        PreviewAssociatedObjectOnDrag(message.MouseEventArgs);

        // Null-conditional because an override of CreateAdorner may leave no window.
        _dragdropWindow?.Show();

        try
        {
            // DoDragDrop blocks until the drop or cancel and offers only Move. Its result is
            // discarded, and any exception is logged by message only so the cleanup below still
            // runs.
            _ = DragDrop.DoDragDrop(message.Element, message.DataObject, DragDropEffects.Move);
        }
        catch (Exception exception)
        {
            Logger.Instance.Error("An exception occured during drag and drop. " + exception.Message);
        }

        OnDroppedElement();

        AssociatedObjectOnDragEnd(message.MouseEventArgs);
        // The drag state is reset once the request is sent and again after the drop, so moves
        // made during DoDragDrop cannot request a second drag.
        _isDragging = false;
        // Marks the original move event handled.
        message.MouseEventArgs.Handled = true;

        // Closes the preview window and unhooks GiveFeedback.
        RemoveAdorner(layer);
    }

    private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
        // Default drag cursors are turned off and the window is repositioned on each feedback
        // event instead.
        e.UseDefaultCursors = false;
        PositionDragdropWindow(_dragdropWindow);
        e.Handled = true;
    }

    /// <summary>
    /// Creates an adorner layer and sets everything up for drag and drop. Override this method in order to do more
    /// complex things when the drag and drop operation starts, for example setting the cursor.
    /// </summary>
    /// <returns>the adorner layer that will display the dragged element</returns>
    protected virtual AdornerLayer? CreateAdorner(BaseElement draggedElement)
    {
        // The adorner layer is looked up from the main window's content, and GetAdornerLayer
        // returns null when none exists above it.
        DragScope = Application.Current.MainWindow.Content as FrameworkElement;

        AssociatedObject.GiveFeedback += _onGiveFeedBack;
        _dragdropWindow = CreateDragdropWindow(draggedElement);
        return AdornerLayer.GetAdornerLayer(DragScope);
    }

    protected virtual void RemoveAdorner(AdornerLayer layer)
    {
        CloseDragdropWindow();

        AssociatedObject.GiveFeedback -= _onGiveFeedBack;
    }

    private void OnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
    {
        _isDragging = false;
    }

    private void OnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
    {
        _isDragging = true;
        _draggingStartingPoint = MouseHelper.GetPosition(AssociatedObject);

        // Handling the press stops it from bubbling further up the tree.
        mouseButtonEventArgs.Handled = true;
    }

    private Window CreateDragdropWindow(BaseElement e)
    {
        // The window and border are the element's total bounds plus 20, so bounds of 100 by 40
        // give a 120 by 60 window.
        var bounds = e.GetTotalBounds();

        // A deep copy is painted through a VisualBrush, so the original element stays where it is
        // in its parent.
        var clone = e.DeepCopy();

        var dragdropWindow = new Window
        {
            AllowDrop = false,
            Top = 0,
            Content = new Grid
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Children =
                {
                    new Border
                    {
                        // Stretch.None draws the copy at its own size, centred in the padded
                        // border.
                        Background = new VisualBrush(clone)
                        {
                            AlignmentX = AlignmentX.Center,
                            AlignmentY = AlignmentY.Center,
                            Stretch = Stretch.None
                        },
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Width = bounds.Width + 20,
                        Height = bounds.Height + 20
                    }
                }
            },
            Width = bounds.Width + 20,
            Height = bounds.Height + 20,
            WindowStyle = WindowStyle.None,
            Topmost = true,
            ShowInTaskbar = false,

            WindowStartupLocation = WindowStartupLocation.Manual,
            Left = 0,
            Background = null,
            AllowsTransparency = true,
            Opacity = 0.6,
            IsHitTestVisible = false
        };

        // Extended styles can only be set once the native window handle exists, hence
        // SourceInitialized.
        dragdropWindow.SourceInitialized += SetWindowNoActivateFor(dragdropWindow);
        PositionDragdropWindow(dragdropWindow);

        return dragdropWindow;
    }

    private static EventHandler SetWindowNoActivateFor(Window dragdropWindow)
    {
        return (sender, args) =>
        {
            PresentationSource? source = PresentationSource.FromVisual(dragdropWindow);
            if (source is not null)
            {
                var handle = ((System.Windows.Interop.HwndSource)source).Handle;
                var exStyle = Win32.GetWindowLong(handle, Win32.GWL_EXSTYLE);

                // WS_EX_LAYERED together with WS_EX_TRANSPARENT lets mouse input pass through the
                // preview to the drop targets beneath it.
                _ = Win32.SetWindowLong(handle, Win32.GWL_EXSTYLE, exStyle | Win32.WS_EX_LAYERED | Win32.WS_EX_TRANSPARENT);
            }
        };
    }

    private void CloseDragdropWindow()
    {
        if (_dragdropWindow is null)
        {
            return;
        }
        _dragdropWindow.Close();
        _dragdropWindow.SourceInitialized -= SetWindowNoActivateFor(_dragdropWindow);
        _dragdropWindow = null;
    }

    /// <summary>
    /// Sets the dragdropWindow's position to the mouse cursor.
    /// </summary>
    private void PositionDragdropWindow(Window? e)
    {
        if (e is null)
        {
            return;
        }
        Window? editor = Application.Current.MainWindow;
        if (editor is null)
        {
            return;
        }
        // A maximized editor's Left and Top are passed through ToDpiSavePoint; otherwise they are
        // used as they are.
        Point startPosition = editor.WindowState != WindowState.Maximized ?
            new Point(editor.Left, editor.Top) : new Point(editor.Left, editor.Top).ToDpiSavePoint(editor);

        Point bottomRightCorner = new(startPosition.X, startPosition.Y);

        //in case the user has a custom border width
        double windowBorder = SystemParameters.ResizeFrameVerticalBorderWidth;
        // Caption height plus the horizontal resize border gives the vertical offset from the
        // window's top edge to its content.
        double topBorder = SystemParameters.WindowCaptionHeight + SystemParameters.ResizeFrameHorizontalBorderHeight;

        Point mousePosition = MouseHelper.GetPosition(editor);

        // Centres the preview on the cursor. For an editor at (100, 50), a border of 8, a top
        // offset of 31, the mouse at (200, 150) relative to the editor and a 120 by 60 window,
        // Left = 100 − 60 + 8 + 200 = 248 and Top = 50 − 30 + 31 + 150 = 201.
        e.Left = bottomRightCorner.X - e.Width / 2 + windowBorder + mousePosition.X;
        e.Top = bottomRightCorner.Y - e.Height / 2 + topBorder + mousePosition.Y;
    }

    #endregion
}
