/*
 * Code-behind for a WPF page that sets up a drive's speed controller: it localizes its headers,
 * runs autotuning with a progress bar, and maps a slider to seven filter-time presets from the
 * assistant's configuration. A slider position of 0 to -6 picks preset index 0 to 6 by sign
 * inversion. Moving the slider writes that preset's three filter times to the drive parameters.
 * UpdateAutotuningSliderSetpoint goes the other way: it reads the first filter time back and
 * places the slider. The autotuning button binds the progress bar to the view model's progress
 * parameter, and the AutotuningFinished event closes the run.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using DCS880_Assistant.ViewModel;
using DCS880_Assistant.ViewModel.Pages;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DCS880_Assistant.View.Pages
{
    [GuidAttribute("BAD0D406-3C0C-43D8-BFE1-F000D0194037")]
    public partial class _7_SpeedController : UserControlView
    {
        /// <summary>
        /// Assigned once in the constructor; every method reaches the drive, the parameter server
        /// and the config through it.
        /// </summary>
        private DCS880_Assistant.ViewModel.Pages._7_SpeedController viewModel;

        /// <summary>
        /// Besides the texts, this refreshes whether the slider is enabled from the drive's
        /// connection state, so it must run after the constructor has set viewModel.
        /// </summary>
        public void UpdateLanguage()
        {
            GeneralParameters.Header = L("Set.PageView", "MotorParameters");

            LimitsBox.Header = L("Set.PageView", "LimitParameters");

            FiltersBox.Header = L("Set.PageView", "FilterParameters");

            Autotuning.Header = L("Set.PageView", "SetFilters");
            AutotuningSlider.IsEnabled = viewModel.Assistant.Drive.IsConnected;
            AutotuningLabel.Text = L("Set.PageView", "Autotuning");
            AutotuningButton.Content = L("Set.PageView", "StartAutotuning");

            ChangedParameters.Header = L("Set.PageView", "ChangedParameters");
        }

        /// <summary>
        /// Assigning a local Value replaces the OneWay binding set in the autotuning click, so
        /// later progress changes no longer move the bar. On failure the bar keeps its last value.
        /// </summary>
        private void _AutotuningFinishedEventHandler(object sender, BoolEventArgs e)
        {
            AutotuningProgressBar.IsIndeterminate = false;
            if (e.IsSuccess)
            {
                AutotuningProgressBar.Value = 100;
            }
            CommissioningSteps.StepCompleted = e.IsSuccess;
        }

        /// <summary>
        /// Example: L("Set.PageView", "Autotuning") looks up the path "DCS880-Page-View", the GUID
        /// from the class's GuidAttribute, "ViewElements", "Set.PageView", "Autotuning". Changing
        /// that attribute therefore changes every key this page uses.
        /// </summary>
        private string L(params string[] path)
        {
            var keyPath = new System.Collections.Generic.List<string>
            {
                "DCS880-Page-View",
                this.GetType().GUID.ToString(),
                "ViewElements"
            };
            keyPath.AddRange(path);
            return FactoryInstanceContainer.Localization.Translate(keyPath.ToArray());
        }

        #region Speed Controller Methods

        /// <summary>
        /// Returns null when no group has groupIndex, because First throws
        /// InvalidOperationException and it is caught. Also returns null when the group has no
        /// parameter with that index. A group's parameters are loaded on first use, when its list
        /// is null or empty.
        /// </summary>
        private ParameterViewModel _GetParameterViewModel(IDriveParameterSource ps, int groupIndex, int index)
        {
            try
            {
                var group = ps.GroupList.First(g => g.Index == groupIndex);
                if (group.ParameterList == null || group.ParameterList.Count == 0)
                {
                    group.LoadParameters(false);
                }

                return group.ParameterList.FirstOrDefault(p => p.Index == index);
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }
        /// <summary>
        /// Each check overrides the earlier ones, so if two presets share SpeedErrorFilterTime1 the
        /// higher index wins. Example: a read time equal to preset 3's time1 gives slider -3. A
        /// missing parameter or value compares as 0.
        /// </summary>
        private void UpdateAutotuningSliderSetpoint()
        {
            IUiDrive drive = null;
            IDriveParameterSource ps = null;
            // Slider position used when the read time matches no preset; it is the same position
            // as preset 6.
            int autotuningModeSetting = -6;
            uint? currentFilterTime = 0;

            drive = viewModel.Assistant.Drive;
            ps = viewModel.Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);
            autotuningModeSetting = -6;

            ParameterViewModel filterTimeParameter = _GetParameterViewModel(ps, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[0].Group, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[0].Index);
            object filterTimeValue = filterTimeParameter != null ? filterTimeParameter.Value : null;
            // Stays null when the parameter is not found or its value is null.
            currentFilterTime = filterTimeValue != null ? DriveUserConverter.ConvertToUInt32(filterTimeValue) : null;

            if (currentFilterTime.GetValueOrDefault() == viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[0].SpeedErrorFilterTime1)
            {
                autotuningModeSetting = 0;
            }

            if (currentFilterTime.GetValueOrDefault() == viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[1].SpeedErrorFilterTime1)
            {
                autotuningModeSetting = -1;
            }

            if (currentFilterTime.GetValueOrDefault() == viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[2].SpeedErrorFilterTime1)
            {
                autotuningModeSetting = -2;
            }

            if (currentFilterTime.GetValueOrDefault() == viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[3].SpeedErrorFilterTime1)
            {
                autotuningModeSetting = -3;
            }

            if (currentFilterTime.GetValueOrDefault() == viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[4].SpeedErrorFilterTime1)
            {
                autotuningModeSetting = -4;
            }

            if (currentFilterTime.GetValueOrDefault() == viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[5].SpeedErrorFilterTime1)
            {
                autotuningModeSetting = -5;
            }

            if (currentFilterTime.GetValueOrDefault() == viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[6].SpeedErrorFilterTime1)
            {
                autotuningModeSetting = -6;
            }

            // Setting the slider does not write to any parameter directly.
            AutotuningSlider.Value = autotuningModeSetting;
        }

        /// <summary>
        /// The int cast applies before the negation: a value of -3.0 gives index 3, and -2.6
        /// truncates to index 2. Slider values between -6 and 0 keep the index within the seven
        /// presets.
        /// </summary>
        private void SetFilterTimeParametersForAutotuningMode(double setpoint_numeric)
        {
            IUiDrive drive;
            IDriveParameterSource ps;
            var setpoint = (int)setpoint_numeric * -1;
            uint time1;
            uint time2;
            uint time8;

            time1 = viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[setpoint].SpeedErrorFilterTime1;
            time2 = viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[setpoint].SpeedErrorFilterTime2;
            time8 = viewModel.Assistant.Config.Parameters.SpeedController.FilterValuePairs[setpoint].MotorSpeedFilterTime;

            drive = viewModel.Assistant.Drive;
            ps = viewModel.Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);
            // Writes SpeedErrorFilterTime1, SpeedErrorFilterTime2 and MotorSpeedFilterTime to
            // FiltersParameters[0], [1] and [2] in that order. A parameter that cannot be found is
            // skipped by the null-conditional assignment.
            _GetParameterViewModel(ps, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[0].Group, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[0].Index)?.ValueAsObject = time1;
            _GetParameterViewModel(ps, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[1].Group, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[1].Index)?.ValueAsObject = time2;
            _GetParameterViewModel(ps, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[2].Group, viewModel.Assistant.Config.Parameters.SpeedController.FiltersParameters[2].Index)?.ValueAsObject = time8;
        }
        #endregion

        #region Button Interactions
        /// <summary>
        /// Only opens the autotuning help through the view model; no parameter is touched.
        /// </summary>
        private void _autotuningResetButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ShowAutotuningHelp();
        }
        private void _autotuningFilterTimeHelpButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ShowAutotuningSliderHelp();
        }
        private void _warningHelpButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ShowAutotuningWarningHelp();
        }
        /// <summary>
        /// Without a progress parameter the click does nothing, not even start the bar. If
        /// StartAutotuning returns false, the bar is left indeterminate and unbound.
        /// </summary>
        private void _autotuningButton_Click(object sender, RoutedEventArgs e)
        {
            ParameterViewModel autotuningProgressParameter;
            if ((autotuningProgressParameter = viewModel.AutotuningProgressParameter) == null)
            {
                return;
            }
            AutotuningProgressBar.IsIndeterminate = true;
            if (viewModel.StartAutotuning())
            {
                // The binding follows the parameter's Value one way into the bar, so drive
                // progress updates appear while the run lasts.
                System.Windows.Data.Binding myBinding = new System.Windows.Data.Binding("Value") { Source = viewModel.AutotuningProgressParameter, Mode = BindingMode.OneWay };
                AutotuningProgressBar.SetBinding(RangeBase.ValueProperty, myBinding);
            }
        }
        /// <summary>
        /// Runs on every slider change, including each step of a drag, and writes all three filter
        /// parameters each time.
        /// </summary>
        private void _autotuningFilterTimeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double setpoint = ((Slider)sender).Value;
            SetFilterTimeParametersForAutotuningMode(setpoint);
        }
        #endregion Button Interactions

        #region Code Boilerplate
        /// <summary>
        /// DataContext is set before InitializeComponent, so XAML bindings resolve against the view
        /// model from the start. The AutotuningFinished subscription ties the event to this page's
        /// progress bar and commissioning step.
        /// </summary>
        public _7_SpeedController(DCS880_Assistant.ViewModel.Pages._7_SpeedController viewModel) : base(viewModel.Assistant)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();

            viewModel.AutotuningFinished += _AutotuningFinishedEventHandler;
        }
        #endregion Code Boilerplate
    }
}
