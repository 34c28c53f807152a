/*
 * Turns raw board-parameter strings into typed values. Semicolon-separated lists become strings,
 * ints or parameter addresses, and single named parameters of a group are parsed through one
 * shared try-parse helper. Empty list input, a missing named parameter or an unparsable named
 * value yields an empty sequence or the type's default, with a log entry through the injected
 * logger manager. Callers therefore cannot tell a missing value from a real default such as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.Configuration.Sections.BoardParams;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;

namespace DRAVEVIO.Configuration.Providers
{
  public class ConfigurationResolver : IConfigurationResolver
  {
    /// <summary>
    /// Matches the shape of the framework TryParse methods, so int.TryParse and the address types'
    /// TryParse can be passed as method groups.
    /// </summary>
    public delegate bool TryParseDelegate<T>(string str, out T value);

    private readonly IDSLoggerManager loggerManager;

    public ConfigurationResolver(IDSLoggerManager loggerManager)
    {
      this.loggerManager = loggerManager;
    }

    public IEnumerable<string> ResolveSemicolonValues(string rawParamValue)
    {
      if (!string.IsNullOrEmpty(rawParamValue))
      {
        var result = new List<string>();
        // Empty entries are dropped before trimming, so a whitespace-only entry survives as an
        // empty string: "a; ;b" gives "a", "", "b".
        rawParamValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
          .ForEach(x => result.Add(x.Trim()));

        return result;
      }
      else
      {
        loggerManager.DebugLog("ResolveSemicolonValues - Received param value was empty");
        // Both a null and an empty input reach this branch.
        return Enumerable.Empty<string>();
      }
    }

    public IEnumerable<int> ResolveSemicolonValuesToInt(string rawParamValue)
    {
      if (!string.IsNullOrEmpty(rawParamValue))
      {
        var result = new List<int>();
        rawParamValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
          .ForEach(x =>
          {
            int intHolder;
            // The return value is ignored, and a failed TryParse sets intHolder to 0. So "1;x;3"
            // yields 1, 0, 3, with one item for each non-empty entry.
            int.TryParse(x.Trim(), out intHolder);
            result.Add(intHolder);
          });

        return result;
      }
      else
      {
        loggerManager.DebugLog("ResolveSemicolonValuesToInt - Received param value was empty");
        return Enumerable.Empty<int>();
      }
    }

    public IEnumerable<ParameterAddress> ResolveSemicolonValuesToParamAddress(string rawParamValue)
    {
      if (!string.IsNullOrEmpty(rawParamValue))
      {
        var result = new List<ParameterAddress>();
        rawParamValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
          .ForEach(x => result.Add(ParameterAddress.Parse(x.Trim())));

        return result;
      }
      else
      {
        loggerManager.DebugLog("ResolveSemicolonValuesToInt - Received param value was empty");
        return Enumerable.Empty<ParameterAddress>();
      }
    }

    /// <summary>
    /// Returns 0 for a missing parameter and for an unparsable one alike; the helper logs which
    /// case occurred.
    /// </summary>
    public int TryGetIntValue(BoardParameterGroup group, string paramName)
    {
      return TryGetValueByParamName<int>(group, paramName, int.TryParse);
    }

    public ParameterAddress TryGetParameterAddressValue(BoardParameterGroup group, string paramName)
    {
      return TryGetValueByParamName<ParameterAddress>(group, paramName, ParameterAddress.TryParse);
    }

    public DriveAddress TryGetPropertyAddressValue(BoardParameterGroup group, string paramName)
    {
      return TryGetValueByParamName<DriveAddress>(group, paramName, DriveAddress.TryParse);
    }

    public string TryGetStringValue(BoardParameterGroup group, string paramName)
    {
      return TryGetValueByParamName(group, paramName, (string str, out string result) =>
      {
        result = str;
        // An empty value counts as a parse failure, so the helper returns null rather than an
        // empty string.
        if (string.IsNullOrEmpty(str))
        {
          return false;
        }

        return true;
      });
    }

    private BoardParameter GetBoardParameter(BoardParameterGroup group, string paramName)
    {
      var paramsCollection = group.Parameters;
      var param = paramsCollection[paramName];

      return param;
    }

    /// <summary>
    /// Looks up the parameter, then parses its raw Value with the supplied delegate. A null
    /// delegate, a null parameter or a failed parse each return default(TResult). The missing
    /// parameter is logged at information level and the failed parse at debug level.
    /// </summary>
    private TResult TryGetValueByParamName<TResult>(
      BoardParameterGroup group,
      string paramName,
      TryParseDelegate<TResult> tryParseFunc)
    {
      if (tryParseFunc == null)
      {
        return default(TResult);
      }

      var param = GetBoardParameter(group, paramName);
      if (param == null)
      {
        var logMessage = $"TryGetValueByParamName - No parameter with name '{paramName}' exists";
        loggerManager.LogInformation(logMessage);
        return default(TResult);
      }

      TResult result = default(TResult);
      if (tryParseFunc(param.Value, out result))
      {
        return result;
      }
      else
      {
        loggerManager.DebugLog("TryGetValueByParamName - Failed to parse parameter value");
        return default(TResult);
      }
    }
  }
}
