/*
 * Disposable handler that receives a sender and event arguments of type T.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IStepEventHandler<T> : IDisposable
    {
        void Handle(object sender, T args);
    }
}
