/*
 * Holds the settings for one drive step command: its type, value, duration, an optional
 * torque-step flag, the previous parameter value, several string settings and a list of step
 * options. The constructor zeroes the numbers and then calls Clear, which resets the strings and
 * the options list.
 */
namespace Core.Modules.DriveControlToolbar.ViewModel
{
    using System.Collections.Generic;
    using Core.UserControls.Dialogs;

    public class DriveStepConfiguration
    {
        public DriveStepConfiguration()
        {
            StepValue = 0;
            StepDuration = 0;
            // Null leaves the torque-step flag unset, as distinct from true or false.
            TorqueStepEnable = default(bool?);
            SelectedStep = DriveStepCommandType.Unknown;
            StepPrevParamterValue = 0;
            Clear();
        }

        public DriveStepCommandType SelectedStep { get; set; }

        public string SpeedErrorStepPar { get; set; }

        public int StepDuration { get; set; }

        /// <summary>
        /// This is a public field rather than a property. Clear swaps in a new list, so any
        /// reference held from before Clear points to the old list.
        /// </summary>
        public List<StepSelectionItemProperties> StepOptionsPropList;

        public string StepDurationUnit { get; set; }

        public double StepPrevParamterValue { get; set; }

        public double StepValue { get; set; }

        public bool? TorqueStepEnable { get; set; }

        public string TorqueStepEnablePar { get; set; }

        public string TorqueStepPar { get; set; }

        public void Clear()
        {
            // The old list is emptied before it is replaced, so any other holder of that list also
            // sees it empty.
            if (StepOptionsPropList != null) StepOptionsPropList.Clear();
            StepOptionsPropList = new List<StepSelectionItemProperties>();

            SpeedErrorStepPar = string.Empty;
            TorqueStepPar = string.Empty;
            TorqueStepEnablePar = string.Empty;
            StepDurationUnit = string.Empty;
        }
    }
}
