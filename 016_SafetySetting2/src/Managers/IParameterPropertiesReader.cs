/*
 * Declares display-text lookups for a parameter target: unit names, parameter names, group names
 * and list item names.
 */
using SafetySetting2.Models;

namespace SafetySetting2.Managers;

public interface IParameterPropertiesReader
{
	string GetUnitName(SafetyParameterTarget target, byte unit);

	string GetName(SafetyParameterTarget target, int group, int index);

	string GetGroupName(SafetyParameterTarget target, int group);

	string GetListItemName(SafetyParameterTarget target, int group, int index, int itemvalue);
}
