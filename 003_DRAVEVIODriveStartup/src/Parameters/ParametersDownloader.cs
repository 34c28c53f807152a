using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Utils;

namespace DRAVEVIO.DriveStartup.Parameters
{
    /// <summary>
    /// The base ParameterDownloader class.
    /// Aimed for code reusability for both operator and plc parameters
    /// </summary>
    public abstract class ParametersDownloader : IParametersDownloader, INotifyProgress, ICancelable
    {
        #region Fields

        /// <summary>
        /// The IDriveConnector instance.
        /// Used to communicate the with drive or PLC
        /// </summary>
        protected readonly IDriveConnectivityService m_driveConnector;

        /// <summary>
        /// Array of parameters which require a special handling
        /// To encode / decode it a special method is required
        /// </summary>
        protected readonly IEnumerable<IDriveParameters> m_driveParameters;

        /// <summary>
        /// Powertools Engine logger instance
        /// </summary>
        protected readonly IDSLoggerManager m_loggerManager;

        /// <summary>
        /// The IDriveEnv instance
        /// Used to retrieve metadata of a parameter 
        /// </summary>
        protected readonly IParametersProvider m_parameterProvider;

        /// <summary>
        /// At first step we are attempting to write all the parameters.
        /// If any of the params download failed we are trying to rewrite them
        /// until all will be written or the max retries count will be reached.
        /// This is the current retry iteration index.
        /// </summary>
        protected int m_currentTrial;

        /// <summary>
        /// The list containing the different between specified and actual paramValue. s
        /// </summary>
        protected List<ParameterDownloadResult> m_downloadResults;

        /// <summary>
        /// The current list of parameters, attempted for writing
        /// </summary>
        protected List<ParameterValue> m_paramsToDownload;

        #endregion

        #region Constructor and Initialize

        /// <summary>
        /// Base Constructor
        /// </summary>
        /// <param name="driveConnector"></param>
        /// <param name="specialParameters"></param>
        /// <param name="parameterProvider"></param>
        /// <param name="loggerManager"></param>
        public ParametersDownloader(IDriveConnectivityService driveConnector,
            IEnumerable<IDriveParameters> specialParameters,
            IParametersProvider parameterProvider,
            IDSLoggerManager loggerManager)
        {
            m_loggerManager = loggerManager;
            m_driveConnector = driveConnector;
            m_driveParameters = specialParameters;
            m_parameterProvider = parameterProvider;
            // These are defaults of 5 retries and a 1000 ms pause after each write trial; callers
            // may change both before Download.
            MaxRetriesCount = 5;
            AfterWriteDelay = 1000;
        }
        #endregion

        #region Implementation of INotifyProgress

        /// <summary>
        /// Notifies about the progress
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets the pause in milliseconds, 
        /// that will be performed after each writing trial
        /// </summary>
        public int AfterWriteDelay { get; set; }

        /// <summary>
        /// Whether to cancel the download procedure
        /// </summary>
        public bool Cancel { protected get; set; }

        /// <summary>
        /// Gets/Sets the maximal writing retries count. 
        /// </summary>
        public int MaxRetriesCount { get; set; }

        /// <summary>
        /// Gets a value indicating whether the call to 
        /// Download api supports the progress precentage notifications.
        /// 
        /// When it supports the progress, the progress precenatage will be
        /// about writing the parameters.
        /// </summary>
        public bool SupportPrecentage => true;

        /// <summary>
        /// Gets or sets value indicating whether the value verification
        /// should be done
        /// </summary>
        public bool VerificationEnabled { get; set; }

        /// <summary>
        /// Checks whether there are any not yet written parameters
        /// </summary>
        protected bool AreNotDownloadedParameters => m_paramsToDownload.Count > 0;

        /// <summary>
        /// Whether we are on the last retry iteration
        /// </summary>
        protected bool IsLastRetry => m_currentTrial >= MaxRetriesCount;

        #endregion

        #region Static methods

        /// <summary>
        /// Whether the specified type is number type
        /// </summary>
        /// <param name="type">Being checked type</param>
        /// <returns>True if type is number type</returns>
        protected static bool IsNumber(Type type)
        {
            return type == typeof(int) ||
                   type == typeof(short) ||
                   type == typeof(uint) ||
                   type == typeof(ushort) ||
                   type == typeof(long) ||
                   type == typeof(double) ||
                   type == typeof(ulong) ||
                   type == typeof(float);

        }

        /// <summary>
        /// This returns the sign of value1 compared with value2, or null when either value can't be
        /// converted to the type.
        /// </summary>
        public static int? CompareValues(string value1, string value2, Type type, CultureInfo cultureInfo)
        {
            bool isNumberType = IsNumber(type);
            try
            {
                if (isNumberType)
                {
                    // Numeric types are compared as doubles with a tolerance instead of as text,
                    // so a written "5" and a bound "5.0" count as equal.
                    var number1 = StringUtils.ParseDouble(value1);
                    var number2 = StringUtils.ParseDouble(value2);
                    return ValueUtils.CompareWithTolerance(number1, number2);
                }

                var convertedvalue1 = StringUtils.ChangeType(value1, type, cultureInfo);
                var convertedvalue2 = StringUtils.ChangeType(value2, type, cultureInfo);

                var comparer = new StringNaturalComparer();

                // The first value is converted to the type and back to text, but the second is
                // compared as given, so a bound such as "10.0" is compared as that text.
                return comparer.Compare(convertedvalue1.ToString(), value2.ToString());
            }
            catch (Exception ex)
            {
                // Only parse and range failures become null, which callers read as "can't verify";
                // any other exception is rethrown to the caller.
                if (ex is FormatException || ex is OverflowException)
                {
                    return null;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks whether the value of parameter is in range
        /// </summary>
        /// <param name="result">Parameter download results</param>
        public static void VerifyParameterIsWithinRange(ParameterDownloadResult result)
        {
            // Results that already carry an error are left alone, so an earlier error message is
            // not overwritten by a range error.
            if (result.Error != DownloadError.No)
            {
                return;
            }

            CultureInfo culture = CultureInfo.InvariantCulture;

            var writtenValue = result.WrittenValue;
            var actualValue = result.ActualValue;

            // Verification is possible only when both written and actual values exist
            if (writtenValue == null || actualValue == null)
            {
                return;
            }

            // The type used to compare with the bounds comes from the written value's display
            // unit, not from the bound strings.
            var type = writtenValue.DisplayUnit.DataType;

            if (result.HasMaxDefined)
            {
                int? maxResult = CompareValues(writtenValue.Value, result.Max, type, culture);

                if (!maxResult.HasValue)
                {
                    // Something is wrong (can't do conversion or compare), can't do verification.
                    result.Error = DownloadError.VeryficationFailed;
                    result.ErrorMessage = string.Format(Translator.Translate(StringTable.BelowAndAboveMinMaxException), actualValue.Value);
                    return;
                }

                // A positive result means the written value sorts above the maximum. The maximum
                // is checked first and returns early, so a value out on both sides is reported
                // only as above the maximum.
                if (maxResult.Value > 0)
                {
                    // Parameter is higher than maximum value
                    result.Error = DownloadError.OutOfRange;
                    result.ErrorMessage = string.Format(Translator.Translate(StringTable.AboveMinMaxFailedWithValues),
                                                        writtenValue,
                                                        actualValue,
                                                        result.Max,
                                                        result.Parameter.Address);
                    return;
                }
            }

            if (result.HasMinDefined)
            {
                int? minResult = CompareValues(writtenValue.Value, result.Min, type, culture);

                if (!minResult.HasValue)
                {
                    // Something is wrong (can't do conversion or compare), can't do verification.
                    result.Error = DownloadError.VeryficationFailed;
                    result.ErrorMessage = string.Format(Translator.Translate(StringTable.BelowAndAboveMinMaxException), actualValue.Value);
                    return;
                }

                // There is no early return after this branch, because nothing further is checked.
                if (minResult.Value < 0)
                {
                    // Parameter is lower than minimum vaule
                    result.Error = DownloadError.OutOfRange;
                    result.ErrorMessage = string.Format(Translator.Translate(StringTable.BelowMinMaxFailedWithValues),
                                                        writtenValue,
                                                        actualValue,
                                                        result.Min,
                                                        result.Parameter.Address);
                }
            }
        }

        #endregion

        #region Public methods

        public IEnumerable<ParameterDownloadResult> Download(
            IEnumerable<ParameterValue> parameters)
        {
            // The check runs before any channel is touched, so a disconnected drive fails without
            // writing anything.
            if (!m_driveConnector.IsConnectedToDevice)
            {
                throw new InvalidOperationException(Translator.Translate(StringTable.ExceptionDriveNotConnected));
            }

            // Every channel is unlocked before writing and locked again in the finally block, so
            // the channels are locked even when the download throws.
            ConnectAllChannels();

            // The input is copied, so removing parameters that are done during retries never
            // changes the caller's collection.
            m_paramsToDownload = parameters.ToList();
            m_downloadResults = new List<ParameterDownloadResult>();
            m_currentTrial = 0;

            try
            {
                // A failure inside the trials is logged but not rethrown, so the caller gets back
                // whatever results had been gathered up to that point.
                DownloadInternal();
                LogResults(m_downloadResults);
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }
            finally
            {
                DisconnectAllChannels();
            }

            return m_downloadResults;
        }

        protected abstract void DownloadInternal();

        /// <summary>
        /// Tries to set parameter on device.
        /// In case of success the value in result is considered as UI format
        /// </summary>
        /// <param name="argument">Parameter that should be set</param> 
        /// <returns>Parameter download result</returns>
        protected ParameterDownloadResult DownloadSingleParameter(ParameterValue argument)
        {
            var parameterDownloadResult = new ParameterDownloadResult(argument);

            try
            {
                DriveAddress driveAddress = DriveAddress.Parse(argument.Address);

                // The current device value is read first so that the written value keeps the
                // device's display unit and data item. A null read ends the attempt before
                // anything is written.
                FormattedValue deviceFormattedValue = (FormattedValue)m_driveConnector.Read(driveAddress);

                if (deviceFormattedValue == null ||
                    deviceFormattedValue.RawValue == null)
                {
                    parameterDownloadResult.Error = DownloadError.DownloadFailed;
                    parameterDownloadResult.ErrorMessage = Translator.Translate(StringTable.ReadFailed);
                    return parameterDownloadResult;
                }

                string converted = ParameterConverter.FormatValueToParameterFormat(deviceFormattedValue, argument);

                deviceFormattedValue.Value = converted;

                // Write returns a value that becomes the third argument of the written
                // FormattedValue, next to the display unit and the formatted text.
                var result = m_driveConnector.Write(driveAddress, deviceFormattedValue, true);

                parameterDownloadResult.WrittenValue = new FormattedValue(deviceFormattedValue.DisplayUnit, deviceFormattedValue.Value, result)
                {
                    DataItem = deviceFormattedValue.DataItem
                };

                m_loggerManager.DebugLog(string.Format(StringTable.WriteParameterSuccess, argument.Address));

                // The parameter is fetched again after the write, so its formatted value becomes
                // the actual value used in verification. When the lookup returns null, no actual
                // value is set and range checks skip this result.
                IParameter specialParam = m_driveConnector.GetParameter(ParameterAddress.Parse(argument.Address));

                if (specialParam != null)
                {
                    // Min and Max are copied only when they are non-empty, so an empty bound
                    // leaves the result without that bound.
                    if (!string.IsNullOrEmpty(specialParam.Min))
                    {
                        parameterDownloadResult.Min = specialParam.Min;
                    }

                    if (!string.IsNullOrEmpty(specialParam.Max))
                    {
                        parameterDownloadResult.Max = specialParam.Max;
                    }

                    parameterDownloadResult.ActualValue = specialParam.FormattedValue;
                }
            }
            catch (DisplayFormatEncodeException ex)
            {
                m_loggerManager.LogError(ex);
                parameterDownloadResult.Error = DownloadError.ConversionError;
                parameterDownloadResult.ErrorMessage = ex.Message;
            }
            catch (ConnectionLostException ex)
            {
                parameterDownloadResult.Error = DownloadError.ConnectionLost;
                parameterDownloadResult.ErrorMessage = string.Format(Translator.Translate(StringTable.ChannelLostConnectionException), ex.ChannelType);
            }
            catch (ChannelNotFoundException ex)
            {
                parameterDownloadResult.Error = DownloadError.ChannelNotFound;
                parameterDownloadResult.ErrorMessage = string.Format(Translator.Translate(StringTable.ChannelNotFoundException), ex.ChannelType);
            }
            catch (WriteFailedException ex)
            {
                parameterDownloadResult.Error = DownloadError.DownloadFailed;
                parameterDownloadResult.ErrorMessage = ex.EnglishMessage;
            }
            catch (Exception ex)
            {
                parameterDownloadResult.Error = DownloadError.Undefined;
                parameterDownloadResult.ErrorMessage = ex.Message;
            }

            return parameterDownloadResult;
        }

        /// <summary>
        /// Invokes the progress change notification
        /// </summary>
        protected virtual void OnProgressChanged(string message, int percentage)
        {
            ProgressChanged?.Invoke(this, new ProgressEventArgs(message, percentage));
        }

        /// <summary>
        /// Calculates the number of already written parameters
        /// </summary>
        /// <param name="index">Parameters count in inner parameters collection of time of currently index parameter</param>
        /// <returns></returns>
        protected int ParameterPosition(int index)
        {
            // This is a whole percent and truncates toward zero; for example, index 1 of 3 gives
            // 33. It divides by the count of parameters still pending, so the base changes between
            // trials.
            return (int)(((double)index / m_paramsToDownload.Count) * 100);
        }

        /// <summary>
        /// Updates the results, after one of trials.
        /// With reordering of current list, as described in <see cref="VerifyRanges"/>.
        /// </summary>
        /// <param name="currentTrialResults">Current trial result</param>
        protected void UpdateResults(IEnumerable<ParameterDownloadResult> currentTrialResults)
        {
            // Insert at first
            foreach (ParameterDownloadResult result in currentTrialResults.Where(
                r => r.Error == DownloadError.No || IsLastRetry))
            {
                // Each accepted result is inserted at the front, so later trials end up ahead of
                // earlier ones and the final list runs from the last trial back to the first. A
                // result is accepted when it succeeded, or on the last retry whatever its error,
                // so every parameter still pending on the last retry gets a result even when it
                // failed.
                m_downloadResults.Insert(0, result);

                // Removing the parameter means the next trial skips it; a parameter that failed
                // before the last retry stays in the list and is written again.
                m_paramsToDownload.Remove(result.Parameter);
            }
        }

        /// <summary>
        /// Makes sure that parameter values are within ranges indicated by the range fields
        /// in the parameter file. In case when parameter doesn't fit in, 
        /// error will be assigned to it and it will be added to the normal result list
        /// (that will cause the reordering).
        /// </summary>
        /// <param name="downloadResults">Downloaded parameteres results</param>
        protected void VerifyRanges(IEnumerable<ParameterDownloadResult> downloadResults)
        {
            // Only results that succeeded and were not canceled are checked, so one failure is
            // never reported twice.
            foreach (ParameterDownloadResult result in downloadResults.Where(
                r => r.Error == DownloadError.No && !r.Canceled))
            {
                try
                {
                    VerifyParameterIsWithinRange(result);
                }
                catch (Exception ex)
                {
                    m_loggerManager.LogError(ex);
                    // This is set before the null check on result, so the check after it never
                    // changes the outcome for a null result.
                    result.Error = DownloadError.VeryficationFailed;
                    if (result != null && result.ActualValue != null)
                    {
                        result.ErrorMessage = string.Format(Translator.Translate(StringTable.BelowAndAboveMinMaxException), result.ActualValue.Value);
                    }
                    else
                    {
                        result.ErrorMessage = Translator.Translate(StringTable.UnknownError);
                    }
                }
            }
        }

        /// <summary>
        /// Verifies that values are the same in written and actual fields
        /// </summary>
        /// <param name="downloadResults">Download results</param>
        protected void VerifyWrittenValuesAgainstActual(IEnumerable<ParameterDownloadResult> downloadResults)
        {
            if (!VerificationEnabled)
            {
                return;
            }

            foreach (ParameterDownloadResult result in downloadResults.Where(
                r => r.Error == DownloadError.No && !r.Canceled))
            {
                VerifyWrittenActual(result);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Compares written and actual value
        /// </summary>
        /// <param name="a">Downloaded parameter results</param>
        /// <returns>True in case values are same, false otherwise</returns>
        private bool CompareMinActual(ParameterDownloadResult a)
        {
            try
            {
                if (a == null)
                {
                    return false;
                }

                var writtenValue = a.WrittenValue;

                var actualValue = a.ActualValue;

                // Two missing values count as a match, but only one missing counts as a mismatch.
                if (writtenValue == null && actualValue == null)
                {
                    return true;
                }

                if (writtenValue == null || actualValue == null)
                {
                    return false;
                }

                // Checks run from strictest to loosest: equal raw values, then raw values that
                // match after rounding, then the formatted text.
                if (Equals(writtenValue.RawValue, actualValue.RawValue))
                {
                    return true;
                }

                if (ValueUtils.TryCompareWithRound(writtenValue.RawValue, actualValue.RawValue))
                {
                    return true;
                }

                return ValueUtils.CompareValues(writtenValue.Value, actualValue.Value, true);
            }
            catch
            {
                return false;
            }
        }

        private void ConnectAllChannels()
        {
            foreach (var channelInfo in m_driveConnector.Channels)
            {
                try
                {
                    // First throws when no entry matches the channel's board platform. The catch
                    // below logs it and moves on, so that channel is left without the lock write.
                    IDriveParameters paramIden = m_driveParameters.First(q => q.BoardPlatform == channelInfo.BoardPlatform);

                    if (paramIden != null && paramIden.ParamLock != null)
                    {
                        // The lock address is the channel's board type followed by the ParamLock
                        // text, then mapped to this channel's format.
                        DriveAddress driveaddress = DriveAddress.Parse(channelInfo.BoardType + paramIden.ParamLock?.ToString());

                        // The unlock and lock writes send different fixed values with different
                        // third arguments, and each must match what the board expects.
                        var forceRun = new FormattedValue(new DisplayUnit { DataType = typeof(int), DisplayFormat = DisplayFormatEnum.IntegerDecimals0 }, "1234", 0);
                        m_driveConnector.Write(driveaddress.ToOpcFormat(channelInfo),
                                                forceRun,
                                                true);
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one channel is logged and the loop goes on, so one bad channel
                    // does not stop the others.
                    m_loggerManager.LogError(ex?.ToString() + " \n moving on " + channelInfo?.ToString());
                }
            }
        }

        private void DisconnectAllChannels()
        {
            foreach (var channelInfo in m_driveConnector.Channels)
            {
                try
                {
                    IDriveParameters paramIden = m_driveParameters.First(q => q.BoardPlatform == channelInfo.BoardPlatform);

                    if (paramIden != null && paramIden.ParamLock != null)
                    {
                        DriveAddress driveaddress = DriveAddress.Parse(channelInfo.BoardType + paramIden.ParamLock?.ToString());

                        // This lock write mirrors the unlock in ConnectAllChannels, and a failure
                        // here is likewise logged per channel.
                        var forceOff = new FormattedValue(new DisplayUnit { DataType = typeof(int), DisplayFormat = DisplayFormatEnum.IntegerDecimals0 }, "4321", 1);
                        m_driveConnector.Write(driveaddress.ToOpcFormat(channelInfo),
                                                forceOff,
                                                true);
                    }
                }
                catch (Exception ex)
                {
                    m_loggerManager.LogError(ex?.ToString() + " \n moving on " + channelInfo?.ToString());
                }
            }
        }

        private void LogResults(IList<ParameterDownloadResult> results)
        {
            foreach (var res in results)
            {
                // A result with no written or no actual value cannot be compared, so it is logged
                // only when it carries an error.
                if (res.WrittenValue == null || res.ActualValue == null)
                {
                    if (res.Error != DownloadError.No)
                    {
                        m_loggerManager.LogWarning("Parameter {0} has address {1} has problems {2}", res.WrittenValue, res.Parameter.Address, res.ErrorMessage);
                    }

                    continue;
                }

                bool verified = CompareMinActual(res);

                if (verified == false)
                {
                    m_loggerManager.LogWarning("Parameter {0} has address {1} which doesn't match the verified value {2}", res.WrittenValue, res.Parameter.Address, res.ActualValue);
                    continue;
                }

                m_loggerManager.LogInformation("Parameter {0} has address {1} which matches the actual value {2}", res.WrittenValue, res.Parameter.Address, res.ActualValue);
            }
        }

        /// <summary>
        /// Verifies written value vs actual value after write
        /// </summary>
        /// <param name="result">Operation result</param>
        private void VerifyWrittenActual(ParameterDownloadResult result)
        {
            if (CompareMinActual(result))
            {
                return;
            }

            // When there is no actual value, the translated unknown-error text fills the message
            // instead.
            string actual = result.ActualValue?.Value ?? Translator.Translate(StringTable.UnknownError);

            // Write was success but the written value doesn't match the actual value.
            result.Error = DownloadError.VeryficationFailed;

            result.ErrorMessage = string.Format(Translator.Translate(StringTable.BelowAndAboveMinMaxException), actual);
        }

        #endregion
    }
}
