/*
 * Turns the outcome of one parameter download into a logged message and a status on the
 * configuration item. HandleResult checks cancellation first, then routes by error kind: no error
 * counts as success, a wrong write-access type is logged as a warning but still counts as
 * downloaded, and any other error goes to HandleError. There, an error sharing a flag with the
 * downloader's SuppressedErrorTypes is downgraded to a warning and the item stays downloaded,
 * while any other error marks it as failed. Every path sets both Downloaded and Status on the
 * item.
 */
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
using Core.Lib.Extensions;

namespace DRAVEVIO.DS.DriveStartup.Core.Configuration
{
  public class ConfigurationDownloadResultHandler
    : IConfigurationDownloadResultHandler
  {
    //FIELDS
    private readonly IConfigurationDownloader _configurationDownloader;

    private readonly IWizardMessageLogger _messageLogger;

    //CONSTRUCTORS
    public ConfigurationDownloadResultHandler(IConfigurationDownloader configurationDownloader,
      IWizardMessageLogger messageLogger)
    {
      _configurationDownloader = configurationDownloader;
      _messageLogger = messageLogger;
    }

    //METHODS
    public void HandleResult(ParameterDownloadResult result, DRAVEVIO.WizardEngine.Api.Configuration.ConfigurationItem configItem,
      string parameterDescription, string userFriendlyAddress)
    {
      //step 1: Handle cancellation
      if (result.Canceled)
      {
        // Cancellation is checked before Error, so a canceled result is reported as not downloaded
        // whatever its Error holds.
        HandleCanceled(result, configItem, parameterDescription, userFriendlyAddress);
        return;
      }

      //step 2: Determine error type
      var downloadError = result.Error;

      //step 3: Log message and set download status
      switch (downloadError)
      {
        case WizardEngine.Api.Configuration.DownloadError.No:
          HandleSuccess(result, configItem, parameterDescription, userFriendlyAddress);
          break;
        case WizardEngine.Api.Configuration.DownloadError.WrongWriteAccessType:
          HandleWarning(result, configItem, parameterDescription, userFriendlyAddress);
          break;
        default:
          //other errors
          HandleError(result, configItem, parameterDescription, userFriendlyAddress);
          break;
      }
    }

    /// <summary>
    /// Names the item in messages: the value meaning when it is non-empty, otherwise Value cast to
    /// string, which needs Value to be a string or null.
    /// </summary>
    private string GetDescription(WizardEngine.Api.Configuration.ConfigurationItem configItem)
    {
      return configItem.ValueMeaning.IsNotNullAndNotEmpty() ? configItem.ValueMeaning : (string)configItem.Value;
    }

    private void HandleCanceled(ParameterDownloadResult result, WizardEngine.Api.Configuration.ConfigurationItem configItem,
      string parameterDescription, string userFriendlyAddress)
    {
      string msg = string.Format(Translator.Translate(Resources.Strings.ConfigurationDownloaderFailed), GetDescription(configItem), userFriendlyAddress, parameterDescription);
      _messageLogger.AddWarning(msg, configItem.Owner);
      configItem.Downloaded = false;
      configItem.Status = WizardEngine.Api.Configuration.ConfigurationItemStatus.NotDownloaded;
    }

    private void HandleSuccess(ParameterDownloadResult result, WizardEngine.Api.Configuration.ConfigurationItem configItem,
      string parameterDescription, string userFriendlyAddress)
    {
      string msg = string.Format(Translator.Translate(Resources.Strings.ConfigurationDownloaderSucceeded), GetDescription(configItem), userFriendlyAddress, parameterDescription);
      _messageLogger.AddInformation(msg, configItem.Owner);
      configItem.Downloaded = true;
      configItem.Status = WizardEngine.Api.Configuration.ConfigurationItemStatus.Downloaded;
    }

    private void HandleWarning(ParameterDownloadResult result, WizardEngine.Api.Configuration.ConfigurationItem configItem,
      string parameterDescription, string userFriendlyAddress)
    {
      // Logs the result's own error message as is, without the translated template the other paths
      // use.
      _messageLogger.AddWarning(result.ErrorMessage, configItem.Owner);
      configItem.Downloaded = true;
      configItem.Status = WizardEngine.Api.Configuration.ConfigurationItemStatus.Downloaded;
    }

    private void HandleError(ParameterDownloadResult result, WizardEngine.Api.Configuration.ConfigurationItem configItem,
      string parameterDescription, string userFriendlyAddress)
    {
      string msg;
      // Error is treated as a flag set: the AND with the suppression mask differs from No only
      // when the two share a flag.
      bool isSuppressed = (_configurationDownloader.SuppressedErrorTypes & result.Error) != WizardEngine.Api.Configuration.DownloadError.No;
      if (isSuppressed)
      {
        // Only a suppressed out-of-range error that carries an actual value replaces the item's
        // Value; other suppressed errors leave it unchanged.
        if (result.Error == WizardEngine.Api.Configuration.DownloadError.OutOfRange && result.ActualValue != null)
        {
          // The message is formatted before Value is replaced, so GetDescription still describes
          // the previous value unless ValueMeaning is set.
          msg = string.Format(Translator.Translate(Resources.Strings.ConfigurationDownloaderDefaultedOutOfRange), GetDescription(configItem), userFriendlyAddress, parameterDescription) + result.ErrorMessage;
          configItem.Value = result.ActualValue.Value;
        }
        else
        {
          msg = string.Format(Translator.Translate(Resources.Strings.ConfigurationDownloaderDefaulted), GetDescription(configItem), userFriendlyAddress, parameterDescription) + result.ErrorMessage;
        }
        _messageLogger.AddWarning(msg, configItem.Owner);
        configItem.Downloaded = true;
        configItem.Status = WizardEngine.Api.Configuration.ConfigurationItemStatus.Downloaded;
      }
      else
      {
        // Unsuppressed errors are the only path that sets Status to Error.
        msg = string.Format(Translator.Translate(Resources.Strings.ConfigurationDownloaderRejected), GetDescription(configItem), userFriendlyAddress, parameterDescription) + result.ErrorMessage;
        _messageLogger.AddError(msg, configItem.Owner);
        configItem.Downloaded = false;
        configItem.Status = WizardEngine.Api.Configuration.ConfigurationItemStatus.Error;
      }
    }

  }
}
