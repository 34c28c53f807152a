/*
 * Declares the same load, save, reset and change-detection contract as ICollectionModelManager,
 * binding a parent's properties to safety parameters through ParameterAttribute and
 * caller-supplied lookups, and adds GetActualErrorMessage to report the parent's current error
 * text.
 */
using System;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.Interfaces
{
    public interface ILimitedValueModelManager
    {
        string GetActualErrorMessage(object parent);
        Tuple<string, ParameterAttribute> GetPropertyNameAndParameterAttributeByInstance(object parent, object value);
        bool IsAllParametersExists(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter);
        bool IsAnyValueChanged(object parent);
        void Load(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter, Func<ParameterAttribute, string> groupNameGetter);
        void Reset(object parent);
        void Save(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter);
    }
}
