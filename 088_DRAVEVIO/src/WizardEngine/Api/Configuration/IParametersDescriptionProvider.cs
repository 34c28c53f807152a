/*
 * Contract for reading parameter metadata by parameter address: the full description in a given
 * drive language or without one, descriptions across all languages, or single fields such as text,
 * max, min and unit as strings. It is disposable, so callers release it when done.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api.Configuration
{
    public interface IParametersDescriptionProvider : IDisposable
    {
        ParameterDescription GetAll(string address, IDriveLanguage language);
        ParameterDescription GetAll(string address);
        IList<ParameterDescription> GetAllForAllLanguages(string address);

        string GetDescription(string address);
        string GetMax(string address);
        string GetMin(string address);
        string GetUnit(string address);
    }
}
