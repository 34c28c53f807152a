/*
 * Checks whether a parameter file is supported and exposes its source parameters for conversion.
 * CheckVersion asks each parser from ParserFactory in turn until one recognises the file. It then
 * stores that parser's versions and drive data in static fields, looks the versions up in the
 * SQLite VersionInfo table, and loads the ValueListToValueParams lookup for the found VersionID.
 * GetDwpFileContent wraps CheckVersion for a BackgroundWorker and reports acceptance through a
 * CurrentState object. GetSourceParameterList and GetParameterValueFromSource read the drive data
 * that CheckVersion stored, so they return nothing useful until a check has succeeded. Because
 * that state is static, it is shared by every instance and each check overwrites the previous one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using Core.Modules.ParameterBrowser.Import;
using ParameterConverter.Common;
using ParameterConverter.Common.Logger;
using ParameterConverter.Model;
using ParameterConverter.Properties;
using Microsoft.Win32;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Core.Lib.BaseClass;
using System.Linq;
using Core.Lib.Interface;
using ParserLib;
using System.Globalization;
using Core.Lib;
using Core.Lib.Extensions;
using Core.Lib.Utils;

namespace ParameterConverter.ViewModel
{
    public class ParameterFileParser
    {
        /// <summary>
        /// Set only when the VersionInfo query finds a row, so a failed check keeps the previous
        /// id. GetValueListToValueParameters uses it to choose the lookup row.
        /// </summary>
        private static int VersionId = 0;
        private static string ProductVersion = string.Empty;
        private static string SoftwareVersion = string.Empty;
        private static string AppSoftwareVersion = string.Empty;
        private static string BoardType = string.Empty;
        private static string ProductFamily = string.Empty;
        /// <summary>
        /// Parser DriveStudioFileData
        /// </summary>
        private static DriveStudioFileData dsFileData = null;
        /// <summary>
        /// Path of the file that GetDwpFileContent checks. It is the only instance state, and the
        /// results go to static fields.
        /// </summary>
        private string _DwpFile;

        /// <summary>
        /// IsParser From DC 
        /// </summary>
        private static bool IsParserFromDC = false;

        /// <summary>
        /// Value List To Value Parameters
        /// </summary>
        private static string valueListToValueParam = string.Empty;

        /// <summary>
        /// The static properties with a "1" suffix only wrap the static fields above. Their setters
        /// are public, so any caller can overwrite what CheckVersion found.
        /// </summary>
        public static string ProductVersion1
        {
            get
            {
                return ProductVersion;
            }
            set
            {
                ProductVersion = value;
            }
        }

        public static string SoftwareVersion1
        {
            get
            {
                return SoftwareVersion;
            }
            set
            {
                SoftwareVersion = value;
            }
        }

        public static string AppSoftwareVersion1
        {
            get
            {
                return AppSoftwareVersion;
            }
            set
            {
                AppSoftwareVersion = value;
            }
        }

        public static string BoardType1
        {
            get
            {
                return BoardType;
            }
            set
            {
                BoardType = value;
            }
        }

        public static string ProductFamily1
        {
            get
            {
                return ProductFamily;
            }
            set
            {
                ProductFamily = value;
            }
        }

        public static int VersionId1
        {
            get
            {
                return VersionId;
            }
            set
            {
                VersionId = value;
            }
        }

        public string DwpFile
        {
            get
            {
                return _DwpFile;
            }
            set
            {
                _DwpFile = value;
            }
        }

        /// <summary>
        /// Passed as the user state of each ReportProgress call. An empty AcceptanceStatus1 means
        /// the file was rejected.
        /// </summary>
        internal class CurrentState
        {
            private string AcceptanceStatus = string.Empty;

            public string AcceptanceStatus1
            {
                get
                {
                    return AcceptanceStatus;
                }
                set
                {
                    AcceptanceStatus = value;
                }
            }
        }

        public void GetDwpFileContent(BackgroundWorker worker, CancelEventArgs e)
        {
            // The three global lists are replaced before the check, so a rejected file leaves them
            // empty rather than holding the previous file's data.
            GlobalProperties.DwpFileContent = new List<string>();
            GlobalProperties.AvailableParameters = new List<Parameters>();
            GlobalProperties.WizardParameterData = new List<WizardParameterInfo>();

            var state = new CurrentState();

            if (!CheckVersion(DwpFile))
            {
                // On rejection the worker's cancel flag is set and progress is still reported
                // once, carrying the empty status.
                GlobalProperties.IsAcceptFile800 = false;
                e.Cancel = true;
                worker.ReportProgress(0, state);
                return;
            }

            // On acceptance the status text is set before reporting, and progress is reported
            // twice, once before and once after the global flag is set.
            state.AcceptanceStatus1 = Resources.ACS800FileAccepted;
            worker.ReportProgress(0, state);
            GlobalProperties.IsAcceptFile800 = true;

            worker.ReportProgress(0, state);
        }


        /// <summary>
        /// Checks the version.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public static bool CheckVersion(string fileName)
        {
            // Only the two version strings are cleared first. dsFileData and IsParserFromDC keep
            // the previous file's values when no parser recognises this file.
            SoftwareVersion1 = string.Empty;
            ProductVersion1 = string.Empty;
            bool isVersionExists = false;
            string query;
            int versionID;
            Dictionary<string, object> versionInfoData;

            // The first parser whose HasFoundInformation returns true wins, and the loop stops
            // there. If none do, both versions stay empty and the method returns false without
            // querying.
            for (int driveType = 0; driveType <= ParserFactory.SupportedDriveTypesCount; driveType++)
            {
                Parser parser = ParserFactory.Get(driveType);
                if (!parser.HasFoundInformation(fileName))
                {
                    continue;
                }

                SoftwareVersion1 = parser.SoftwareVersion;
                ProductVersion1 = parser.ProductVersion;
                dsFileData = parser.DriveData;
                IsParserFromDC = parser.IsFromDriveComposer;
                break;
            }

            if (string.IsNullOrEmpty(SoftwareVersion1) || string.IsNullOrEmpty(ProductVersion1))
            {
                return isVersionExists;
            }
            DataTable dt = new DataTable();
            dt.Locale = CultureInfo.InvariantCulture;
            query = string.Empty;
            // Only for this exact product version, the software version is left out of the match,
            // and the first six characters of the product version are used as a LIKE pattern. In
            // both queries, embedded quote characters are doubled before being spliced into the
            // SQL text.
            if (ProductVersion1 == "ACS550")
            {
                query = "SELECT VersionInfo.VersionID FROM VersionInfo WHERE VersionInfo.ProductVersion LIKE '%" + ProductVersion1.Trim().Substring(0, 6).Replace("'", "''") + "%';";
            }
            else
            {
                query = "SELECT VersionInfo.VersionID FROM VersionInfo WHERE VersionInfo.ProductVersion LIKE '%" + ProductVersion1.Trim().Substring(0, 6).Replace("'", "''") + "%' and VersionInfo.SoftwareVersion=" + '"' + SoftwareVersion1.Replace("\"", "\"\"") + '"' + ";";
            }
            versionInfoData = SqliteHandler.GetSqlDataReaderFirstRow(query);
            // Succeeds only when a first row exists and its VersionID parses as an int. Otherwise
            // VersionId keeps its old value.
            if (versionInfoData != null
               && versionInfoData.Count > 0
               && int.TryParse(versionInfoData["VersionID"].ToString(), out versionID))
            {
                VersionId1 = versionID;
                isVersionExists = true;
            }

            // Runs even when no version was found, so it then loads the lookup for whatever
            // VersionId already holds.
            GetValueListToValueParameters();
            return isVersionExists;
        }


        /// <summary>
        /// Determines whether the parameter is converted from a value list to a value.
        /// </summary>
        /// <param name="groupNo">The group no.</param>
        /// <param name="indexNo">The index no.</param>
        /// <returns></returns>
        private static bool IsValueListToValue(int groupNo, int indexNo)
        {
            // Builds the "group.index" text and tests whether it appears anywhere in the
            // comma-free or comma-separated lookup string; for example group 10 and index 4 give
            // "10.4".
            string groupIndex = groupNo.ToString() + "."+ indexNo.ToString();

            if (valueListToValueParam.Contains(groupIndex))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Value list to Value Parameters
        /// </summary>
        private static void GetValueListToValueParameters()
        {
            // If no Lookup row exists for this VersionID, valueListToValueParam keeps its previous
            // text.
            Dictionary<string, object> valueS = SqliteHandler.GetSqlDataReaderFirstRow("select Value from Lookup where Option='ValueListToValueParams' and VersionID=" + VersionId1.ToString());

            if (valueS != null && valueS.Count > 0)
            {
                valueListToValueParam = valueS["Value"].ToString();
            }
        }

        public static List<LogInfo> GetSourceParameterList()
        {
            List<LogInfo> sourceParameterList = new List<LogInfo>();
            Core.Lib.BaseClass.DriveParameter sourceParameter = null;

            if (dsFileData != null)
            {
                // Flattens every group's parameters into LogInfo rows that start out as not
                // converted. Each row carries the source group.index and the value, or the
                // value-name text when the value is null.
                foreach (var group in dsFileData.ParameterGroupList)
                {
                    if (group != null)
                    {
                        foreach (var parItem in group.ParameterList)
                        {
                            if (parItem != null)
                            {
                                sourceParameter = (Core.Lib.BaseClass.DriveParameter)parItem.Parameter;
                            }

                            if (sourceParameter != null)
                            {
                                LogInfo lstNotConvertedData = new LogInfo();
                                lstNotConvertedData.Status = ConversionController.UILocalization("NotConvertedValues");
                                lstNotConvertedData.GroupIndexSourceDrive = ConversionController.FormatParameter(sourceParameter.Group.ToString(), sourceParameter.Index.ToString());
                                if (sourceParameter.Value != null)
                                {
                                    lstNotConvertedData.ValueSourceDrive = sourceParameter.Value != null ? sourceParameter.Value.ToString() : string.Empty;
                                }
                                else
                                {
                                    lstNotConvertedData.ValueSourceDrive = sourceParameter.ValueNames != null ? sourceParameter.ValueNames.ToString() : string.Empty;
                                }
                                sourceParameterList.Add(lstNotConvertedData);
                            }
                        }
                    }
                }
            }
            return sourceParameterList;
        }

        /// <summary>
        /// Returns a new empty DriveParameter when no file data is loaded, and null when the group
        /// or index is not found or the item has no parameter.
        /// </summary>
        public static Core.Lib.BaseClass.DriveParameter GetParameterValueFromSource(int groupNo, int indexNo)
        {
            Core.Lib.BaseClass.DriveParameter parameter = new Core.Lib.BaseClass.DriveParameter();
            if (dsFileData != null)
            {
                IDriveParameterGroup group = dsFileData.ParameterGroupList != null ? dsFileData.ParameterGroupList.Find(item => item.Index.Equals(groupNo)) : null;
                ParameterViewModel viewModelPar = group != null ? group.ParameterList.FirstOrDefault(item => item.Index.Equals(indexNo)) : null;
                parameter = viewModelPar != null ? viewModelPar.Parameter != null ? (Core.Lib.BaseClass.DriveParameter)viewModelPar.Parameter : null : null;
                if (parameter != null)
                {
                    // The cast keeps the same object, so filling Value and ValueNames from the
                    // view model writes them into the stored drive data as well.
                    parameter.Value = parameter.Value == null ? viewModelPar.Value : parameter.Value;
                    parameter.ValueNames = parameter.ValueNames == null ? viewModelPar.ValueList : parameter.ValueNames;
                }
            }
            return parameter;
        }
    }
}
