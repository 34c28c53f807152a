/*
 * Follows the same pattern for properties whose type is a closed LimitedValueModel<T> of any T,
 * and adds lookup of the first non-empty error message. The int in LimitedValueModel<int> only
 * supplies member names through nameof; it does not restrict which properties match.
 */
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SafetySetting2.Managers {
    class LimitedValueModelManager : ViewModelPropertiesManager, ILimitedValueModelManager {
        public string GetActualErrorMessage(object parent) {
            // Takes the first ActualErrorMessage result whose string form is non-empty; when none
            // matches, the null-conditional ToString returns null rather than an empty string.
            return FirstOrDefaultMethodResult(parent, nameof(LimitedValueModel<int>.ActualErrorMessage),
                x => !string.IsNullOrEmpty(x?.ToString()))?.ToString();
        }

        public bool IsAnyValueChanged(object parent) {
            return IsAnyPropertyValueMatch(parent, nameof(LimitedValueModel<int>.ValueChanged), value => value is bool && (bool)value);
        }

        public void Load(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter, Func<ParameterAttribute, string> groupNameGetter) {
            CallMethodWithParameters(parent, nameof(LimitedValueModel<int>.LoadParameter), safetyParameterGetter, groupNameGetter);
        }

        public void Reset(object parent) {
            CallMethodWithoutParameters(parent, nameof(LimitedValueModel<int>.ResetParameter));
        }

        public void Save(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter) {
            CallMethodWithSafetyParameter(parent, safetyParameterGetter, nameof(LimitedValueModel<int>.SaveParameter));
        }

        protected override IEnumerable<PropertyInfo> GetProperties(object source, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public) {
            return source?.GetType().GetProperties(flags).Where(x => {
                if (x?.PropertyType == null) {
                    return false;
                }

                // Comparing generic type definitions lets LimitedValueModel<int> and
                // LimitedValueModel<double> both match, while non-generic types, including a
                // non-generic subclass, fall through to false.
                if (x.PropertyType.IsGenericType) {
                    return x.PropertyType.GetGenericTypeDefinition() == typeof(LimitedValueModel<>)
                        && x.GetCustomAttributes(typeof(ParameterAttribute), true).Any();
                }

                return false;
            }) ?? Enumerable.Empty<PropertyInfo>();
        }
    }
}
