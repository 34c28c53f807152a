/*
 * Gives an edit copy of an existing parameter view model. Edits go to a separate
 * OfflineDriveParameter built from the original's parameter, while text-to-value conversion,
 * value-name lookup and pointer creation are passed on to the original view model. Value and
 * ValueAsObject keep each other in step: setting either one updates the paired field and writes
 * the same object to both the parameter's Value and RawValue.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.CustomParameterBrowser
{
    public class OfflineParameterViewModel : ParameterViewModel
    {
        public override IDriveParameter Parameter { get; set; }

        private string _value;
        public override string Value
        {
            // With the custom display format on, the text is rebuilt from the stored object on
            // every read. Otherwise the cached text from the last set is returned.
            get { return UseCustomDisplayFormat ? (string)ConvertToString(ValueAsObject, Parameter) : _value; }
            set
            {
                _value = value;
                // Blank or whitespace text is kept for display only, and the stored object and the
                // parameter keep their previous values.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _valueObject = _parameterViewModel.ConvertToValue(value, _parameterViewModel.Parameter);
                    Parameter.Value = _valueObject;
                    Parameter.RawValue = _valueObject;
                }
            }
        }
        private object _valueObject;
        public override object ValueAsObject
        {
            get { return _valueObject; }
            set
            {
                _valueObject = value;
                Parameter.Value = value;
                Parameter.RawValue = value;

                // A null or blank object still updates the parameter, but the cached text and the
                // change notifications are skipped, so the old display text remains.
                string text = value == null ? null : value.ToString();
                if (string.IsNullOrWhiteSpace(text))
                {
                    return;
                }

                string valueName = string.Empty;
                // For example, 3 parses and its value name is looked up. Values such as -1 or 2.5
                // fail the unsigned parse and fall through to the plain conversion.
                if (uint.TryParse(Parameter.Value.ToString(), out uint numVal))
                {
                    valueName = (string)_parameterViewModel.GetValueName(numVal);
                }

                if (!string.IsNullOrEmpty(valueName))
                {
                    _value = valueName;
                }
                else
                {
                    _value = (string)_parameterViewModel.ConvertToString(value, _parameterViewModel.Parameter);
                }

                OnPropertyChanged("<unreadable 1>");
                OnPropertyChanged("<unreadable 2>");
            }
        }
        private readonly ParameterViewModel _parameterViewModel;

        /// <summary>
        /// Init view model wih parameter
        /// </summary>
        /// <param name="original">Parameter</param>
        public OfflineParameterViewModel(ParameterViewModel original) : base()
        {
            // Later edits write to this wrapper through Parameter, while the original view model
            // is kept only for conversions.
            Parameter = new OfflineDriveParameter((IDriveParameter)original.Parameter);
            _parameterViewModel = original;
        }

        /// <summary>
        /// Both overloads return pointers built by the original view model.
        /// </summary>
        public override BitPointer NewParameterPointer()
        {
            return (BitPointer)_parameterViewModel.NewParameterPointer();
        }

        public override BitPointer NewParameterPointer(uint value)
        {
            return (BitPointer)_parameterViewModel.NewParameterPointer(value);
        }
    }
}
