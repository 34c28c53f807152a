/*
 * Rejects a type-code options sheet whose rows carry a flagged description, then hands the sheet
 * to the general options reader for parsing.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Configuration.Invparam;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    /// <summary>
    /// A reader for a TypeCode option name worksheet.
    /// </summary>
    internal class TypeCodeOptionsReader : ConfigurationOptionsReader
    {
        public TypeCodeOptionsReader(IDSLoggerManager loggerManager) : base(loggerManager)
        {   
        }

        public override IEnumerable<ConfigurationOption> Read(IWorksheet worksheet, object tag)
        {
            // Validation runs before the base reader's try block, so its exception reaches the
            // caller without being logged or wrapped there.
            ValidateTypeCodeRow(worksheet);
            return base.Read(worksheet, tag);
        }
        
        private void ValidateTypeCodeRow(IWorksheet worksheet)
        {
            // The scan starts at the first non-comment row and goes no further than row 999. It
            // stops early at a null name cell or at a non-empty name that lacks the type-code
            // prefix, while rows with empty names are passed over.
            for (int index = SkipComments(worksheet); index < 1000; index++)
            {
                string name = (string)ReadValue(worksheet, index, 1);
                
                if (name == null)
                {
                    break;
                }
                
                if (!name.StartsWith(DiagnosticMessages.Typecode_NamePrefix) && name != string.Empty)
                {
                    break;
                }
                
                var description = (string)ReadValue(worksheet, index, 2);
                
                // A row without a description cannot fail the check; a description that contains
                // the invalid marker anywhere fails the whole sheet.
                if (!description.IsNotNullAndNotEmpty())
                {
                    continue;
                }

                if (!description.Contains(DiagnosticMessages.Typecode_InvalidDescription))
                {
                    continue;
                }

                throw new InvparamFormatException(string.Format(DiagnosticMessages.Reader_TypecodeRow_Error, worksheet.Name));
            }
        }
    }
}
