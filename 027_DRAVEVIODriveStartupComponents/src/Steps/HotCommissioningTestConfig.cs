/*
 * Holds the hot commissioning test step's list of parameter settings and raises a change
 * notification when that list is replaced.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    public class HotCommissioningTestConfig : StepConfig
    {
        private List<ParameterSetting> _ParameterSettings = new List<ParameterSetting>();


        public virtual List<ParameterSetting> ParameterSettings
        {
            get { return _ParameterSettings; }
            set
            {
                // This is a reference check, so setting the same list again, or editing its items,
                // raises no notification.
                if (_ParameterSettings == value) return;

                _ParameterSettings = value;
                OnPropertyChanged("ParameterSettings");
            }
        }
    }
}
