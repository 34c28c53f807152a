/*
 * Keeps an editable copy of one parameter's value next to the value it was loaded with, so a
 * screen can show pending edits and tell whether anything changed. The constructor seeds both
 * copies from the wrapped ParameterViewModel. Setting NewValue also works out NewValueAsObject: a
 * matching ValueList entry's Value, or else the string itself. Each NewValue change asks the
 * assistant view model to re-evaluate its commands. ApplyChanges writes the edit back, then
 * RefreshValue re-reads the stored value as the new baseline.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Core.Lib.BaseClass;
using DCTx80_Assistant.ViewModel;

namespace DCTx80_Assistant.Model
{
    public class DCTx80_Parameter : INotifyPropertyChanged
    {
        private bool isEnabled;

        private string newValue;

        private object newValueAsObject;

        private string originalValue;

        private DCTx80_ParameterViewModel viewModel;

        public DCTx80_Parameter(DCTx80_ParameterViewModel viewModel)
        {
            this.viewModel = viewModel;
            if (viewModel == null || viewModel.ParameterViewModel == null)
            {
                Logger.Instance.Error("Null ref");
                return;
            }

            originalValue = viewModel.ParameterViewModel.Value;
            NewValue = viewModel.ParameterViewModel.Value;
            newValueAsObject = viewModel.ParameterViewModel.ValueAsObject;
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "NewValue")
                {
                    this.viewModel.AssistantViewModel?.InvalidateCommands();
                }
            };
        }

        public bool IsChanged
        {
            get
            {
                // Compares numerically when both sides parse in the current culture, so "1.50"
                // against "1.5" counts as unchanged. Otherwise it falls back to string equality,
                // and a null original then always reports a change.
                if (double.TryParse(originalValue, NumberStyles.Any, CultureInfo.CurrentCulture, out var newDbl) &&
                    double.TryParse(NewValue, NumberStyles.Any, CultureInfo.CurrentCulture, out var curDbl))
                {
                    if (newDbl == curDbl)
                    {
                        return false;
                    }

                    return true;
                }

                return !NewValue.Equals(originalValue);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public string NewValue
        {
            get
            {
                // Null is read as empty, so the name lookup in the setter and IsChanged never get
                // a null.
                return newValue ?? string.Empty;
            }

            set
            {
                newValue = value;
                // Matches by display Name. For example, an entry named "Off" with Value 0 turns
                // NewValue "Off" into NewValueAsObject 0. Free text with no match keeps the
                // string.
                var found = viewModel.ParameterViewModel.ValueList?.Exists(e => e.Name.Equals(NewValue));
                if (found != null && found == true)
                {
                    var index = viewModel.ParameterViewModel.ValueList?.FirstOrDefault(e => e.Name.Equals(NewValue));
                    if (index != null)
                    {
                        newValueAsObject = index.Value;
                    }
                }
                else
                {
                    newValueAsObject = value;
                }
                RaisePropertyChanged(nameof(NewValue));
            }
        }

        public object NewValueAsObject
        {
            get
            {
                return newValueAsObject;
            }
        }

        public void ApplyChanges()
        {
            viewModel.ParameterViewModel.Value = NewValue;
            RefreshValue();
        }

        public void RefreshValue()
        {
            originalValue = viewModel.ParameterViewModel.Value;

            // Going through the setter raises the change event, and its list lookup sets
            // newValueAsObject. The next line then replaces that with the model's own
            // ValueAsObject, so this order matters.
            NewValue = viewModel.ParameterViewModel.Value;

            newValueAsObject = viewModel.ParameterViewModel.ValueAsObject;
        }

        public void UpdateOriginalSelectedIndex(string newOriginalSelectedIndex)
        {
            // The raw string stays as the object value only when no list entry matches. On a
            // match, the NewValue setter below replaces it with that entry's Value.
            newValueAsObject = newOriginalSelectedIndex;
            if (viewModel.ParameterViewModel.ValueList != null && uint.TryParse(newOriginalSelectedIndex, out var index))
            {
                var newValue = viewModel.ParameterViewModel.ValueList.FirstOrDefault(x => x.Value.Equals(index));

                if (newValue != null)
                {
                    originalValue = newValue.Name;
                    NewValue = newValue.Name;
                }
            }
        }

        public void UpdateOriginalValue(string newOriginalValue)
        {
            originalValue = newOriginalValue;
            if (double.TryParse(newOriginalValue, out var value))
            {
                // With DisplayDecimals 3, "2.5" becomes "2.500" while originalValue keeps "2.5".
                // IsChanged still reports no change, because it compares numerically.
                NewValue = value.ToString("N" + viewModel.ParameterViewModel.Parameter.DisplayDecimals.ToString(), CultureInfo.CurrentCulture);
                return;
            }

            NewValue = newOriginalValue;
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed right after the null check cannot
            // leave a null to invoke.
            var propertyChanged = PropertyChanged;
            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
