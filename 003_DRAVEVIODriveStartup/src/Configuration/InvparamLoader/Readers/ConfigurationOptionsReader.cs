/*
 * Turns an options worksheet into a single combination of configuration options. The first row
 * after the comments holds status addresses from column 3 rightward. Each later row, until one
 * with an empty name, gives an option name in column 1, a description in column 2 and one value
 * per address column. Any failure is logged and rethrown as a format exception that names the
 * sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib;
using DRAVEVIO.DriveStartup.Configuration.Invparam;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    /// <summary>
    /// A reader for a worksheet that only contains options for the drive.
    /// </summary>
    public class ConfigurationOptionsReader : ReaderBase<ConfigurationOption>
    {
        public ConfigurationOptionsReader(IDSLoggerManager loggerManager) : base(loggerManager)
        {
        }

        public override IEnumerable<ConfigurationOption> Read(IWorksheet worksheet, object tag)
        {
            try
            {
                string baseAddress = string.Empty;
                bool suppressEmpty = false;
                // The tag is either a (base address, suppress-empty) pair or any other object
                // whose string form is the base address; a null tag leaves the base address null,
                // which string concatenation later treats as empty.
                Tuple<string, bool> combinedTag = tag as Tuple<string, bool>;
                if (combinedTag != null)
                {
                    baseAddress = combinedTag.Item1;
                    suppressEmpty = combinedTag.Item2;
                }
                else
                {
                    baseAddress = tag?.ToString();
                }

                // This row is the address header, so each later SkipComments call starts one row
                // past the row just read.
                int currentRow = SkipComments(worksheet);
                var configOptions = new List<ConfigurationOptionValue>();

                // Reads the Status addresses
                List<string> statusAddresses =
                    ReadAddresses(worksheet, currentRow).ToList();

                m_loggerManager.DebugLog(DiagnosticMessages.Reader_NumberAddressesFound,
                    statusAddresses.Count, worksheet.Name);
                currentRow = SkipComments(worksheet, currentRow + 1, true);

                // Read the other rows of config option.
                string name;
                // The loop ends at the first row, reached after skipping comments, whose name cell
                // is null or empty.
                while (!string.IsNullOrEmpty(name = GetOptionName(worksheet, currentRow)))
                {
                    // Each row reads one value per header address: address i sits in column 3 + i,
                    // so with three addresses the values come from columns 3, 4 and 5.
                    ConfigurationOptionValue[] statusValues =
                        new ConfigurationOptionValue[statusAddresses.Count];
                    for (int i = 0; i < statusAddresses.Count; i++)
                    {
                        ParameterAddress addr;
                        // Only header text that parses as a parameter address is prefixed with the
                        // base address; any other text is used as it stands.
                        bool isParameter = ParameterAddress.TryParse(
                            statusAddresses[i], out addr);

                        string value = ReadValue(worksheet, currentRow, 3 + i);
                        statusValues[i] =
                            ConfigurationOptionValueFactory.CreateItem(
                                isParameter ? baseAddress + statusAddresses[i] : statusAddresses[i],
                                value);

                        // The suppress flag goes on each value and again on the row, so both
                        // levels carry it.
                        statusValues[i].RemoveIfEmpty = suppressEmpty;
                    }

                    string descripton = GetOptionDescription(worksheet, currentRow);
                    ConfigurationOptionValue row =
                        ConfigurationOptionValueFactory.CreateItem(
                            worksheet.Name,
                            name,
                            descripton,
                            statusValues);

                    row.RemoveIfEmpty = suppressEmpty;

                    configOptions.Add(row);

                    currentRow = SkipComments(worksheet, currentRow + 1, true);
                }
                m_loggerManager.DebugLog(DiagnosticMessages.Reader_NumberSettingsFound,
                    configOptions.Count, worksheet.Name);
                return new[]
                {
                    new ConfigurationOptionCombination(worksheet.Name, configOptions, m_loggerManager, baseAddress)
                };
            }
            catch (Exception e)
            {
                // Any exception from the reads above is logged and wrapped with the sheet name and
                // the original message, so callers see one exception type.
                var msg = string.Format(
                    DiagnosticMessages.Reader_ConfigOption_FormatIssue, worksheet.Name, e.Message);
                m_loggerManager.LogError(msg);
                throw new InvparamFormatException(
                    msg,
                    e);
            }
        }

        private bool HasAddress(IWorksheet worksheet, int rowOffset, int currentColumn)
        {
            return !string.IsNullOrEmpty((string)ReadValue(worksheet, rowOffset, currentColumn));
        }

        private string GetOptionName(IWorksheet worksheet, int offset)
        {
            return (string)ReadValue(worksheet, offset, 1);
        }

        private string GetOptionDescription(IWorksheet worksheet, int offset)
        {
            return (string)ReadValue(worksheet, offset, 2);
        }

        /// <summary>
        /// Yields header addresses lazily from column 3 until the first empty cell, so a gap in the
        /// header row ends the address list.
        /// </summary>
        private IEnumerable<string> ReadAddresses(IWorksheet worksheet, int rowOffset)
        {
            var currentColumn = 3;

            while (HasAddress(worksheet, rowOffset, currentColumn))
            {
                yield return (string) ReadAddress(worksheet, rowOffset, currentColumn, false);
                currentColumn++;
            }
        }
    }
}
