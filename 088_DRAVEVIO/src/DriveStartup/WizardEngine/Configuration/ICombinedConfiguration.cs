using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    /// <summary>
    /// One configuration made of the configurations of the steps, read as a whole.
    /// </summary>
    public interface ICombinedConfiguration : IConfiguration, IDisposable
    {
        void Add(IConfiguration configuration);

        void Remove(IConfiguration configuration);
    }
}
