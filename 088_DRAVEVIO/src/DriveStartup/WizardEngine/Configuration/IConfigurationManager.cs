/*
 * Declares a disposable registry of IConfiguration instances, found by a parent object, listed all
 * at once, cleared, or obtained for a group of steps.
 */
using System;
using System.Collections.Generic;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    public interface IConfigurationManager : IDisposable
    {
        void Clear();

        IEnumerable<IConfiguration> GetAll();

        IConfiguration GetConfiguration(object parent);

        IConfiguration RegisterForSingleConfiguration(IEnumerable<object> steps);
    }
}
