using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.ViewManager
{
   /// <summary>
   /// Events for a view that the view manager is managing.
   /// </summary>
   public class Events
   {
      /// <summary>
      /// An empty view event.
      /// </summary>
      public static readonly Events Empty = new Events();

      /// <summary>
      /// Creates a new <see cref="Events"/> instance.
      /// </summary>
      public Events()
      {
         // Every handler starts as a no-op lambda, so the view manager can invoke any of them
         // without a null check. Assigning null to a property removes that guarantee.
         OnChange = m => {};

         OnClose = m => {};

         // Empty is one shared instance with settable handlers, so assigning a handler to it
         // changes it for every view that uses Empty.
         OnCreated = m => {};

         OnHide = m => {};

         OnOpening = m => {}; 
         
         OnShow = m => {};
      }

      /// <summary>
      /// This event is called after the view is hidden.
      /// </summary>
      public Action<Control> OnHide { get; set; }

      /// <summary>
      /// This event is called before the parent view is opened.
      /// </summary>
      public Action<Control> OnOpening { get; set; }

      /// <summary>
      /// This event is called before a new view is shown.
      /// </summary>
      public Action<Control> OnChange { get; set; }

      /// <summary>
      /// This event is called before the view is closed.
      /// </summary>
      public Action<Control> OnClose { get; set; }

      /// <summary>
      /// This event is called after the view has been created.
      /// </summary>
      public Action<Control> OnCreated { get; set; }

      /// <summary>
      /// This event is called after the view is shown.
      /// </summary>
      public Action<Control> OnShow { get; set; }
   }
}
