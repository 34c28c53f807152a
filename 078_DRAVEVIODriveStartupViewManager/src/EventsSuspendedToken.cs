using System;

namespace DRAVEVIO.DriveStartup.ViewManager
{
   /// <summary>
   /// A token for suspended view events.
   /// </summary>
   public class EventsSuspendedToken : IDisposable
   {
      private readonly IViewManager _viewManager;

      /// <summary>
      /// Creates a new instance of EventsSuspendedToken.
      /// </summary>
      /// <param name="viewManager">The view manager that this token belong to.</param>
      internal EventsSuspendedToken(IViewManager viewManager)
      {
         _viewManager = viewManager;
      }

      /// <summary>
      /// Releases this token and resumes view events.
      /// </summary>
      public void Dispose()
      {
         // Each call resumes events again, so disposing the same token twice calls ResumeEvents
         // twice on its view manager.
         _viewManager.ResumeEvents();
         GC.SuppressFinalize(this);
      }
   }
}
