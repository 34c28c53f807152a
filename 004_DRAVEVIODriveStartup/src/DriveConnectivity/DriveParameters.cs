/*
 * Holds drive configuration values as settable properties and a case-insensitive set of trigger
 * parameter addresses. The write-only TriggerParameters property splits a semicolon-separated
 * string, parses each entry and stores its unified form. IsTriggerParameter parses the queried
 * address the same way and checks it against that set. The set is created once in the constructor,
 * so each assignment of TriggerParameters adds to the existing entries rather than replacing them.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    public class DriveParameters : IDriveParameters
    {
        /// <summary>
        /// Stores unified-form addresses only, compared with the current culture ignoring case, so
        /// "ab" and "AB" count as one entry.
        /// </summary>
        private readonly HashSet<string> triggerParametersAddresses;

        public int AlarmMask { get; set; }
        public BoardPlatformType BoardPlatform { get; set; }
        public int ConnectionLostMask { get; set; }
        public DriveAddress DongleId { get; set; }
        public int FaultMask { get; set; }
        public ParameterAddress LanguagesList { get; set; }
        public DriveAddress LanguageSwitchParameter { get; set; }
        public IEnumerable<string> BoardTypeRecognitionParamValues { get; set; }
        public List<string> ParametersExportColumns { get; set; }
        public List<int> ParametersExportColumnsWidth { get; set; }
        public ParameterAddress ParamLock { get; set; }
        public ParameterAddress PassCode { get; set; }

        public int RunningMask { get; set; }

        public IEnumerable<ParameterAddress> SwPackageVersion { get; set; }

        public string TriggerParameters
        {
            set
            {
                // Entries are added in order, and the first unparsable one throws, so entries
                // before it stay in the set. A trailing ';' leaves an empty last entry that is
                // parsed like any other.
                var triggerParameters = value.Split(';');
                for (var i = 0; i < triggerParameters.Length; i++)
                {
                    if (!ParameterAddress.TryParse(triggerParameters[i], out var parameterAddress))
                    {
                        throw new ArgumentException(triggerParameters[i] + Properties.UiStrings.InvalidAddress, triggerParameters[i]);
                    }
                    triggerParametersAddresses.Add(parameterAddress.UnifiedForm);
                }
            }
        }
        public bool IsTriggerParameter(string address)
        {
            // This check throws for invalid input, so the TryParse result below is not tested
            // again.
            if (!(ParameterAddress.IsValid(address)))
            {
                throw new ArgumentException(address + Properties.UiStrings.InvalidAddress, address);
            }
            // Checks the unified form of the address, so a valid address in another notation
            // matches.
            ParameterAddress.TryParse(address, out var parameterAddress);
            return triggerParametersAddresses.Contains(parameterAddress.UnifiedForm);
        }
        public DriveParameters()
        {
            triggerParametersAddresses = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        }
    }
}
