using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Connection
{
    /// <summary>
    /// Creates a proper connection validationfor production recipes.
    /// </summary>
    public class ProductionConnectionValidatorFactory : IConnectionValidatorFactory
    {
        private readonly IConnectionValidator _looseConnectionValidator;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductionConnectionValidatorFactory"/> class.
        /// </summary>
        /// <param name="looseConnectionValidator">
        /// The connection validator responsible to check that a connection to a channel is supported by the provided resources/drivestartup packages.
        /// </param>
        public ProductionConnectionValidatorFactory(IConnectionValidator looseConnectionValidator)
        {
            // Stored as given, with no null check, so a null validator would only show up when a
            // caller uses what the factory hands out.
            _looseConnectionValidator = looseConnectionValidator;
        }

        /// <summary>
        /// Gets the connection validator.
        /// </summary>
        /// <param name="packages">All the packages that should be examined for proper connection validation.</param>
        /// <returns>Connection validator.</returns>
        public IConnectionValidator GetConnectionValidator(IPackage[] packages)
        {
            // The same validator instance is returned for every call, whatever the packages passed
            // in, so all production recipes share the validator given to the constructor.
            return _looseConnectionValidator;
        }
    }
}
