/*
 * A WPF behavior that shows a custom cursor while a drag carrying a BaseElementDropInfo, whose
 * element is of an accepted type, passes over the attached element. The constructor builds the
 * drag handlers once and loads the drag cursor from an embedded resource stream. OnAttached
 * registers the handlers and records the element's cursor, and OnDetaching removes the same
 * handler instances. DragLeave and Drop restore the recorded cursor, and Dispose releases both
 * cursors.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Dravevio.NextGenAP.Core.Models;
using System.Runtime.CompilerServices;
using System.Windows.Interactivity;

namespace Dravevio.NextGenAP.App.Behaviors
{
  public class CustomCursorOnDragFeedbackBehavior : Behavior<FrameworkElement>, IDisposable
  {
    private Cursor _originalCursor;
    private Cursor _dragCursor;
    /// <summary>
    /// Handlers are kept in fields so RemoveHandler gets the exact delegate instances that
    /// AddHandler registered.
    /// </summary>
    private DragEventHandler _dragLeaveHandler;
    private DragEventHandler _dragOverHandler;
    private DragEventHandler _dropHandler;

    /// <summary>
    /// Element type, or base type, whose dragged instances switch to the drag cursor.
    /// </summary>
    public Type TypeToAcceptDelete { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CustomCursorOnDragFeedbackBehavior()
    {
      this._dragLeaveHandler = new DragEventHandler(this.OnDragLeave);
      this._dragOverHandler = new DragEventHandler(this.OnDragOver);
      this._dropHandler = new DragEventHandler(this.OnDrop);
      Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("UnreadableResourceName");
      try
      {
        stream.Seek(0L, SeekOrigin.Begin);
        this._dragCursor = new Cursor(stream);
      }
      finally
      {
        if (stream != null)
          stream.Dispose();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDrop(object sender, DragEventArgs eventargs)
    {
      AssociatedObject.Cursor = this._originalCursor;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDragOver(object sender, DragEventArgs eventargs)
    {
      if (eventargs.Data.GetData(typeof (BaseElementDropInfo)) is BaseElementDropInfo baseElementDropInfo)
      {
        Type type = baseElementDropInfo.Element.GetType();
        // With a base type B here, an element of subclass D passes through IsSubclassOf, while an
        // unrelated type returns and leaves the cursor unchanged.
        if (!(type == TypeToAcceptDelete) && !type.IsSubclassOf(TypeToAcceptDelete))
          return;
        Mouse.SetCursor(this._dragCursor);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDragLeave(object sender, DragEventArgs eventargs) => Mouse.SetCursor(this._originalCursor);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnAttached()
    {
      AssociatedObject.AddHandler(UIElement.DragLeaveEvent, this._dragLeaveHandler);
      AssociatedObject.AddHandler(UIElement.DragOverEvent, this._dragOverHandler);
      AssociatedObject.AddHandler(UIElement.DropEvent, this._dropHandler);
      // ForceCursor makes this element's cursor win over cursors set by its children.
      AssociatedObject.ForceCursor = true;
      // An element with no cursor set falls back to Hand, which is then restored on leave and
      // drop.
      this._originalCursor = AssociatedObject.Cursor ?? Cursors.Hand;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnDetaching()
    {
      AssociatedObject.RemoveHandler(UIElement.DragLeaveEvent, this._dragLeaveHandler);
      AssociatedObject.RemoveHandler(UIElement.DragOverEvent, this._dragOverHandler);
      AssociatedObject.RemoveHandler(UIElement.DropEvent, this._dropHandler);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      // Fields are nulled after disposal, so a second Dispose call does nothing.
      if (this._originalCursor != null)
        this._originalCursor.Dispose();
      this._originalCursor = (Cursor) null;
      if (this._dragCursor != null)
        this._dragCursor.Dispose();
      this._dragCursor = (Cursor) null;
    }
  }
}
