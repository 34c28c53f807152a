/*
 * Reads a drive's device info and decides whether the user lock for one function is set, returning
 * Locked, Unlocked or Unknown. GetUserLockState fetches the info. GetUserLockStateFromResult maps
 * the function to a four-character code through GetLockBitByEnum. GetUserLockStateFromHex then
 * scans the info's hex string for that code. Each method catches its own exceptions, logs them and
 * returns Unknown.
 */
using System;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Utils.Interfaces;

namespace Core.Utils;

public class UserLockStateManager: IUserLockStateManager
{
    private readonly ICustomLogger _customLogger;

    public UserLockStateManager(ICustomLogger customLogger)
    {
        _customLogger = customLogger;
    }
    
    public UserLockState GetUserLockState(IBaseDrive? drive, UserLockBits functionality)
    {
        try
        {
            // DevInfoCode has no code for the user lock bits, so None is read, which gives Unknown.
            return drive == null ? UserLockState.Unknown : GetUserLockStateFromResult(drive.GetDeviceInfo(DevInfoCode.None), functionality);
        }
        catch (Exception e)
        {
            _customLogger?.Error(e.ToString());
            return UserLockState.Unknown;
        }
    }

    private UserLockState GetUserLockStateFromHex(string hex, string lockBit)
    {
        try
        {
            if (string.IsNullOrEmpty(lockBit))
                return UserLockState.Unknown;

            hex = hex?.Trim();

            if (string.IsNullOrEmpty(hex))
                return UserLockState.Unknown;

            // A string shorter than four characters cannot hold even one code, so there is nothing
            // to compare.
            if (hex.Length < 4)
                return UserLockState.Unknown;

            var result = UserLockState.Unknown;
            var tmpPos = 0;
            
            // Walks the string in 16-character records and compares only the first four characters
            // of each, using ordinal, case-sensitive equality. For "3c24…" followed by "1234…",
            // the first record matches and the result is Locked. If no record matches, the last
            // compared record leaves Unlocked.
            while (tmpPos < hex.Length)
            {
                var readSize = hex.Length - tmpPos >= 16 ? 16 : hex.Length - tmpPos;
                var tmpHex = mid(hex, tmpPos, readSize);
                tmpPos += 16;

                if (string.IsNullOrEmpty(tmpHex))
                    continue;

                tmpHex = mid(tmpHex, 0, 4);

                // A trailing fragment under four characters yields empty from mid and is skipped
                // without changing the result.
                if (string.IsNullOrEmpty(tmpHex))
                    continue;

                if (string.Equals(tmpHex, lockBit))
                {
                    result = UserLockState.Locked;
                    break;
                }

                result = UserLockState.Unlocked;
            }
            
            return result;
        }
        catch (Exception e)
        {
            _customLogger.Error(e.ToString());
            return UserLockState.Unknown;
        }
    }
    
    private string GetLockBitByEnum(UserLockBits functionality)
    {
        switch (functionality)
        {
            case UserLockBits.DisableFileDownload:
                return "3c24";
            case UserLockBits.ProtectAP:
                return "9F40";
            default:
                return string.Empty;
        }
    }
    
    private UserLockState GetUserLockStateFromResult(DevInfo? result, UserLockBits functionality)
    {
        try
        {
            return result?.Value != null
                ? GetUserLockStateFromHex(result.Value as string, GetLockBitByEnum(functionality))
                : UserLockState.Unknown;
        }
        catch (Exception e)
        {
            _customLogger?.Error(e.ToString());
            return UserLockState.Unknown;
        }
    }

    /// <summary>
    /// Returns empty instead of throwing when the range runs past the end, so short trailing
    /// records do not raise an exception.
    /// </summary>
    private string mid(string str, int start, int count)
    {
        if (!string.IsNullOrEmpty(str) && start < str.Length)
        {
            return start + count > str.Length ? string.Empty : str.Substring(start, count);
        }

        return string.Empty;
    }
}
