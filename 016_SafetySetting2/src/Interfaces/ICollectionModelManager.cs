/*
 * Declares how a parent object's properties are matched to safety parameters through their
 * ParameterAttribute: loading values and group names through caller-supplied lookups, saving them
 * back, resetting them, and checking for changes or for parameters that are absent.
 */
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using System;

namespace SafetySetting2.Interfaces;

public interface ICollectionModelManager
{
	Tuple<string, ParameterAttribute> GetPropertyNameAndParameterAttributeByInstance(object parent, object value);

	bool IsAllParametersExists(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter);

	bool IsAnyValueChanged(object parent);

	void Load(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter, Func<ParameterAttribute, string> groupNameGetter);

	void Reset(object parent);

	void Save(object parent, Func<ParameterAttribute, SafetyParameter> safetyParameterGetter);
}
