/*
 * Applies load, reset, save and changed checks to the CollectionModel properties of a parent
 * object by passing CollectionModel member names, taken with nameof, to inherited helpers. The
 * GetProperties override limits the match to public instance properties whose type is exactly
 * CollectionModel and that carry a ParameterAttribute.
 */
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SafetySetting2.Managers {
    class CollectionModelManager : ViewModelPropertiesManager, ICollectionModelManager {
        public bool IsAnyValueChanged(object parent) {
            // The predicate matches only a boxed true, so a null or non-bool ValueChanged value
            // never counts as changed.
            return IsAnyPropertyValueMatch(parent, nameof(CollectionModel.ValueChanged), value => value is bool && (bool)value);
        }

        public void Load(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter, Func<ParameterAttribute, string> groupNameGetter) {
            CallMethodWithParameters(parent,nameof(CollectionModel.LoadParameter),safetyParameterGetter, groupNameGetter);
        }

        public void Reset(object parent) {
            CallMethodWithoutParameters(parent, nameof(CollectionModel.ResetParameter));
        }

        public void Save(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter) {
            CallMethodWithSafetyParameter( parent, safetyParameterGetter, nameof(CollectionModel.SaveParameter));
        }

        protected override IEnumerable<PropertyInfo> GetProperties(object source, BindingFlags flags = BindingFlags.Instance | BindingFlags.Public) {
            // Exact type comparison skips subclasses of CollectionModel, the true argument lets an
            // inherited ParameterAttribute count, and a null source yields an empty sequence
            // instead of throwing.
            return source?.GetType().GetProperties(flags).Where(x => (x?.PropertyType == typeof(CollectionModel) && x.GetCustomAttributes(typeof(ParameterAttribute), true).Any())) ?? Enumerable.Empty<PropertyInfo>();
        }
    }
}
