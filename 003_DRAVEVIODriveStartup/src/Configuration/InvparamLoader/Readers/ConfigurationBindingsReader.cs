/*
 * Turns rows of a worksheet into configuration bindings, each pairing the value in column 1
 * (ConfigFileId), column 5 (InternalId) and column 4 (Address, prefixed by a value taken from the
 * tag). Rows are read from the first non-comment row until column 1 is empty. A private collection
 * checks every added binding: a repeated internal ID or address under a different ConfigFileId
 * throws, and an exact repeat is dropped.
 */
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    /// <summary>
    /// Reades configuration bindings from ExtraInfo_XML tab
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ConfigurationBindingsReader for ExtraInfo_XML tab")]
    internal class ConfigurationBindingsReader : ReaderBase<ConfigurationBinding>
    {
        public ConfigurationBindingsReader(IDSLoggerManager loggerManager) : base(loggerManager)
        {
        }

        /// <summary>
        /// Reades configuration bindings from the specified worksheet.
        /// </summary>
        /// <param name="worksheet">A worksheet to read configuration bindings from.</param>
        /// <returns>A collection of read configuration bindings</returns>
        public override System.Collections.Generic.IEnumerable<ConfigurationBinding> Read(IWorksheet worksheet, object tag)
        {
            // The prefix comes from the first item of a Tuple<string, bool> tag, or otherwise from
            // the tag's ToString(). A null tag gives a null prefix, which string concatenation
            // treats as empty.
            string replacePrefix = string.Empty;
            var tagTuple = tag as Tuple<string, bool>;
            if (tagTuple != null)
            {
                replacePrefix = tagTuple.Item1;
            }
            else
            {
                replacePrefix = tag?.ToString();
            }
            ConfigurationBindingCollection bindings = new ConfigurationBindingCollection();
            // SkipComments moves past comment rows. After each row the index is advanced and
            // comments are skipped again, so the loop ends at the first non-comment row with an
            // empty column 1.
            for (int row = SkipComments(worksheet, true); !string.IsNullOrEmpty((ReadValue(worksheet, row, 1))); row = SkipComments(worksheet, ++row, true))
            {
                var address = ReadAddress(worksheet, row, 4, true);
                // Only non-empty addresses get the prefix, so an empty address stays empty. For
                // example, prefix "P." and address "X" give "P.X".
                if (!string.IsNullOrEmpty(address))
                {
                    address = replacePrefix + address;
                }
                var internalId = ReadValue(worksheet, row, 5);
                var configFileId = ReadValue(worksheet, row, 1);
                bindings.Add(new ConfigurationBinding { InternalId = internalId, ConfigFileId = configFileId, Address = address });
            }
            return bindings;
        }

        /// <summary>
        /// Overriding InsertItem makes every Add, including the one in Read, go through the
        /// duplicate checks.
        /// </summary>
        private class ConfigurationBindingCollection : Collection<ConfigurationBinding>
        {
            protected override void InsertItem(int index, ConfigurationBinding item)
            {
                // Empty internal IDs are never matched. A same-ID row with the same ConfigFileId
                // and Address is skipped. With a different address it continues to the address
                // check.
                var oldItem = this.FirstOrDefault(b => b.InternalId.IsNotNullAndNotEmpty() && b.InternalId == item.InternalId);
                if (oldItem != null)
                {
                    if (oldItem.ConfigFileId != item.ConfigFileId)
                    {
                        throw new Invparam.InvparamFormatException(string.Format("Rows with ConfigFileIds '{1}' and '{2}' has same configuration ID: '{0}'. Skipped", item.InternalId, oldItem.ConfigFileId, item.ConfigFileId));
                    }
                    if (oldItem.Address == item.Address)
                    {
                        return;
                    }
                }

                // The message reuses the "configuration ID" wording but fills it with the address.
                oldItem = this.FirstOrDefault(b => b.Address.IsNotNullAndNotEmpty() && b.Address == item.Address);
                if (oldItem != null)
                {
                    if (oldItem.ConfigFileId != item.ConfigFileId)
                    {
                        throw new Invparam.InvparamFormatException(string.Format("Rows with ConfigFileIds '{1}' and '{2}' has same configuration ID: '{0}'. Skipped", item.Address, oldItem.ConfigFileId, item.ConfigFileId));
                    }
                    if (oldItem.InternalId == item.InternalId)
                    {
                        return;
                    }
                }

                // A row that shares only the internal ID and ConfigFileId with an earlier row, but
                // has a new address, is still added.
                base.InsertItem(index, item);
            }
        }
    }
}
