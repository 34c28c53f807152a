/*
 * Fetches an update-check meta record in two stages. A configured URL returns a JSON list of
 * location entries, and the first entry supplies a CDN address and a Storage address. The record
 * is then read as XML from the CDN, or from Storage if the CDN read gives Empty. Every failure
 * along the way is logged and turned into the Empty sentinel rather than thrown: a missing
 * setting, an unreadable or empty list, an exception or unparsable XML. Callers therefore only
 * compare the result against Empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Lib.Interface;
using Core.Lib.Xml;
using Core.Interfaces;
using Newtonsoft.Json;

namespace Core.Modules.UpdateCheck
{
    public class DriveComposerMetaDataReader : IDriveComposerMetaDataReader
    {
        private readonly IHttpReader _httpReader;
        private readonly ICustomLogger _logger;
        private readonly IConfigurationSettingsProvider _settingsProvider;
        private readonly IXmlDataProvider _xmlDataProvider;

        public DriveComposerMetaDataReader(ICustomLogger logger, IConfigurationSettingsProvider settingsProvider, IHttpReader httpReader, IXmlDataProvider xmlDataProvider)
        {
            _logger = logger;
            _settingsProvider = settingsProvider;
            _httpReader = httpReader;
            _xmlDataProvider = xmlDataProvider;
        }

        /// <summary>
        /// Reads the meta data record asynchronously.
        /// </summary>
        public async Task<DriveComposerMetaRecord> ReadMetaDataRecordAsync()
        {
            DriveComposerMetaRecord result;
            // The cast expects the setting to hold a string or null; a value of only whitespace is
            // treated as unset.
            string url = (string)_settingsProvider["DriveComposerMetaRecordLocation.URL"];
            if (string.IsNullOrWhiteSpace(url))
            {
                _logger.Warn("DriveComposer Meta Record Location URL is not defined. Setting default record data.");
                return DriveComposerMetaRecord.Empty;
            }

            // This lookup catches its own errors and returns Empty, so the try block below guards
            // only the two storage reads.
            DriveComposerMetaRecordLocation driveComposerMetaRecordLocation = await GetMetaDataRecordLocation(url);
            if (driveComposerMetaRecordLocation == DriveComposerMetaRecordLocation.Empty)
            {
                return DriveComposerMetaRecord.Empty;
            }

            try
            {
                // The CDN is tried first. Storage is read only when the CDN result equals Empty,
                // for example when the CDN address is skipped or its XML does not load.
                result = await GetMetaDataFromStorage(driveComposerMetaRecordLocation.CDN);
                if (result == DriveComposerMetaRecord.Empty)
                {
                    result = await GetMetaDataFromStorage(driveComposerMetaRecordLocation.Storage);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.ToString());
                result = DriveComposerMetaRecord.Empty;
            }

            return result;
        }

        private async Task<DriveComposerMetaRecordLocation> GetMetaDataRecordLocation(
            string driveComposerMetaRecordLocationUrl)
        {
            try
            {
                var result = await _httpReader.GetFileContentAsync(driveComposerMetaRecordLocationUrl);
                // The content must be a JSON array of location objects; a body of literal JSON
                // null yields a null list, handled next.
                var driveComposerMetaRecordLocationConfig =
                    JsonConvert.DeserializeObject<List<DriveComposerMetaRecordLocation>>(result);
                if (driveComposerMetaRecordLocationConfig == null)
                {
                    _logger.Warn("Failed to read DriveComposerMetaRecordLocation records");
                    _logger.Debug(result);
                    return DriveComposerMetaRecordLocation.Empty;
                }

                if (driveComposerMetaRecordLocationConfig.Count == 0)
                {
                    _logger.Warn("DriveComposerMetaRecordLocation record list is empty");
                    _logger.Warn("Failed to read DriveComposerMetaRecordLocation records");
                    _logger.Debug(result);
                    return DriveComposerMetaRecordLocation.Empty;
                }

                // Only the first entry is used and any later ones are ignored; a null first
                // element still maps to Empty.
                return driveComposerMetaRecordLocationConfig.FirstOrDefault() ??
                       DriveComposerMetaRecordLocation.Empty;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.ToString());
                return DriveComposerMetaRecordLocation.Empty;
            }
        }

        private async Task<DriveComposerMetaRecord> GetMetaDataFromStorage(string fileLocation)
        {
            try
            {
                // Addresses on the Azure Blob Storage host are skipped without any request and
                // give Empty, so a CDN entry of this kind makes the caller fall through to
                // Storage.
                if (!string.IsNullOrEmpty(fileLocation) && fileLocation.Contains("blob.core.windows.net"))
                {
                    return DriveComposerMetaRecord.Empty;
                }

                // A null or empty location is not filtered above and goes straight to the HTTP
                // read; any exception from it lands in the catch below.
                var result = await _httpReader.GetFileContentAsync(fileLocation);
                var record = _xmlDataProvider.LoadFromXml<DriveComposerMetaRecord>(result);
                // A null from the XML loader means the content did not map to a record; the raw
                // text is logged at debug level for inspection.
                if (record == null)
                {
                    _logger.Warn("Storage is no longer supported, using CDN as fallback");
                    _logger.Debug(result);
                    return DriveComposerMetaRecord.Empty;
                }

                return record;
            }
            catch (Exception ex)
            {
                // Returning Empty instead of rethrowing lets the CDN-then-Storage fallback in
                // ReadMetaDataRecordAsync continue.
                _logger.Error(ex.ToString());
                return DriveComposerMetaRecord.Empty;
            }
        }
    }
}
