/*
 * Declares reading the safety view's parameters for a channel and node, either synchronously with
 * a success flag or asynchronously, using a settable properties reader.
 */
using SafetySetting2.Managers;
using SafetySetting2.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SafetySetting2.ViewModel.Printing
{
    public interface ISafetyConfigurationReader
    {
        IParameterPropertiesReader ParameterPropertiesReader { get; set; }
        (bool Success, List<SafetyParameter> _listSafetyParameters) ReadSafetyView(int channel, int node);
        Task<List<SafetyParameter>> ReadSafetyViewParListAsync(int channel, int node);
    }
}
