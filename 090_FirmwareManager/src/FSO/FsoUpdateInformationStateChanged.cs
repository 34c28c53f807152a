/*
 * Holds an update model's new information state and the trigger that caused it, all set once in
 * the constructor. The Prism pub/sub event below carries this record wrapped in
 * IdentifiableEventArgs.
 */
using Core.Lib.Events;

using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FSO {

    public class FsoUpdateInformationStateChanged {

        public FsoUpdateInformationStateChanged(IFsoUpdateModel fsoUpdatePackageModel, FsoUpdateInformationState state, FsoUpdateInformationTrigger? trigger) {
            FsoUpdatePackageModel = fsoUpdatePackageModel;
            State = state;
            Trigger = trigger;
        }

        public IFsoUpdateModel FsoUpdatePackageModel { get; }

        public FsoUpdateInformationState State { get; }

        /// <summary>
        /// May be null, because the constructor accepts a nullable trigger.
        /// </summary>
        public FsoUpdateInformationTrigger? Trigger { get; }
    }

    public class FsoUpdateInformationStateChangedEvent : PubSubEvent<IdentifiableEventArgs<FsoUpdateInformationStateChanged>> { }
}
