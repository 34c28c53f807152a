/*
 * Contract collecting a wizard step's messages as errors, warnings or information, with flags
 * telling whether any error or warning exists, and a Clear.
 */
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    using DRAVEVIO.WizardEngine.Api;

    public interface IStepMessageLogger
    {
        bool ContainsErrors { get; }
        bool ContainsWarnings { get; }
        IEnumerable<IMessageInfo> Messages { get; }

        void AddError(string message);
        void AddInformation(string message);
        void AddWarning(string message);
        void Clear();
    }
}
