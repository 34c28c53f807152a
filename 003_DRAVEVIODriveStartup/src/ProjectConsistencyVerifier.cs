/*
 * Checks each configuration item that is a parameter marked as downloaded against the value read
 * back from the drive. When the drive returns no value, the values differ, or parsing or reading
 * throws, the item's Downloaded flag is cleared and a warning is logged against the item's owner.
 * ProgressChanged is raised before each read with the share of items already processed.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup
{
    class ProjectConsistencyVerifier : INotifyProgress
    {

        private IDriveConnectivityService m_DriveConnector;

        private IWizardMessageLogger m_MessageLogger;

        #region Constructors

        public ProjectConsistencyVerifier(IDriveConnectivityService driveConnector, IWizardMessageLogger messageLogger)
        {
            m_DriveConnector = driveConnector;
            m_MessageLogger = messageLogger;
        }

        #endregion
        public void VerifyWithDrive(IEnumerable<ConfigurationItem> configuration)
        {
            // Deferred query: Count() enumerates it once and the loop enumerates it again.
            IEnumerable<ConfigurationItem> params2Verify = configuration.Where(item => item.IsParameter() && item.Downloaded);
            // With zero items the loop never runs, so the percentage division below is never
            // reached.
            int iNumberOfParameters = params2Verify.Count();
            int iCurrentPrameter = 0;
            foreach (ConfigurationItem item in params2Verify)
            {
                // Captured before the try so the catch can still name the parameter.
                string sDriveAdress = item.Name;
                try
                {
                    // Percentage is taken before the counter moves; with 4 items it reports 0, 25,
                    // 50 and 75, never 100.
                    OnProgressChanges(Translator.Translate(Strings.VerifySettingsTitle),
                        (int)((double)iCurrentPrameter / (double)iNumberOfParameters * 100.0));
                    iCurrentPrameter++;
                    // Parsing sits inside the try, so a malformed name is logged as a failed read.
                    IAddress address = DriveAddress.Parse(item.Name);
                    FormattedValue driveValue = m_DriveConnector.Read(address);

                    if (driveValue == null)
                    {
                        m_MessageLogger.AddWarning(string.Format(Translator.Translate(Strings.DriveParameterNotExistsFormat), sDriveAdress), item.Owner);
                        item.Downloaded = false;
                        continue;
                    }

                    // Format arguments put the drive value before the configured value.
                    if (!ValueUtils.CompareValues(item.Value, driveValue.Value))
                    {
                        item.Downloaded = false;
                        m_MessageLogger.AddWarning(string.Format(Translator.Translate(Strings.DriveParameterValueDiffFormat), 
                            sDriveAdress, driveValue.Value, item.Value), item.Owner);
                    }

                }
                catch (Exception)
                {
                    m_MessageLogger.AddWarning(string.Format(Translator.Translate(Strings.FailedToReadDriveParameterFormat), sDriveAdress), item.Owner);
                    item.Downloaded = false;
                }
            
            }

        }

        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressChanged = delegate { };

        protected virtual void OnProgressChanges(string message, int percentage)
        {
            ProgressChanged(this, new ProgressEventArgs(message, percentage));
        }


        public bool SupportPrecentage { get { return true; } }
    }
}
