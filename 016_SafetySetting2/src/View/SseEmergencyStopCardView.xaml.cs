/*
 * Prepares the emergency-stop card by enabling digital address and module type on its card control
 * and attaching two handlers that set display and mode flags on the view model they receive. On
 * logic-id selection it shows input selection and the risk zone, keeps only dual channel on, and
 * hides stop zone, function block, mute, override, OSSE and both interlock sections. On power off
 * every flag is cleared.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using SafetySetting2.ViewModel;

namespace SafetySetting2.View
{
    /// <summary>
    ///     Interaction logic for SseEmergencyStopCardView.xaml
    /// </summary>
    public partial class SseEmergencyStopCardView : BaseCardView
    {
        /// <summary>
        /// Because handlers are attached with +=, calling this override again on the same view
        /// registers each handler a second time.
        /// </summary>
        public override void InitializeContent()
        {
            cardViewControl.UsingDigitalAddress = true;
            cardViewControl.UsingModuleType = true;
            cardViewControl.BindViewModelToSelectLogicIdCommandDelegate += viewModel =>
            {
                // The as cast returns null for any type other than SiDeviceViewModel, so the first
                // assignment then throws a NullReferenceException.
                var safetyDeviceControlViewModel = viewModel as SiDeviceViewModel;
                safetyDeviceControlViewModel.IsShowingInputSelect = true;
                safetyDeviceControlViewModel.IsShowingRiskZone = true;
                safetyDeviceControlViewModel.IsShowingStopZone = false;
                safetyDeviceControlViewModel.IsShowingFunctionBlock = false;
                safetyDeviceControlViewModel.IsShowingMuteFunction = false;
                safetyDeviceControlViewModel.IsShowingOverrideFunction = false;
                safetyDeviceControlViewModel.IsShowingOsse = false;
                safetyDeviceControlViewModel.IsShowingInterlockMonitoring = false;
                safetyDeviceControlViewModel.IsShowingInterlockSequence = false;
                // Both restart modes and single channel are false while dual channel stays true,
                // leaving dual channel as the only channel option on.
                safetyDeviceControlViewModel.IsManualRestart = false;
                safetyDeviceControlViewModel.IsAutomatic = false;
                safetyDeviceControlViewModel.IsSingleChannel = false;
                safetyDeviceControlViewModel.IsDualChannel = true;
            };

            cardViewControl.BindViewModelToPowerOffCommandDelegate += viewModel =>
            {
                // Resets all thirteen flags to false, including the risk zone and dual channel set
                // by the select handler.
                var safetyDeviceControlViewModel = viewModel as SiDeviceViewModel;
                safetyDeviceControlViewModel.IsShowingInputSelect = false;
                safetyDeviceControlViewModel.IsShowingRiskZone = false;
                safetyDeviceControlViewModel.IsShowingStopZone = false;
                safetyDeviceControlViewModel.IsShowingFunctionBlock = false;
                safetyDeviceControlViewModel.IsShowingMuteFunction = false;
                safetyDeviceControlViewModel.IsShowingOverrideFunction = false;
                safetyDeviceControlViewModel.IsShowingOsse = false;
                safetyDeviceControlViewModel.IsShowingInterlockMonitoring = false;
                safetyDeviceControlViewModel.IsShowingInterlockSequence = false;
                safetyDeviceControlViewModel.IsManualRestart = false;
                safetyDeviceControlViewModel.IsAutomatic = false;
                safetyDeviceControlViewModel.IsSingleChannel = false;
                safetyDeviceControlViewModel.IsDualChannel = false;
            };
        }
    }
}
