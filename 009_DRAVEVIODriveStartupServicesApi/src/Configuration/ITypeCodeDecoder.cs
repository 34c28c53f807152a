using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    /// <summary>
    /// Turns a drive type code into the configuration items it selects.
    /// </summary>
    public interface ITypeCodeDecoder
    {
        IEnumerable<ConfigurationItem> Decode(string typeCode);
    }
}
