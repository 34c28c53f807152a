/*
 * Specialises the ACSX80 parameter view model for file-backed parameters, changing only how "at
 * default" is decided and how a value change is announced.
 */
using System;
using System.Globalization;
using System.Windows;

using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Properties;
using Core.UserControls.Dialogs;
using Core.Utils;
using Newtonsoft.Json;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class FileParameterViewModelACSX80 : ParameterViewModelACSX80
    {
        public FileParameterViewModelACSX80(IDriveParameterSource parentParameterSource, IDriveParameter parameter)
            : base(parentParameterSource, parameter)
        {
            
        }

        public FileParameterViewModelACSX80(IDriveParameterSource parentParameterSource) : base(parentParameterSource)
        {
            
        }

        public FileParameterViewModelACSX80(IDriveParameter parameter) : base(parameter)
        {
            
        }

        /// <summary>
        /// Signals always count as at default. Otherwise value and default are parsed as
        /// invariant-culture doubles and compared with a tolerance: 1.000002 against 1 differs by
        /// 0.000002, which is below 0.000003, so this returns true; 1.00001 returns false.
        /// </summary>
        public override bool IsAtDefault
        {
            get
            {
                if (this.Parameter.IsSignal)
                {
                    return true;
                }
                else
                {
                    double value = Convert.ToDouble(this.Parameter.Value, NumberFormatInfo.InvariantInfo);
                    double defaultValue = Convert.ToDouble(this.Parameter.DefaultValue, NumberFormatInfo.InvariantInfo);
                    bool isValueLessThan3E_6FromDefaultValue = Math.Abs(value - defaultValue) < 0.000003;
                    return isValueLessThan3E_6FromDefaultValue;
                }
            }
        }

        /// <summary>
        /// The getter casts the base value to string. The setter raises the change under
        /// ParameterViewModel's Value name only after the base assignment has run.
        /// </summary>
        public override string Value
        {
            get => (string) base.Value;
            set
            {
                base.Value = value;
                this.OnPropertyChanged(nameof(ParameterViewModel.Value));
            }
        }
    }
}
