using Core.CustomWizard.Models;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    /// <summary>
    /// Reader of custom wizard configurations from the DIB service; it is disposable.
    /// </summary>
    public interface IWizardConfigurationReader : IDisposable
    {
        /// <summary>
        /// Gets custom wizard configurations
        /// </summary>
        /// <param name="alwaysDownloadFromDibService">Set true to always check for new configurations</param>
        /// <returns></returns>
        Task<Result<List<WizardConfiguration>>> GetConfigurations(bool alwaysDownloadFromDibService);
    }
}
