/*
 * Prepares a card view for this device by enabling digital address and module type on its card
 * control and attaching two handlers that set display and mode flags on the view model they
 * receive. The select-logic-id handler shows input selection and both interlock sections and turns
 * on all four restart and channel flags, while hiding the zone, function block, mute, override and
 * OSSE sections. The power-off handler clears every one of those flags.
 */
using SafetySetting2.ViewModel;

namespace SafetySetting2.View
{
    /// <summary>
    ///     Interaction logic for SdiCardView.xaml
    /// </summary>
    public partial class SdiCardView : BaseCardView
    {
        /// <summary>
        /// Handlers are attached with +=, so each call of this override on the same view adds
        /// another copy of both handlers.
        /// </summary>
        public override void InitializeContent()
        {
            cardViewControl.UsingDigitalAddress = true;
            cardViewControl.UsingModuleType = true;
            cardViewControl.BindViewModelToSelectLogicIdCommandDelegate += viewModel =>
            {
                // The view model must be an SiDeviceViewModel; for any other type the as cast
                // yields null and the first assignment throws a NullReferenceException.
                var safetyDeviceControlViewModel = viewModel as SiDeviceViewModel;
                safetyDeviceControlViewModel.IsShowingInputSelect = true;
                safetyDeviceControlViewModel.IsShowingRiskZone = false;
                safetyDeviceControlViewModel.IsShowingStopZone = false;
                safetyDeviceControlViewModel.IsShowingFunctionBlock = false;
                safetyDeviceControlViewModel.IsShowingMuteFunction = false;
                safetyDeviceControlViewModel.IsShowingOverrideFunction = false;
                safetyDeviceControlViewModel.IsShowingOsse = false;
                safetyDeviceControlViewModel.IsShowingInterlockMonitoring = true;
                safetyDeviceControlViewModel.IsShowingInterlockSequence = true;
                // Both restart modes and both channel modes are set true together, leaving each
                // pair's options available rather than picking one of them.
                safetyDeviceControlViewModel.IsManualRestart = true;
                safetyDeviceControlViewModel.IsAutomatic = true;
                safetyDeviceControlViewModel.IsSingleChannel = true;
                safetyDeviceControlViewModel.IsDualChannel = true;
            };
            cardViewControl.BindViewModelToPowerOffCommandDelegate += viewModel =>
            {
                // This handler returns the view model to the all-false state, hiding everything
                // the select handler turned on.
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
