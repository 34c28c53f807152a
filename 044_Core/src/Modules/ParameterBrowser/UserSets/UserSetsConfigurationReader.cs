/*
 * Reads a drive's user-set configuration from the drive adapter container, looking each resource
 * key up through FindItem with a null second argument. Raw values are strings. Lists are
 * comma-separated, and parameter references are "Group.Id" pairs. A missing or unparsable value
 * falls back to false, 0, an empty list or null instead of throwing. The per-position getters
 * share ParseListAtIndexOrDefault and GetStringListConfigParameter, so a change to list splitting
 * affects all of them. File names come from one shared format with a one-based number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Utils;

namespace Core.Modules.ParameterBrowser.UserSets;

public class UserSetsConfigurationReader : IUserSetsConfigurationReader
{
    private readonly IDriveAdapterContainer _driveAdapterContainer;

	public UserSetsConfigurationReader(IDriveAdapterContainer driveAdapterContainer)
	{
		_driveAdapterContainer = driveAdapterContainer;
	}

    public string InternalUserSetFilePrefix => "UserSet";
    
    public bool AreUserSetsSupported(DriveProperties driveProperties)
    {
        if (driveProperties == null)
            return false;

        var value = _driveAdapterContainer.FindItem(driveProperties, null, ReourceKeys.UserSetsSupport);

        // A missing value means unsupported, and so does any text bool.TryParse rejects.
        if (string.IsNullOrEmpty(value))
            return false;

        return bool.TryParse(value, out bool result) ? result : false;
    }
    
    public int GetActiveUserSetValue(DriveProperties driveProperties, int userSetPosition)
    {
        // The position indexes the comma list: with "5,6", position 1 gives 6 and position 2 gives
        // 0.
        return ParseListAtIndexOrDefault(driveProperties, userSetPosition, ReourceKeys.ActiveUserSetAttribute);
    }

    public int GetDefinedUserSetsCount(DriveProperties driveProperties)
    {
        var listLoad = GetStringListConfigParameter(driveProperties, ReourceKeys.LoadUserSetAttribute);
        var listSave = GetStringListConfigParameter(driveProperties, ReourceKeys.SaveUserSetAttribute);
        
        // A user set counts only if it has both a load and a save entry: three load values and two
        // save values give 2.
        return Math.Min(listLoad.Count, listSave.Count);
    }
    
    public string GetExternalUserSetFileName(int index)
    {
        // The index is zero-based and the file number one-based, so index 0 gives number 1.
        return string.Format(ReourceKeys.UserSetExtFileNameFormat, ReourceKeys.ExternalUserSetFilePrefix, index + 1);
    }

    public int GetLoadUserSetValue(DriveProperties driveProperties, int userSetPosition)
    {
        return ParseListAtIndexOrDefault(driveProperties, userSetPosition, ReourceKeys.LoadUserSetAttribute);
    }

    public int GetSaveUserSetValue(DriveProperties driveProperties, int userSetPosition)
    {
        return ParseListAtIndexOrDefault(driveProperties, userSetPosition, ReourceKeys.SaveUserSetAttribute);
    }
    
    public int GetSavingValue(DriveProperties driveProperties)
    {
        // Only the first comma entry is read, and an empty or non-numeric value gives 0.
        var raw = GetStringListConfigParameter(driveProperties, ReourceKeys.UserSetSaving).FirstOrDefault();

        if (!int.TryParse(raw, out var result))
            return 0;
        
        return result;

    }
    
    public List<int> GetUnsupportedGroups(DriveProperties driveProperties)
    {
        // Entries that fail to parse become 0 and are then dropped along with zero and negative
        // ids, so "3,x,-1,7" yields [3, 7].
        return GetStringListConfigParameter(driveProperties, ReourceKeys.UnsupportedGroups)
            .Select(x => int.TryParse(x, out int val) ? val : 0)
            .Where(x => x > 0)
            .ToList();
    }

    public List<(int Group, int Id)> GetUnsupportedParameters(DriveProperties driveProperties)
    {
        return GetStringListConfigParameter(driveProperties, ReourceKeys.UnsupportedParameters)
            .Select(StringToTuple)
            .Where(x => x.HasValue)
            .OfType<(int, int)>()
            .ToList();
    }

    public string GetUserSetFileName(int index)
    {
        return string.Format(ReourceKeys.UserSetExtFileNameFormat, InternalUserSetFilePrefix, index + 1);
    }

    public (int Group, int Id)? GetUserSetLoadSaveParameter(DriveProperties driveProperties)
    {
        var raw = _driveAdapterContainer.FindItem(driveProperties, null, ReourceKeys.UserSetLoadSaveParameters);
        return StringToTuple(raw);
    }

    public (int Group, int Id)? GetUserSetStatusParameter(DriveProperties driveProperties)
    {
        var raw = _driveAdapterContainer.FindItem(driveProperties, null, ReourceKeys.UserSetStatusParameter);
        return StringToTuple(raw);
    }

    private static (int Group, int Id)? StringToTuple(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        
        // format "Group.Id"
        var splitParameter = value.Split('.').Where(x => !string.IsNullOrEmpty(x)).ToList();
        
        if (splitParameter is null || splitParameter.Count != 2)
            return null;
        
        if (!int.TryParse(splitParameter[0], out int group) || !int.TryParse(splitParameter[1], out int id))
            return null;

        return (group, id);
    }

    private int ParseListAtIndexOrDefault(DriveProperties driveProperties, int index, string resourceKey, int defaultResult = 0)
    {
        var resource = GetStringListConfigParameter(driveProperties, resourceKey);

        // An out-of-range position, including a negative one, returns the default instead of
        // throwing.
        if (index < 0 || index >= resource.Count)
            return defaultResult;

        if (!int.TryParse(resource[index], out int result))
            return defaultResult;

        return result;
    }

    private List<string> GetStringListConfigParameter(DriveProperties driveProperties, string resourceKey)
    {
        var parameterValue = _driveAdapterContainer.FindItem(driveProperties, null, resourceKey);
        
        if (string.IsNullOrEmpty(parameterValue))
            return new List<string>();
        
        // Empty entries are removed, so "1,,2," becomes ["1", "2"] and later positions shift down.
        var split = parameterValue.Split(',').Where(x => !string.IsNullOrEmpty(x)).ToList();
        
        return split;
    }
}
