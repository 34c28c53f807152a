/*
 * Produces one wizard view per call by resolving a T control from the wizard context, injecting
 * its properties, then returning it as a one-element sequence.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.ViewManager
{
   /// <summary>
   /// A view factory for wizard views
   /// </summary>
   public class WizardViewFactory<T> : IViewFactory
      where T : Control
   {
      /// <summary>
      /// The context used both to resolve each view and to inject its properties.
      /// </summary>
      private readonly WizardEngine.IWizardContext _context;

      public WizardViewFactory(WizardEngine.IWizardContext context)
      {
         _context = context;
      }

      public IEnumerable<Control> Create()
      {
         var control = _context.Resolve<T>();
         _context.InjectProperties(control);
         return new Control[] { control };
      }
   }
}
