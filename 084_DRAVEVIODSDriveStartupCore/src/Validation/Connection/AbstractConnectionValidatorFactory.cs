/*
 * Picks the connection-validator factory for a startup mode from an Autofac keyed index, so each
 * mode maps to whatever factory was registered under that key.
 */
using DRAVEVIO.Model;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using Autofac.Features.Indexed;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Connection
{
    public class AbstractConnectionValidatorFactory : IAbstractConnectionValidatorFactory
    {
        private readonly IIndex<DriveStartupMode, IConnectionValidatorFactory> ConnectionValidatorFactory;
        public AbstractConnectionValidatorFactory(IIndex<DriveStartupMode, IConnectionValidatorFactory> connectionValidatorFactories)
        {
            ConnectionValidatorFactory = connectionValidatorFactories;
        }

        public IConnectionValidatorFactory GetConnectionValidatorFactory(DriveStartupMode mode)
        {
            // The mode must have a keyed registration, otherwise the lookup throws.
            return ConnectionValidatorFactory[mode];
        }
    }
}
