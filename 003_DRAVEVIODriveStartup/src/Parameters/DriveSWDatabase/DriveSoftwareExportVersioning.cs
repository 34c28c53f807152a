/*
 * Finds the drive version in a tab-separated ".cfg" export. It parses the file row by row through
 * DriveSoftwareExportReader.ReadParameter and returns the default value of the first parameter at
 * group 95, index 0. The versioning is read-only, so writing a version is rejected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Versioning;

namespace DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase
{
    internal class DriveSoftwareExportVersioning : IVersioning
    {
        private readonly IDSLoggerManager _loggerManager;
        private readonly IParameterFactory _parameterFactory;

        public DriveSoftwareExportVersioning(IParameterFactory parameterFactory, IDSLoggerManager loggerManager)
        {
            _parameterFactory = parameterFactory;
            _loggerManager = loggerManager;
        }

        #region IVersioning Members

        public bool Readonly => true;

        public IEnumerable<string> SupportedExtensions => new List<string> { ".cfg" };

        public string VersioningType => "Drive";

        public string GetVersion(string fileName)
        {
            using (StreamReader ioDataReader = new StreamReader(fileName))
            {
                CSVParser parser = new CSVParser(ioDataReader.ReadToEnd(), '\t');

                parser.ReadToEndOfLine();     // skip the header
                // This is the first data row; the loop stops as soon as ReadToEndOfLine returns
                // null.
                string[] parameterValues = (string[])parser.ReadToEndOfLine();
                while (parameterValues != null)
                {
                    IParameter parameter = DriveSoftwareExportReader.ReadParameter(parameterValues, _parameterFactory, _loggerManager);

                    // Rows the reader cannot turn into a parameter come back as null and are
                    // skipped, so the scan goes on.
                    if (parameter != null && parameter.Address.GroupNumber == 95 && parameter.Address.Index == 0)
                    {
                        // The cast expects DefaultValue to hold a string for this address; the
                        // first matching row wins and later rows are not read.
                        return (string)parameter.DefaultValue;
                    }

                    parameterValues = (string[])parser.ReadToEndOfLine();
                }
            }
            // This is reached when no row matches.
            return string.Empty;
        }

        public void SetVersion(string fileName, string version)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
