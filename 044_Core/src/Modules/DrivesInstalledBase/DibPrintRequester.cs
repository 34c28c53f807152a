/*
 * Builds the parameters for a drive report from a wizard configuration and a drive structure,
 * wraps them in a printable from the injected factory, and publishes a print request through the
 * event aggregator. Nothing is printed here; whoever subscribes to the event does the printing.
 * The request hides template selection and free comment, and asks for the printable to be disposed
 * after printing.
 */
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Lib;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Models;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Linq;
using System.Reflection;

namespace Core.Modules.DrivesInstalledBase
{
    public class DibPrintRequester : IDibPrintRequester
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IWizardPrintableFactory _wizardPrintableFactory;

        public DibPrintRequester(
            IEventAggregator eventAggregator,
            ILocalizationProvider localizationProvider, IWizardPrintableFactory wizardPrintableFactory)
        {
            _wizardPrintableFactory = wizardPrintableFactory;
            _eventAggregator = eventAggregator;
            _localizationProvider = localizationProvider;
        }

        public void SendPrintRequest(WizardConfiguration configuration, DIBDriveStructure driveStructure, IWizardComponentValueProvider provider)
        {
            // A null configuration or drive gives a null report name and empty drive fields
            // instead of an exception. The drive type is the type code up to the first hyphen, so
            // "ABC-01" gives "ABC".
            var parameters = new PrintingParameters
            {
                ReportName = configuration?.FileName,
                DriveSerial = driveStructure?.Drive?.SerialNumber ?? string.Empty,
                DriveModel = driveStructure?.Drive?.ShortTypeCode ?? string.Empty,
                DriveType = driveStructure?.Drive?.ShortTypeCode?.Split('-').FirstOrDefault() ?? string.Empty,
            };

            // The version line names the entry assembly, so it describes the running application
            // rather than this library.
            var asm = Assembly.GetEntryAssembly().GetName();
            parameters.DriveUserVersion = string.Format("Application version: {0} {1}", asm.Name, asm.Version);

            var args = new PrintingInvokeArgs
            {
                HideTemplateSelection = true,
                HideFreeComment = true,
                Printable = _wizardPrintableFactory.Create(configuration, parameters, provider),
                PrintWindowTitle = _localizationProvider.GetTranslation("Print report"),
                DisposeAfterPrint = true
            };

            _eventAggregator.GetEvent<PrintRequestEvent>().Publish(args);
        }
    }
}
