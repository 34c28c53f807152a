/*
 * Produces ten data logger dialog controls for the view manager, indexed 1 through 10. Each
 * control is resolved from the wizard context and given its index before it is yielded. Nothing is
 * resolved until the result is enumerated, and enumerating again resolves the controls again.
 */
using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Configuration.ViewManager
{
    internal class DataLoggerDialogFactory : IViewFactory
    {
        private readonly IWizardContext _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLoggerDialogFactory"/> class.
        /// </summary>
        public DataLoggerDialogFactory(IWizardContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Create control
        /// </summary>
        public IEnumerable<System.Windows.Forms.Control> Create()
        {
            for (int i = 1; i <= 10; i++)
            {
                // SetIndex runs before the yield, so callers only ever receive a control whose
                // index is already set.
                DataLoggerDialog loggerControl = _context.Resolve<DataLoggerDialog>();
                loggerControl.SetIndex(i);
                yield return loggerControl;
            }
        }
    }
}
