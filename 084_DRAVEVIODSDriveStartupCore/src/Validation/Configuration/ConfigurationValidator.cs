/*
 * Checks each configuration's build number against the software version reported by the channel
 * whose DongleId equals that configuration's dongle id. Validate walks the configurations in
 * order, reads both settings through the two getters, and asks IsDifferentFirmware about the
 * match; the first mismatch ends the walk with WrongSw.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Configuration;
using System;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Configuration
{
    public class ConfigurationValidator : IConfigurationValidator
    {
        public ConfigurationValidatorResult Validate(IEnumerable<IChannelInfo> channels, IEnumerable<IConfiguration> configurations)
        {
            
            // Configurations without a build number are skipped, so an empty or build-less set
            // yields Ok.
            foreach (var c in configurations)
            {
                var newfirmware = GetFirmwareVersion(c);
                if (newfirmware != null)
                {
                    var dongle = GetDongleVersion(c);
                    if (IsDifferentFirmware(newfirmware, dongle, channels))
                    {
                        return ConfigurationValidatorResult.WrongSw;
                    }
                }
            }
            return ConfigurationValidatorResult.Ok;
        }

        private bool IsDifferentFirmware(string newfirmware, string dongle, IEnumerable<IChannelInfo> channels)
        {
            // Dongle ids must be unique among channels because SingleOrDefault throws on
            // duplicates; a null dongle only matches a channel whose DongleId is null.
            var currentchannel = channels.SingleOrDefault(ch => ch.DongleId == dongle);
            // No matching channel counts as no difference: dongle "A" against channels "B" and "C"
            // returns false.
            if (currentchannel != null)
            {
                if (currentchannel.SoftwareVersion != newfirmware)
                {
                    return true;
                }
            }
            return false;
        }

        private string GetFirmwareVersion(IConfiguration config)
        {
            if (config.Contains(ConfigurationSettings.BUILD_NUMBER))
            {
                return (string)config[ConfigurationSettings.BUILD_NUMBER].Value;
            }
            return null;
        }

        private string GetDongleVersion(IConfiguration config)
        {
            if (config.Contains(ConfigurationSettings.DONGLE_ID))
            {
                return (string)config[ConfigurationSettings.DONGLE_ID].Value;
            }
            return null;
        }

    }
}
