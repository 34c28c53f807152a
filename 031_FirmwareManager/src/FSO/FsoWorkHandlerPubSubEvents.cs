using Core.Lib.SettingsManager.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.UserManagement;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using Core.Lib;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Class to store the published event data for FSO update procedure are done.
    /// </summary>
    public class FsoUpdateFinishedResult
    {
        /// <summary>
        /// Not checked for null, so subscribers should not assume that the firmware DTO is set.
        /// </summary>
        private readonly FsoFirmwareToBeUploadedDTO _fsoFirmwareDTO;
        private readonly bool _succeeded;

        /// <summary>
        /// Initializes a new instance of the <see cref="FsoUpdateFinishedResult"/> class.
        /// </summary>
        /// <param name="fsoFirmwareDTO">The firmware that is mapped with the uploaded status.</param>
        /// <param name="succeeded">If set to <c>true</c> the upload was successful, otherwise not.</param>
        public FsoUpdateFinishedResult(FsoFirmwareToBeUploadedDTO fsoFirmwareDTO, bool succeeded)
        {
            _fsoFirmwareDTO = fsoFirmwareDTO;
            _succeeded = succeeded;
        }

        /// <summary>
        /// Gets the FSO firmware DTO.
        /// </summary>
        public FsoFirmwareToBeUploadedDTO FsoFirmwareDTO => _fsoFirmwareDTO;

        /// <summary>
        /// Gets a value indicating whether the upload finished successful or not.
        /// </summary>
        public bool Succeeded => _succeeded;
    }



    /// <summary>
    /// Class to handle the update state changed PubSubEvent identifiable args with update and state information about a package.
    /// </summary>
    public class FsoUpdateInformationStateChanged
    {
        /// <summary>
        /// The documented rule is that the model must not be null, but the constructor does not
        /// enforce it. Subscribers rely on callers keeping that rule.
        /// </summary>
        private readonly IFsoUpdateModel _fsoUpdatePackageModel;
        private readonly FsoUpdateInformationState _state;
        /// <summary>
        /// This is nullable on purpose. Null tells the view to show nothing, which is different
        /// from an undefined trigger value.
        /// </summary>
        private readonly FsoUpdateInformationTrigger? _trigger;

        /// <summary>
        /// Initializes a new instance of the <see cref="FsoUpdateInformationStateChanged"/> class.
        /// </summary>
        /// <param name="fsoUpdatePackageModel">The FSO update package model. Must not be <c>null</c>.</param>
        /// <param name="state">The actual FSO update state. />.</param>
        /// <param name="trigger">The actual FSO update trigger in case the state is something public otherwise <c>null</c>. Hint: There is a difference between undefined and "null" state that is given to the view to show that nothing should be displayed.</param>
        public FsoUpdateInformationStateChanged(IFsoUpdateModel fsoUpdatePackageModel, FsoUpdateInformationState state, FsoUpdateInformationTrigger? trigger)
        {
            _fsoUpdatePackageModel = fsoUpdatePackageModel;
            _state = state;
            _trigger = trigger;
        }

        /// <summary>
        /// Gets the FSO update package model.
        /// </summary>
        public IFsoUpdateModel FsoUpdatePackageModel => _fsoUpdatePackageModel;

        /// <summary>
        /// Gets the actual state of the FSO update.
        /// </summary>
        public FsoUpdateInformationState State => _state;

        /// <summary>
        /// Gets the trigger for an <see cref="FsoUpdateInformationState"/> change event. May be <c>null</c>.
        /// </summary>
        public FsoUpdateInformationTrigger? Trigger => _trigger;
    }

    /// <summary>
    /// Pub-Sub event where the FSO update information state is published.
    /// </summary>
    /// <seealso cref="Microsoft.Practices.Prism.PubSubEvents.PubSubEvent&lt;Core.Lib.Events.IdentifiableEventArgs&lt;FsoUpdateInformationStateChanged&gt;&gt;" />
    public class FsoUpdateInformationStateChangedEvent : PubSubEvent<IdentifiableEventArgs<FsoUpdateInformationStateChanged>>
    {
        // no additional implementation needed so far as it is just helping us to decide where and fund the correct pub-sub-event
    }
}
