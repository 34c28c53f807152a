/*
 * Writes drive parameters one at a time in repeated trials, using the pending list, trial counter
 * and cancel flag kept by the ParametersDownloader base. Each trial downloads every pending
 * parameter and reports progress. It then waits an optional delay, checks the written values
 * against the actual ones, checks ranges, and passes the trial's results to UpdateResults. Trials
 * repeat while parameters remain not downloaded, the last retry has not been reached and no cancel
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    public class SingleParameterDownloader : ParametersDownloader
    {
        public SingleParameterDownloader(IDriveConnectivityService driveConnector, IEnumerable<IDriveParameters> specialParameters, IParametersProvider parameterProvider, IDSLoggerManager loggerManager) : base(driveConnector, specialParameters, parameterProvider, loggerManager)
        {
        }

        protected override void DownloadInternal()
        {
            while (AreNotDownloadedParameters && !IsLastRetry && !Cancel)
            {
                // The counter is shared with the base class, so the first trial counts as 1.
                m_currentTrial++;
                var currentTrialResults = new List<ParameterDownloadResult>();

                for (int index = 0; index < m_paramsToDownload.Count; index++)
                {
                    ParameterValue parameterToDownload = m_paramsToDownload[index];

                    // Per-parameter progress is reported only on the first trial, so retries do
                    // not repeat these messages.
                    if (m_currentTrial == 1)
                        OnProgressChanged(string.Format(Translator.Translate("StrPdpidStartDownloadOne"), parameterToDownload.Value, parameterToDownload.Address), ParameterPosition(index));

                    m_loggerManager.DebugLog(String.Format("SingleParameterDownloader:DownloadInternal:Downloading parameter with index {0} and value {1}; Starting Trial {2}",
                                                                            parameterToDownload.Address, parameterToDownload.Value, m_currentTrial));

                    ParameterDownloadResult result = DownloadSingleParameter(parameterToDownload);
                    currentTrialResults.Add(result);
                    // After a cancel, each parameter not yet written gets a result built with
                    // true, so the trial still holds one result per pending parameter.
                    if (Cancel)
                    {
                        (m_paramsToDownload.Skip(index + 1)).ForEach(par => currentTrialResults.Add(new ParameterDownloadResult(par, true)));
                        break;
                    }
                }

                // A delay of zero or less skips the wait before verification.
                if (AfterWriteDelay > 0)
                    Thread.Sleep(AfterWriteDelay);

                OnProgressChanged(Translator.Translate("StrCommonDownloaded"), 100);
                // Values are verified only after the whole trial's writes, not after each single
                // write.
                VerifyWrittenValuesAgainstActual(currentTrialResults);
                OnProgressChanged(Translator.Translate("StrCommonDownloaded"), 100);
                VerifyRanges(currentTrialResults);
                UpdateResults(currentTrialResults);
            }
        }
    }
}
