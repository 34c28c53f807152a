/*
 * Creates wizard parameter objects, passing each one the zip-slip checker and logger that were
 * injected into the factory.
 */
using Core.Lib.Files.Zip;
using Core.Lib.Interface;

namespace SafetySetting2.ViewModel.Printing
{
    public class SafetyWizardParametersFactory: ISafetyWizardParametersFactory
    {
        private readonly ICustomLogger mLogger;
        private readonly IZipSlipChecker mZipSlipChecker;

        public SafetyWizardParametersFactory(IZipSlipChecker zipSlipChecker, ICustomLogger logger)
        {
            mZipSlipChecker = zipSlipChecker;
            mLogger = logger;
        }

        /// <summary>
        /// Returns a new parameters object on each call rather than caching one; only the checker
        /// and logger instances are shared.
        /// </summary>
        public SafetyWizardParameters Create()
        {
            return new SafetyWizardParameters(mZipSlipChecker, mLogger);
        }
    }
}
