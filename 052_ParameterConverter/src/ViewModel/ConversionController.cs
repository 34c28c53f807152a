/*
 * Converts parameter values read from a source drive file into the loaded target parameter list,
 * then writes that list as a .dcparams file, a zipped .dcparamsbak or a CSV file. GetParameters
 * loads the target file and CheckVersion resolves its database version. GetIdTable and
 * getmappingProperties read mapping rows and lookup options from SQLite. GenerateOutputFile then
 * passes every target parameter through HasPermutation and sourcePropertyCollector. Nearly all
 * state is static: one method writes the GlobalProperties ids, _RuleScript, Id and several flags,
 * and the next reads them, so these calls depend on running in that order without overlapping.
 */
using Core.Backup;
using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;
using ZipStream = Core.Lib.Files.Zip.ZipStream;
using Compressor = Core.Lib.Files.Zip.Compressor;
using Unity;
using ParameterConverter.Common;
using ParameterConverter.Model;
using ParameterConverter.Properties;
using ParameterConverter.View;
using ParserLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

using Microsoft.Practices.Prism.Logging;


namespace ParameterConverter.ViewModel
{
    public class ConversionController
    {

        #region Variables

        /// <summary>
        /// Source group.index strings of every entry in GlobalProperties.LogInfoList, rebuilt at
        /// the end of sourcePropertyCollector. Any source parameter whose address appears here is
        /// removed from notConverted, so it is not logged a second time as not mapped.
        /// </summary>
        public static List<string> allGroupIndex880;

        /// <summary>
        /// Stored by GetReferedparameter from the matching RefParameterOptions row.
        /// sourcePropertyCollector converts it in place of the source value when flagAIO is false.
        /// </summary>
        public static int TempSourceParameterValue;

        /// <summary>
        /// Values compared with GlobalProperties.WizardType in HasPermutation. Any other value
        /// matches no case, so HasPermutation returns false and the parameter is not converted.
        /// </summary>
        private const string STR_AUTOMATIC = "AUTOMATIC";

        private const string STR_WIZARD = "WIZARD";

        /// <summary>
        /// Mapping rows loaded by GetIdTable from ConversionView in automatic mode, or from
        /// WizardView otherwise, keyed by target group and index. HasPermutation searches this
        /// table once per target parameter.
        /// </summary>
        private static DataTable _dtGroupInfo;
        private static string _FBA;

        /// <summary>
        /// Reset to false by each getValueForList call. sourcePropertyCollector reads it when
        /// deciding how an empty source value on the null-reference exemption list is logged.
        /// </summary>
        private static bool _groupFlag26;

        private static ZipStream BackupBinZipStream;

        private static string constSpeedFunction;
        /// <summary>
        /// Source and target drive parameter sources. The first is filled by GetParameters from the
        /// file it loads. The second is read back from the temporary .dcparams file inside
        /// GenerateOutputFile so the zip backup writer can use it.
        /// </summary>
        private static IDriveParameterSource driveParameterSource_x;
        private static IDriveParameterSource driveParameterSource_y;

        private static string encMod;

        private static bool flagAIO;
        /// <summary>
        /// Target group and index of the MaximumSpeed (D) and SpeedScaling (N) lookup options.
        /// getmappingProperties parses them from "group.index" text, giving 0 when a part is
        /// missing or not a number. CalculateParameterValue reads the values stored at these two
        /// addresses.
        /// </summary>
        private static int giD880grp;
        private static int giD880in;
        private static int giMacrogrp;
        private static int giMacroin;
        private static int giN880grp;
        private static int giN880in;
        private static int giTorqSelgrp;
        private static int giTorqSelin;
        private static string indChkList;
        private static string isNo;
        /// <summary>
        /// Set by getValueForList when the ValueList table has a row for the value, and reset
        /// before each wizard row and each target parameter. When it is false, a non-null rule
        /// result with an empty mapping is kept unchanged.
        /// </summary>
        private static bool isPresentInDatabase;
        /// <summary>
        /// Set in sourcePropertyCollector when a rule script returned a value. A list parameter
        /// with such a value and no ValueList mapping keeps the script's number as its converted
        /// value.
        /// </summary>
        private static bool isValuelistToValuelist;
        /// <summary>
        /// Display names of the new and old list entries. getValueForList, HasPermutation and
        /// sourcePropertyCollector write them, and they fill the value columns of log entries.
        /// </summary>
        private static string NewValueName;
        private static string OldValueName;
        /// <summary>
        /// Source value chosen in the wizard for the current target parameter. HasPermutation
        /// copies it from GlobalProperties.ParameterDataSession and clears it before each lookup.
        /// </summary>
        private static string WizardValue;
        private static string ProductVersion;
        private static string SoftwareVersion;
        private static string AppSoftwareVersion;
        private static string BoardType;
        private static string ProductFamily;
        private  static  string [] referrenceParams;
        private static string refParams;
        private static string valChkList;
        /// <summary>
        /// Database VersionID of the target file, set by CheckVersion and used in the lookup,
        /// wizard and mapping queries. ParameterFileParser.VersionId1 is the matching source-side
        /// id.
        /// </summary>
        private static int VersionId;

        /// <summary>
        /// Lock object that serialises the delete-and-write of the shared temp.dcparams file in
        /// GenerateOutputFile.
        /// </summary>
        private readonly static object _object = new object();
        private string DcparamsFileName;
        private string OutputFileName;

        /// <summary>
        /// Rule text of the current mapping row, taken from WizardView in
        /// CollectWizardParameterList or from DTGroupInfo by GetParameterData. HasPermutation
        /// clears it first, so a rule does not carry over to a parameter without a mapping row.
        /// </summary>
        private static string _RuleScript = string.Empty;
        /// <summary>
        /// ID of the current mapping row. getValueForList filters ValueList by it, and
        /// HasPermutation passes it to GetReferedparameter. A non-numeric ID in
        /// CollectWizardParameterList leaves it 0.
        /// </summary>
        private static int Id = 0;
        /// <summary>
        /// Marks the current source value as invalid. HasPermutation copies it from the wizard row,
        /// and sourcePropertyCollector sets it when a non-list source reports "invalid". A list
        /// parameter flagged this way is logged as a warning and keeps its target value.
        /// </summary>
        private static bool IsInvalid = false;

        /// <summary>
        /// Working parameter list loaded by GetParameters. Conversion writes new values into its
        /// DriveParameter objects, GenerateOutputFile writes the whole list to the output file, and
        /// the X80 rule helpers read values from it.
        /// </summary>
        static ParameterFileContent ParameterFileContent = new ParameterFileContent();
        /// <summary>
        /// When true, getValueForList translates values through the ValueList table.
        /// SetSourceGroupIndex sets it false, so a value from a redirected source address is used
        /// as given. It is reset to true before each wizard row and each target parameter.
        /// </summary>
        public static bool IsEnabledList = true;
        public static List<LogInfo> notConverted = new List<LogInfo>();
        public static List<LogInfo> result = new List<LogInfo>();
        private const Boolean IsHexValue800 = false;
        /// <summary>
        /// Sixteen-character bit string built up by SetBit during one rule script.
        /// executeRuleScript resets it to all zeros before each run, so bits set for the previous
        /// parameter are not carried into the next.
        /// </summary>
        public static string binaryValue = "0000000000000000";
        /// <summary>
        /// Set by Value when the source parameter gave no numeric value and Value fell back to the
        /// target address. An empty result is then logged with the source address in the unpadded
        /// group.index form.
        /// </summary>
        private static bool IsEmptyvalue800 = false;
        /// <summary>
        /// Set by SetSourceGroupIndex when a rule redirects the source address. Callers then
        /// rebuild the shown source address and parameter name from the redirected
        /// GlobalProperties.OldGroupId and OldIndexId.
        /// </summary>
        private static bool IsSetSourceGroupIndex = false;
        #endregion Variables

        /// <summary>
        /// Creating an instance replaces the shared static DTGroupInfo with an empty table,
        /// discarding any mapping rows GetIdTable loaded. GetIdTable has to run again before
        /// HasPermutation can find mappings.
        /// </summary>
        public ConversionController()
        {
            lock (new object())
            {

                DTGroupInfo = new DataTable();
            }
        }


        #region Proporties

        public static object ParameterID { get; set; }

        /// <summary>
        /// Set by the rule helper SetParameterVisibilty while a script runs. Callers read it right
        /// after executeRuleScript and skip the parameter when it is Hidden. It is reset to Visible
        /// before each row or parameter.
        /// </summary>
        public static VisibiltyMode ParameterVisibleMode { get; set; }

        public static string AppSoftwareVersion1
        {
            get { return AppSoftwareVersion; }
            set { AppSoftwareVersion = value; }
        }

        public static ZipStream BackupBinZipStream1
        {
            get { return BackupBinZipStream; }
            set { BackupBinZipStream = value; }
        }

        public static string BoardType1
        {
            get { return BoardType; }
            set { BoardType = value; }
        }

        public static DataTable DTGroupInfo
        {
            get { return _dtGroupInfo; }
            set { _dtGroupInfo = value; }
        }

        /// <summary>
        /// Distinct wizard group names and GIDs for the target version, ordered by name. Each read
        /// runs a new query, so the result reflects VersionId1 at the time of reading.
        /// </summary>
        public static DataTable GroupList
        {
            get
            {
                DataTable dtGroup = new DataTable();
                dtGroup.Locale = CultureInfo.InvariantCulture;
                return SqliteHandler.GetDataTable("select DISTINCT(GroupName),GID from WizardView where TargetDriveVersion=" + ConversionController.VersionId1 + " order by GroupName;");
            }
        }

        public static string NewValueName1
        {
            get { return NewValueName; }
            set { NewValueName = value; }
        }

        public static string OldValueName1
        {
            get { return OldValueName; }
            set { OldValueName = value; }
        }

        public static ParameterFileContent ParameterFileContent1
        {
            get { return ParameterFileContent; }
            set { ParameterFileContent = value; }
        }

        public static string ProductFamily1
        {
            get { return ProductFamily; }
            set { ProductFamily = value; }
        }

        public static string ProductVersion1
        {
            get { return ProductVersion; }
            set { ProductVersion = value; }
        }

        public static string SoftwareVersion1
        {
            get { return SoftwareVersion; }
            set { SoftwareVersion = value; }
        }
        /// <summary>
        /// Path of the input .dcparamsbak file, set by GetParameters. GenerateOutputFile
        /// decompresses it to count its entries and stores it as the original file name of the
        /// rewritten backup.
        /// </summary>
        public static string SourceDCparamsbak { get; set; }

        public static IDriveParameterSource SourceDriveparameterSource
        {
            get { return driveParameterSource_x; }
            set { driveParameterSource_x = value; }
        }

        public static IDriveParameterSource TargetDriveparameterSource
        {
            get { return driveParameterSource_y; }
            set { driveParameterSource_y = value; }
        }

        public static int VersionId1
        {
            get { return VersionId; }
            set { VersionId = value; }
        }

        public static string WizardValue1
        {
            get { return WizardValue; }
            set { WizardValue = value; }

        }

        /// <summary>
        /// Input file path that GetParameters checks and reads. The reader is chosen by
        /// GlobalProperties.InputFileExtension, not by this path.
        /// </summary>
        public string DcparamsFileName1
        {
            get { return DcparamsFileName; }
            set { DcparamsFileName = value; }
        }
        public string OutputFileName1
        {
            get { return OutputFileName; }
            set { OutputFileName = value; }
        }

        #endregion Proporties

        #region Methods

        /// <summary>
        /// Scales the source value at GlobalProperties.OldGroupId/OldIndexId by the ratio of the
        /// target SpeedScaling value to the target MaximumSpeed value. Example: source 1500,
        /// MaximumSpeed 3000 and SpeedScaling 1500 give 1500 * (1500 / 3000) = "750". Returns an
        /// empty string when either target parameter is missing. Unparsable values count as 0, and
        /// a zero MaximumSpeed gives an infinite or NaN ratio in the string.
        /// </summary>
        public static string CalculateParameterValue()
        {
            string strCValue = string.Empty;
            DriveParameter dpNmProtection = new DriveParameter();

            DriveParameter dpN880 = new DriveParameter();
            DriveParameter dpcValue = new DriveParameter();
            double calcValue;
            // Reads the source value at the current GlobalProperties old address. Text that is not
            // a number leaves calcValue at 0.
            double.TryParse(ParameterFileParser.GetParameterValueFromSource(Convert.ToInt16(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), Convert.ToInt16(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture)).Value.ToString(), out calcValue);
            dpcValue = ParameterFileContent1.ParameterList.Find(x => x.Group == giD880grp && x.Index == giD880in);
            if (dpcValue != null)
            {
                double oldValue;
                double.TryParse(dpcValue.Value.ToString(), out oldValue);
                dpN880 = ParameterFileContent1.ParameterList.Find(x => x.Group == giN880grp && x.Index == giN880in);
                if (dpN880 != null)
                {
                    double newValue;
                    double.TryParse(dpN880.Value.ToString(), out newValue);
                    try
                    {
                        strCValue = (calcValue * (newValue / oldValue)).ToString(CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        strCValue = string.Empty;
                    }
                }
                dpN880 = null;
            }
            return strCValue;
        }

        /// <summary>
        /// Looks up the VersionInfo row for a product family and software version. When one is
        /// found, its VersionID is stored as VersionId1 and as
        /// GlobalProperties.DestinationDriveDBVersionID. Returns true when at least one row
        /// matches; with several rows the last one wins. Doubling every double quote keeps the
        /// value inside the double-quoted SQL literal, so 1"2 becomes "1""2".
        /// </summary>
        public static bool CheckVersion(string version,string productFamily)
        {
            DataTable dtVersion = new DataTable();
            dtVersion.Locale = CultureInfo.InvariantCulture;

            // Three family names are replaced by the combined family keys stored in VersionInfo.
            // Any other name is queried as given, and a null name becomes an empty string.
            if (productFamily == "ACS880")
            {
                productFamily = "ACSX80";
            }
            else if (productFamily == "ACS530")
            {
                productFamily = "ACSX30";
            }

            else if (productFamily == "ACS560")
            {
                productFamily = "ACSX60";
            }

            dtVersion = SqliteHandler.GetDataTable("SELECT VersionID FROM VersionInfo WHERE VersionInfo.ProductVersion= " + '"' + (productFamily ?? string.Empty).Replace("\"", "\"\"") + '"' + " AND VersionInfo.Version=" + '"' + (version ?? string.Empty).Replace("\"", "\"\"") + '"' + ";");
            if (dtVersion.Rows.Count > 0)
            {
                foreach (DataRow dr in dtVersion.Rows)
                {
                    foreach (DataColumn col in dtVersion.Columns)
                    {
                        if ((col.Caption == "VersionID"))
                        {
                            // Convert.ToInt16 limits the id to 32767; a larger VersionID throws
                            // OverflowException out of this method.
                            VersionId1 = Convert.ToInt16(dr[col], CultureInfo.InvariantCulture);
                            GlobalProperties.DestinationDriveDBVersionID = VersionId1;
                        }
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds GlobalProperties.WizardParameterData with one entry per WizardView row of the
        /// source version whose target parameter exists in ParameterFileContent1. For each row it
        /// first sets the GlobalProperties old/new ids, which the rule helpers and getValueForList
        /// read. It then runs the row's rule, picks a source value and fills range, unit, default
        /// and value-list data from the target parameter. Rows hidden by their rule and rows
        /// without a target parameter are left out. Cancellation stops between rows and keeps the
        /// entries built so far.
        /// </summary>
        public static void CollectWizardParameterList(BackgroundWorker worker, CancelEventArgs e)
        {
            // Loads MaximumSpeed, SpeedScaling and the other lookup options for the current
            // versions before any row is processed.
            getmappingProperties();
            GlobalProperties.WizardParameterData = new List<WizardParameterInfo>();

            // The session list may not exist yet. When it does, entries from an earlier run are
            // cleared.
            if (GlobalProperties.ParameterDataSession!=null)
            {
                GlobalProperties.ParameterDataSession.Clear(); 
            }
           

            GlobalProperties.WizardParameterData.Clear();

            int DoldGroupID = 0;
            int DoldIndexID = 0;
            int DnewGroupID = 0;
            int DnewIndexID = 0;
            string group = string.Empty;

            int gID;
            DataTable dtAllData = new DataTable();
            dtAllData.Locale = CultureInfo.InvariantCulture;
            // Only the source version filters this query, while GetIdTable and GroupList also
            // filter by the target version.
            dtAllData = SqliteHandler.GetDataTable("select ID,GID,OldVersion,OldGroupID,OldIndexID,NewGroupID,NewIndexID,GroupName,Rule from WizardView where OldVersion=" + ParameterFileParser.VersionId1);

            if (dtAllData.Rows.Count > 0)
            {
                double progressIndex = 0;
                foreach (DataRow row in dtAllData.Rows)
                {
                    if (worker != null && worker.WorkerSupportsCancellation && worker.CancellationPending && e != null)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Per-row reset. Rule helpers set these statics as side effects, so values
                    // left from the previous row could hide rows, redirect addresses or skip the
                    // ValueList lookup.
                    bool boolGrpIndex = false;
                    WizardParameterInfo wizardParameterInfo = new WizardParameterInfo();
                    _RuleScript = string.Empty;
                    ParameterVisibleMode = VisibiltyMode.Visible;
                    ConversionController.IsSetSourceGroupIndex = false;
                    IsEnabledList = true;
                    isPresentInDatabase = false;

                    #region For Static

                    foreach (DataColumn col in dtAllData.Columns)
                    {
                        switch (col.Caption)
                        {
                            case "ID":
                                // NumberStyles.Any accepts forms such as " 12 " or "1,000". Text
                                // that does not parse stores 0 in the shared Id that
                                // getValueForList filters by.
                                if (!int.TryParse(row[col].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out Id))
                                    Id = 0;
                                break;

                            case "GID":
                                gID = ParseObjectToInt(row[col]);
                                wizardParameterInfo.GroupId = gID;
                                break;

                            case "OldGroupID":
                                DoldGroupID = ParseObjectToInt(row[col]);
                                break;

                            case "OldIndexID":
                                DoldIndexID = ParseObjectToInt(row[col]);
                                break;

                            case "NewGroupID":
                                DnewGroupID = ParseObjectToInt(row[col]);
                                break;

                            case "NewIndexID":
                                DnewIndexID = ParseObjectToInt(row[col]);
                                break;

                            case "GroupName":
                                // Group names are localized with spaces removed. For example,
                                // "Motor Control" is looked up as
                                // /ParameterConverter/View/GroupSelect/Group/MotorControl, and a
                                // failed lookup gives an empty name.
                                group = UILocalization("Group/" + row[col].ToString().Replace(" ", string.Empty));
                                break;

                            case "Rule":
                                _RuleScript = row[col].ToString();

                                break;
                        }
                    }

                    #endregion For Static

                    // These ids are set before the rule runs. SetParameterVisibilty compares
                    // against NewGroupId/NewIndexId, Value falls back to them, and getValueForList
                    // reads all four.
                    GlobalProperties.NewGroupId = DnewGroupID.ToString(CultureInfo.InvariantCulture);
                    GlobalProperties.NewIndexId = DnewIndexID.ToString(CultureInfo.InvariantCulture);
                    GlobalProperties.OldGroupId = DoldGroupID.ToString(CultureInfo.InvariantCulture);

                    GlobalProperties.OldIndexId = DoldIndexID.ToString(CultureInfo.InvariantCulture);

                    // Addresses are shown as two-digit pairs, so group 3 index 5 becomes "03.05".
                    // A group or index of 0 becomes the localized NotAvailable text.
                    wizardParameterInfo.GroupIndex800 = FormatParameter(DoldGroupID.ToString(CultureInfo.InvariantCulture), DoldIndexID.ToString(CultureInfo.InvariantCulture));
                    wizardParameterInfo.GroupIndexDestinationDrive = FormatParameter(DnewGroupID.ToString(CultureInfo.InvariantCulture), DnewIndexID.ToString(CultureInfo.InvariantCulture));
                    double WPOldGID = 0d;
                    // boolGrpIndex is true when the formatted source address parses as a number,
                    // such as "03.05". Only then is a missing source value flagged IsInvalid
                    // below.
                    if (double.TryParse(wizardParameterInfo.GroupIndex800, out WPOldGID))
                    {
                        boolGrpIndex = true;
                    }
                    DriveParameter dpSource = new DriveParameter();
                    dpSource = ParameterFileParser.GetParameterValueFromSource(DoldGroupID, DoldIndexID);

                    object d = null;
                    if (!string.IsNullOrEmpty(_RuleScript))
                    {
                        // The script can hide the row, redirect the source address through
                        // setsourcegroupindex, and return a value. A null return means the value
                        // read from the original source address is used.
                        d = executeRuleScript(_RuleScript);
                        if (ParameterVisibleMode == VisibiltyMode.Hidden)
                        {
                            // Hidden rows are skipped before progress is reported, so they neither
                            // appear in the wizard nor advance the progress bar.
                            continue;
                        }
                        if (ConversionController.IsSetSourceGroupIndex)
                        {
                            wizardParameterInfo.GroupIndex800 = FormatParameter(GlobalProperties.OldGroupId, GlobalProperties.OldIndexId);
                        }
                        if (d != null)
                        {
                            wizardParameterInfo.SourceDriveParameterValue = d.ToString();
                        }
                        else
                        {
                            wizardParameterInfo.SourceDriveParameterValue = dpSource != null ? dpSource.Value.ToString() : string.Empty;
                        }

                    }
                    else
                    {
                        wizardParameterInfo.SourceDriveParameterValue = dpSource != null ? dpSource.Value.ToString() : string.Empty;
                    }

                    // Target parameters are matched by numeric group and index in
                    // ParameterFileContent1. When no match exists, nothing is added for the row,
                    // but progress still advances.
                    DriveParameter dpTarget = ParameterFileContent1.ParameterList.Find(x => x.Group == DnewGroupID && x.Index == DnewIndexID);
                    if (dpTarget != null)
                    {
                        wizardParameterInfo.ParName = dpTarget.Name;

                        wizardParameterInfo.GroupName = group;
                        wizardParameterInfo.ValueDestinationDrive = dpTarget.Value.ToString();
                        wizardParameterInfo.Unit = dpTarget.Unit;
                        wizardParameterInfo.DefaultValue = dpTarget.DefaultValue.ToString();

                        wizardParameterInfo.IsList = false;
                        wizardParameterInfo.IsInvalid = false;

                        // A null Min or Max leaves the entry's default, and a value that is not a
                        // number becomes 0.
                        if (dpTarget.Min != null)
                        {
                            double dmin;

                            if (double.TryParse(dpTarget.Min.ToString(), out dmin))
                                wizardParameterInfo.Min = dmin;
                            else
                                wizardParameterInfo.Min = 0;
                        }

                        if (dpTarget.Max != null)
                        {
                            double dmax;

                            if (double.TryParse(dpTarget.Max.ToString(), out dmax))
                                wizardParameterInfo.Max = dmax;
                            else
                                wizardParameterInfo.Max = 0;
                        }

                        // Copies the list, so changes to the entry's list do not alter the
                        // target's ValueNames list. The ValueListItem objects themselves are still
                        // shared.
                        wizardParameterInfo.ValueList = dpTarget.ValueNames != null ? new List<ValueListItem>(dpTarget.ValueNames) : null;

                        if (wizardParameterInfo.ValueList != null && wizardParameterInfo.ValueList.Count > 0)
                        {
                            try
                            {
                                // Text "invalid" in any letter case is a source-side marker, not a
                                // list value. It and an empty value take the fallback branch
                                // below.
                                if (!string.IsNullOrEmpty(wizardParameterInfo.SourceDriveParameterValue) && !wizardParameterInfo.SourceDriveParameterValue.ToUpperInvariant().Equals("INVALID"))
                                {
                                    // Maps the source list value to the target list through the
                                    // ValueList table for the current Id. Returns empty when there
                                    // is no mapping, and also sets isPresentInDatabase and the
                                    // value names.
                                    string vList = getValueForList(wizardParameterInfo.SourceDriveParameterValue);

                                    // A rule-produced value with no ValueList row is kept as it
                                    // is. Otherwise the mapped value, possibly empty, is used.
                                    if ((d != null) && string.IsNullOrEmpty(vList) && !isPresentInDatabase)
                                    {
                                        wizardParameterInfo.SetValue = wizardParameterInfo.SourceDriveParameterValue;
                                    }
                                    else
                                    {
                                        wizardParameterInfo.SetValue = vList;
                                    }
                                }
                                else
                                {

                                    // With no usable source value, the target's current value is
                                    // shown. The row is marked invalid only when it has a real
                                    // source address.
                                    wizardParameterInfo.SetValue = dpTarget.Value.ToString();

                                    if (boolGrpIndex)
                                    {
                                        wizardParameterInfo.IsInvalid = true;
                                    }


                                }

                                // An empty mapping from getValueForList is handled the same way as
                                // a missing source value.
                                if (string.IsNullOrEmpty(wizardParameterInfo.SetValue))
                                {
                                    wizardParameterInfo.SetValue = dpTarget.Value.ToString();

                                    if (boolGrpIndex)
                                    {
                                        wizardParameterInfo.IsInvalid = true;
                                    }
                                }

                                // From here the source column shows the value that will be set,
                                // not the raw source value.
                                wizardParameterInfo.SourceDriveParameterValue = wizardParameterInfo.SetValue;

                                // uint.Parse throws for non-numeric text. The catch then logs
                                // PC220 and leaves IsList false, with ValueDestinationDrive and
                                // DefaultValue still raw numbers. SelectValue falls back to the
                                // target's current item when the chosen value is not in the list.
                                ValueListItem tempSourceValueItem = dpTarget.ValueNames.Find(x => x.Value == uint.Parse(wizardParameterInfo.SourceDriveParameterValue, CultureInfo.InvariantCulture));
                                wizardParameterInfo.SelectValue = tempSourceValueItem ?? dpTarget.ValueNames.Find(x => x.Value == uint.Parse(wizardParameterInfo.ValueDestinationDrive, CultureInfo.InvariantCulture));

                                //Update temp sourceValue Name with destination list
                                ValueListItem tempvalueitem = dpTarget.ValueNames.Find(x => x.Value == uint.Parse(wizardParameterInfo.ValueDestinationDrive, CultureInfo.InvariantCulture));
                                // Numeric target and default values are replaced by their list
                                // names, so 2 becomes the name of item 2. A value missing from the
                                // list shows as empty.
                                wizardParameterInfo.ValueDestinationDrive = tempvalueitem != null ? tempvalueitem.Name : string.Empty;

                                //Update temp sourceValue Name with destination list
                                ValueListItem defaultVlistItem = dpTarget.ValueNames.Find(x => x.Value == uint.Parse(wizardParameterInfo.DefaultValue, CultureInfo.InvariantCulture));
                                wizardParameterInfo.DefaultValue = defaultVlistItem != null ? defaultVlistItem.Name : string.Empty;

                                wizardParameterInfo.IsList = true;

                            }
                            catch
                            {
                                ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PC220:Fetch value Error ");
                            }
                        }
                        else
                        {
                            // For plain values, an empty source falls back to the target's current
                            // value and is flagged invalid only when a real source address exists.
                            // SetValue then starts as the shown source value.
                            if (string.IsNullOrEmpty(wizardParameterInfo.SourceDriveParameterValue))
                            {
                                wizardParameterInfo.SourceDriveParameterValue = dpTarget.Value.ToString();

                                if (boolGrpIndex)
                                {
                                    wizardParameterInfo.IsInvalid = true;
                                }
                            }

                            wizardParameterInfo.SetValue = wizardParameterInfo.SourceDriveParameterValue;
                            wizardParameterInfo.IsList = false;
                        }

                        GlobalProperties.WizardParameterData.Add(wizardParameterInfo);
                    }

                    // Backgroud Worker
                    if (worker != null && worker.WorkerReportsProgress)
                    {
                        // Progress is the share of rows handled so far; with 12 rows, the third
                        // reports (int)(3 / 12 * 100) = 25. The double counter keeps the division
                        // fractional before it is scaled.
                        worker.ReportProgress((int)(++progressIndex / dtAllData.Rows.Count * 100));
                    }

                }

            }
        }

        /// <summary>
        /// Turns group and index text into the displayed "GG.II" form. A single character gets a
        /// leading zero and longer text is kept, so ("3","12") gives "03.12" and ("123","4") gives
        /// "123.04". Returns null when either part is null or empty. Returns the localized
        /// NotAvailable text when either part pads to "00", as ("0","5") does. The wizard session
        /// lookups compare addresses in exactly this form.
        /// </summary>
        public static string FormatParameter(string group, string index)
        {
            if (string.IsNullOrEmpty(group) || string.IsNullOrEmpty(index))
            {
                return null;
            }
            string paramfinal = string.Empty;
            string grp = string.Empty;
            string ind;
            if (group.Length == 1)
            {
                grp = "0" + group;
            }
            else
            {
                grp = group;
            }

            if (index.Length == 1)
            {
                ind = "0" + index;
            }
            else
            {
                ind = index;
            }

            if (grp.Equals("00") || ind.Equals("00"))
            {
                return MainWindow.LocalizeText("NotAvailable");
            }
            paramfinal = grp + '.' + ind;
            return paramfinal;
        }

        /// <summary>
        /// Runs the conversion and writes the output file, reporting progress through the worker
        /// with a CurrentState object. It reloads the mapping table and lookup options and reads
        /// the wizard and null-reference exemption lists. sourcePropertyCollector then updates
        /// ParameterFileContent1 and the log. Finally it deletes any existing output and writes the
        /// list in the format named by GlobalProperties.OutputFileExtension. The worker must not be
        /// null, because progress is reported unconditionally. Cancellation during collection
        /// returns before any file is touched.
        /// </summary>
        public static void GenerateOutputFile(BackgroundWorker worker, CancelEventArgs e)
        {
            GetIdTable();
            getmappingProperties();
            string exmptLookUp = "Select CommonExemption from ExemptionHandler Where ID =" + VersionId1;
            // getMappingData returns an empty string rather than null when ExemptionHandler has no
            // row. Each list below is then a one-element array holding an empty string.
            string exmptionList = getMappingData(exmptLookUp);

            string exmptLookUpFrmWiz = "Select ExemptionFrmWiz from ExemptionHandler Where ID=" + VersionId1;
            string exmptionListFromWizard = getMappingData(exmptLookUpFrmWiz);

            string exmptLookUpFrmNullRef = "Select ExemptionFrmNullRef from ExemptionHandler Where ID =" + VersionId1;
            string exmptFrmNullRef = getMappingData(exmptLookUpFrmNullRef);

            string[] listExempt;
            if (exmptionList != null)
            {
                listExempt = exmptionList.Split(',');
            }
            string[] lstExemptFrmWiz = exmptionListFromWizard != null ? exmptionListFromWizard.Split(',') : null;
            string[] lstExemptFrmNullRef = exmptFrmNullRef != null ? exmptFrmNullRef.Split(',') : null;

            GlobalProperties.LogInfoList = new List<LogInfo>();

            ConversionController.CurrentState currentState = new CurrentState();
            var IsValueCalculated = false;
            string cValueStr = string.Empty;

            // Progress starts at 2 before collection. sourcePropertyCollector adds to the same
            // CurrentState, so the counter carries across both phases.
            int iter = 1;
            currentState.CurrentProgress = iter;
            currentState.CurrentProgress = currentState.CurrentProgress + 1;
            worker.ReportProgress(currentState.CurrentProgress, currentState);
            Thread.Sleep(1);

            sourcePropertyCollector(worker, e, lstExemptFrmWiz, lstExemptFrmNullRef, currentState, ref IsValueCalculated, ref cValueStr);
            if (e != null && e.Cancel)
            {
                return;
            }

            // Progress is raised to 50 when collection ended below it.
            currentState.CurrentProgress = currentState.CurrentProgress >= 50 ? currentState.CurrentProgress++ : 50;
            worker.ReportProgress(currentState.CurrentProgress, currentState);
            Thread.Sleep(1);

            //Write File
            try
            {
                // Removes the old output first. When the file is locked, the user sees the
                // FileInUse message with the exception text, and the method still goes on to the
                // write step.
                if (File.Exists(GlobalProperties.OutputFileName))
                {
                    File.Delete(GlobalProperties.OutputFileName);
                }
            }
            catch (IOException ex)
            {
                MessageBox.Show(Properties.Resources.FileInUse + ex);
            }
            catch (System.Exception ex)
            {
                ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PCT 221: File read/write error  " + ex.Message + "\r\n" + "Stack trace:\r\n" + ex.StackTrace);
            }

            currentState.CurrentProgress++;
            worker.ReportProgress(currentState.CurrentProgress, currentState);

            Thread.Sleep(1);

            string outputParameterPath = Path.GetTempPath();

            IParameterFileWriter writer = InstanceContainer.UnityContainer.Resolve<IParameterFileWriter>();

            // The output format is chosen by comparing GlobalProperties.OutputFileExtension with
            // resource strings. An extension matching none of them writes no file, but progress
            // still ends at 100.
            if (GlobalProperties.OutputFileExtension == Resources.Dcparamsbak)
            {
                // The list is first written to temp.dcparams in the user's temp folder. The lock
                // keeps two runs in this process from deleting and writing that shared file at the
                // same time.
                lock (_object)
                {
                    if (File.Exists(string.Format(CultureInfo.InvariantCulture, "{0}\\temp.dcparams", outputParameterPath)))
                    {
                        File.Delete(string.Format(CultureInfo.InvariantCulture, "{0}\\temp.dcparams", outputParameterPath));
                    }
                    writer.WriteParametersToXmlFile(ParameterFileContent1, string.Format(CultureInfo.InvariantCulture, "{0}\\temp.dcparams", outputParameterPath));
                }

                Compressor compressStream = new Compressor(FactoryInstanceContainer.Localization);

                // The source backup is decompressed only to count its entries. A backup with more
                // than one entry is rebuilt through ParameterWriter.BackupOfflineParametersToZip
                // from the re-read temp file. A single-entry backup becomes a new zip holding only
                // temp.dcparams under the entry name parameters.dcparams.
                List<ZipStream> sourceOffLineParamStreamList = new List<ZipStream>(compressStream.Decompress(SourceDCparamsbak));
                TargetDriveparameterSource = ParameterReader.ReadDriveParameters(string.Format(CultureInfo.InvariantCulture, "{0}\\temp.dcparams", outputParameterPath));

                try
                {
                    // To preserve the unzipped file name.
                    TargetDriveparameterSource.DriveProperties.OrginalFileName = SourceDCparamsbak;

                    if (sourceOffLineParamStreamList.Count > 1)
                    {
                        ParameterWriter.BackupOfflineParametersToZip(null, TargetDriveparameterSource, GlobalProperties.OutputFileName, worker);
                    }
                    else
                    {
                        List<ZipStream> sourceOut = new List<ZipStream>();
                        // The file stream stays open inside the using block until Compress has
                        // read it.
                        using (FileStream fs = File.Open(string.Format(CultureInfo.InvariantCulture, "{0}\\temp.dcparams", outputParameterPath), FileMode.Open))
                        {
                            ZipStream zipStream = new ZipStream();
                            zipStream.FileName = "parameters.dcparams";
                            zipStream.Stream = fs;
                            sourceOut.Add(zipStream);
                            compressStream.Compress(GlobalProperties.OutputFileName, sourceOut);
                        }
                    }
                }
                catch
                {
                    // Any failure while zipping is logged and shown to the user. Progress still
                    // advances and reaches 100.
                    ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PC226:Unable to generate output zip file");
                    MessageBox.Show("[PCT086]Unable to generate output file");
                }

                currentState.CurrentProgress = currentState.CurrentProgress + 10;
                worker.ReportProgress(currentState.CurrentProgress, currentState);
                Thread.Sleep(1);
            }
            else if (GlobalProperties.OutputFileExtension == Resources.Dcparams)
            {
                writer.WriteParametersToXmlFile(ParameterFileContent1, GlobalProperties.OutputFileName);
                currentState.CurrentProgress = currentState.CurrentProgress + 10;
                worker.ReportProgress(currentState.CurrentProgress, currentState);
                Thread.Sleep(1);
            }
            else if (GlobalProperties.OutputFileExtension == Resources.Csv)
            {
                writer.WriteParametersToCsvFile(ParameterFileContent1, GlobalProperties.OutputFileName);
                currentState.CurrentProgress = currentState.CurrentProgress + 10;
                worker.ReportProgress(currentState.CurrentProgress, currentState);
                Thread.Sleep(1);
            }

            currentState.CurrentProgress = 100;
            worker.ReportProgress(currentState.CurrentProgress, currentState);
        }

        /// <summary>
        /// Loads the mapping rows for the current source/target version pair into DTGroupInfo and
        /// clears the four GlobalProperties ids. Automatic mode reads ConversionView, which adds
        /// CanUpdate and DependentParamID; otherwise WizardView is read, which adds GroupName. Both
        /// queries return ID, the old and new group/index, ReferenceID and Rule, which
        /// GetParameterData reads. If the query fails, a message is shown and DTGroupInfo keeps its
        /// previous rows.
        /// </summary>
        public static void GetIdTable()
        {
            try
            {
                string command = string.Empty;
                GlobalProperties.NewGroupId = string.Empty;
                GlobalProperties.NewIndexId = string.Empty;
                GlobalProperties.OldGroupId = string.Empty;
                GlobalProperties.OldIndexId = string.Empty;

                if (GlobalProperties.Automatic)
                {
                    command = "select ID,NewGroupID,NewIndexID,OldGroupID,OldIndexID,CanUpdate,ReferenceID,DependentParamID,Rule from ConversionView where NewVersion=" + ConversionController.VersionId1 + " and OldVersion=" + ParameterFileParser.VersionId1 + ";";
                }
                else
                { command = "select ID,NewGroupID,NewIndexID,OldGroupID,OldIndexID,GroupName,ReferenceID,Rule from WizardView where NewVersion=" + ConversionController.VersionId1 + " and OldVersion=" + ParameterFileParser.VersionId1 + ";"; }

                DTGroupInfo = SqliteHandler.GetDataTable(command);
                
            }
            catch
            {
                MessageBox.Show("[PCT085 ]Error :unable to fetch ID.");
            }
        }

        /// <summary>
        /// Returns the name of the list item whose Value equals value. Returns an empty string when
        /// the list is null, empty or has no such item. Example: items {0 "Off", 1 "On"} give "On"
        /// for value 1 and "" for value 5.
        /// </summary>
        public static string GetOldValueName(List<ValueListItem> valueList, uint value)
        {
            string oldname = string.Empty;
            if (valueList != null && valueList.Count > 0)
            {
                ValueListItem val = valueList.Find(x => x.Value == value);
                if (val != null)
                {
                    oldname = !string.IsNullOrEmpty(val.Name) ? val.Name : string.Empty;
                }
            }
            return oldname;
        }

        /// <summary>
        /// Resolves a referenced mapping. It takes the first ReferenceParameters row for the
        /// mapping ID, reads that reference parameter's value from the source file, and looks up
        /// the RefParameterOptions row for that value. When one exists, the GlobalProperties source
        /// address is redirected to the option's group and index, TempSourceParameterValue is
        /// stored, flagAIO is set, and the method returns true. With no reference row or no option
        /// row, it returns false and leaves the shared state as it was.
        /// </summary>
        public static bool GetReferedparameter(int ID, int referenceID)
        {
            DataTable dtRefInfo = new DataTable();

            DataTable dtRefOpt = new DataTable();
           
            dtRefInfo = SqliteHandler.GetDataTable("SELECT "
                        + "distinct ReferenceParameters.ID,"
                        + "ReferenceParameters.RefParamGroup,"
                        + "ReferenceParameters.RefParamIndex "
                        + "from ReferenceParameters "
                        + "where ReferenceParameters.ConvertID =" + ID);
            if (dtRefInfo.Rows.Count > 0)
            {
                var refinfo = dtRefInfo.AsEnumerable()
                                     .Select(s => new ReferenceParameter
                                     {
                                         ID = s.Field<long>("ID"),
                                         Group = s.Field<int>("RefParamGroup"),
                                         Index = s.Field<int>("RefParamIndex")
                                     }).First();

                DriveParameter driveParameter = ParameterFileParser.GetParameterValueFromSource(refinfo.Group, refinfo.Index);

                // A reference value that parses as an integer is inserted as a bare number;
                // anything else becomes a quoted SQL string with single quotes doubled. So "2"
                // gives 2, "A'B" gives 'A''B', and a null value gives ''.
                string refValue = Convert.ToString(driveParameter.Value, CultureInfo.InvariantCulture) ?? string.Empty;
                long refNumber;
                string refValueLiteral = long.TryParse(refValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out refNumber)
                    ? refNumber.ToString(CultureInfo.InvariantCulture)
                    : "'" + refValue.Replace("'", "''") + "'";

                dtRefOpt = SqliteHandler.GetDataTable("SELECT "
                        + "SourceParameterGroup,"
                        + "SourceParameterIndex,"
                        + "SourceParameterValue "
                        + "from RefParameterOptions "
                        + "where RefID=" + refinfo.ID + " and Value=" + refValueLiteral);

                if (dtRefOpt.Rows.Count > 0)
                {
                    var sourceParameter = dtRefOpt.AsEnumerable()
                                     .Select(s => new SourceParameter
                                     {
                                         Group = s.Field<int>("SourceParameterGroup"),
                                         Index = s.Field<int>("SourceParameterIndex"),
                                         DefaultValue = s.Field<int>("SourceParameterValue"),
                                     }).First();
                   
               
                        GlobalProperties.OldGroupId = sourceParameter.Group.ToString();
                        GlobalProperties.OldIndexId = sourceParameter.Index.ToString();
                        TempSourceParameterValue = sourceParameter.DefaultValue;
                        // A SourceParameterValue of 0 clears flagAIO, so sourcePropertyCollector
                        // converts TempSourceParameterValue (0) instead of the source value. Any
                        // other number leaves the source value in use.
                        if (sourceParameter.DefaultValue == 0) flagAIO = false;
                        else flagAIO = true;

                   
                    
                    return true;
                }
                else
                {
                    return false;
                }

            }
            return false;
        }

        /// <summary>
        /// Decides whether the target parameter at group/index is converted. When it is, the
        /// mapping is left in the shared state: GlobalProperties old/new ids, Id, _RuleScript and,
        /// in wizard mode, WizardValue1, IsInvalid and NewValueName1. Group and index arrive as
        /// unpadded numbers such as "3" and "5". Automatic mode needs a DTGroupInfo row and may
        /// redirect the source through GetReferedparameter. Wizard mode also needs an entry for the
        /// address in GlobalProperties.ParameterDataSession.
        /// </summary>
        public static bool HasPermutation(string group, string index)
        {
            bool hasPermutation = false;
            int ReferenceID = 0;
            bool isReferred = false;
            _RuleScript = string.Empty;
            DataRow parameterConvertRow = null;


            DataTable table = DTGroupInfo; int xi = Convert.ToInt16(group); int yi = Convert.ToInt16(index);
            try
            {
                // SingleOrDefault returns null when no row matches and throws
                // InvalidOperationException when two rows share the address; that case is logged
                // and the row stays null. Column lookups ignore case, so NewGroupId finds
                // NewGroupID.
                parameterConvertRow = table.AsEnumerable().
                    Where
                    (r => r.Field<int>("NewGroupId") == xi && r.Field<int>("NewIndexId") == yi).SingleOrDefault();
            }
            catch (ArgumentNullException)
            {
                ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PC223:Unable to fetch through linq ");
            }
            catch (InvalidOperationException)
            {
                ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PC224:Unable to fetch through linq ");
            }

            switch (GlobalProperties.WizardType)
            {
                case STR_AUTOMATIC:
                    GetParameterData(ref hasPermutation, ref isReferred, parameterConvertRow);
                    // Besides a found row, an address equal to the new ids currently held in
                    // GlobalProperties also counts as mapped. When no row is found, those ids are
                    // the ones left by the previous match.
                    if ((FormatParameter(group: xi.ToString(CultureInfo.InvariantCulture), index: yi.ToString(CultureInfo.InvariantCulture)) == FormatParameter(group: GlobalProperties.NewGroupId, index: GlobalProperties.NewIndexId)))
                    {
                        hasPermutation = true;
                    }
                    // Referenced mappings redirect the source address, and through flagAIO and
                    // TempSourceParameterValue they can replace the source value.
                    if ((hasPermutation) && isReferred)
                        GetReferedparameter(Id, ReferenceID);

                    break;

                case STR_WIZARD:
                    try
                    {
                        WizardValue1 = string.Empty;
                        // Only target addresses still held by the wizard session are converted.
                        // Lookups use the padded FormatParameter form, such as "03.05".
                        if (GlobalProperties.ParameterDataSession.Count(x => x.GroupIndexDestinationDrive == FormatParameter(group, index)) > 0)
                        {
                            GetParameterData(ref hasPermutation, ref isReferred, parameterConvertRow);
                            var parameterData = GlobalProperties.ParameterDataSession.Find(x => x.GroupIndexDestinationDrive == FormatParameter(group, index));
                            if (parameterData != null)
                            {
                                WizardValue1 = parameterData.SourceDriveParameterValue;
                                // IsInvalid comes from the matching WizardParameterData entry. If
                                // that entry is missing, the resulting exception is caught below
                                // and logged as PC222.
                                IsInvalid = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == FormatParameter(group, index)).IsInvalid;

                                try
                                {
                                    // The shown source address "03.05" is split back into "03" and
                                    // "05". Text without a dot, such as the NotAvailable string,
                                    // makes values[1] throw, and both ids are set to "00".
                                    string[] values = parameterData.GroupIndex800.Split(new char[] { '.' }, 2);
                                    GlobalProperties.OldGroupId = values[0];
                                    GlobalProperties.OldIndexId = values[1];
                                }
                                catch
                                {
                                    GlobalProperties.OldGroupId = "00";
                                    GlobalProperties.OldIndexId = "00";
                                }

                                GlobalProperties.NewGroupId = group;
                                GlobalProperties.NewIndexId = index;

                                // For list parameters, NewValueName1 becomes the target list name
                                // of the chosen value. WizardValue1 must then be an unsigned
                                // number, or uint.Parse throws into the catch below.
                                if (parameterData.IsList)
                                {
                                    DriveParameter driveParameter = ParameterFileContent1.ParameterList.Find(x => x.Group == int.Parse(GlobalProperties.NewGroupId, CultureInfo.InvariantCulture) && x.Index == int.Parse(GlobalProperties.NewIndexId, CultureInfo.InvariantCulture));
                                    ValueListItem parameterEntity = driveParameter != null ? driveParameter.ValueNames.Find(x => x.Value == uint.Parse(WizardValue1, CultureInfo.InvariantCulture)) : null;
                                    NewValueName1 = parameterEntity != null ? parameterEntity.Name : string.Empty;
                                }
                            }

                            // The session entry is removed once a mapping row has been found, so a
                            // later parameter with the same address finds no wizard choice.
                            if (hasPermutation)
                            {
                                GlobalProperties.ParameterDataSession.RemoveAll(x => x.GroupIndexDestinationDrive == FormatParameter(group, index));
                            }
                        }
                    }
                    catch
                    {
                        ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PC222:Error in fetching values for wizard. ");
                    }
                    break;
            }
            return hasPermutation;
        }

        /// <summary>
        /// Appends one row to GlobalProperties.LogInfoList, which GenerateOutputFile recreates at
        /// the start of each run. The GroupIndexSourceDrive value recorded here also decides which
        /// source parameters sourcePropertyCollector later reports as not mapped.
        /// </summary>
        public static void SetLogInformation(string currentStatus, string currentGroupIndex800, string currentParameterName800,
                                      string currentValue800, string currentGroupIndex880, string currentValue880, string currentMessage)
        {
            GlobalProperties.LogInfoList.Add(new LogInfo
            {
                Status = currentStatus,
                GroupIndexSourceDrive = currentGroupIndex800,
                ParameterNameSourceDrive = currentParameterName800,
                ValueSourceDrive = currentValue800,
                GroupIndexDestinationDrive = currentGroupIndex880,
                ValueDestinationDrive = currentValue880,
                Message = currentMessage
            });
        }

        /// <summary>
        /// Prefixes the key with /ParameterConverter/View/GroupSelect/ and asks the shared
        /// localization service. Any exception is logged as PC221 and gives an empty string.
        /// </summary>
        public static string UILocalization(string text)
        {
            string valuess = string.Empty;
            try
            {
                valuess = FactoryInstanceContainer.Localization.GetTranslation("/ParameterConverter/View/GroupSelect/" + text);
            }
            catch
            {
                ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PC221:Localization Error ");
            }
            return valuess;
        }

        /// <summary>
        /// Loads the file at DcparamsFileName1 into SourceDriveparameterSource and
        /// ParameterFileContent1, choosing the plain or zip reader by
        /// GlobalProperties.InputFileExtension. It then checks the product family and version with
        /// CheckVersion. A read or version failure sets IsAcceptFile880 false and cancels the
        /// worker. Success sets it true and reports progress 0 with the acceptance text. When the
        /// file does not exist, nothing is changed or reported.
        /// </summary>
        public void GetParameters(BackgroundWorker worker, CancelEventArgs e)
        {
            ConversionController.CurrentState currentState = new CurrentState();
            if (File.Exists(DcparamsFileName1))
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                }

                if (GlobalProperties.InputFileExtension == Resources.Dcparams)
                {
                    try
                    {
                        SourceDriveparameterSource = ParameterReader.ReadDriveParameters(DcparamsFileName1);

                        ParameterFileContent1 = new ParameterFileContent(SourceDriveparameterSource, worker, false);
                    }
                    catch
                    {
                        GlobalProperties.IsAcceptFile880 = false;
                        e.Cancel = true;
                        return;
                    }
                }
                else if (GlobalProperties.InputFileExtension == Resources.Dcparamsbak)
                {
                    try
                    {
                        SourceDriveparameterSource = ParameterReader.ReadDriveParametersZip(DcparamsFileName1);
                        SourceDCparamsbak = DcparamsFileName1;

                        ParameterFileContent1 = new ParameterFileContent(SourceDriveparameterSource, worker, false);
                    }
                    catch
                    {
                        GlobalProperties.IsAcceptFile880 = false;
                        e.Cancel = true;
                        return;
                    }
                }

                // An input extension that matches neither resource loads nothing, so the version
                // check runs on the content ParameterFileContent1 already held.
                if (ParameterFileContent1 != null)
                {
                    if(!CheckVersion(ParameterFileContent1.Version, ParameterFileContent1.DriveProperties.ProductFamily))
                    {
                        GlobalProperties.IsAcceptFile880 = false;
                        e.Cancel = true;
                        return;
                    }
                }
                currentState.AcceptanceStatus = Resources.ACS880FileAccepted;
                GlobalProperties.IsAcceptFile880 = true;
                worker.ReportProgress(0, currentState);
            }
        }

        /// <summary>
        /// Prepares and runs a database rule. Each argument of a call ending in value( is wrapped
        /// in double quotes so the helper receives the exact text; unquoted, value(3.10) would
        /// reach the helper as the double 3.1 and address index 1 instead of 10. The pattern also
        /// matches the endings of minvalue(, maxvalue(, X80value(, X80minvalue(, X80maxvalue( and
        /// visibiltyvalue(, so their arguments are quoted too. The rule becomes the body of
        /// GetValue in a generated IMappingHandler class and must assign result, which is returned.
        /// </summary>
        private static object executeRuleScript(string Rule)
        {
            Regex regex = new Regex(@"value\((.*?)\)", RegexOptions.Singleline | RegexOptions.Multiline);
            MatchCollection matchcollection = regex.Matches(Rule);
            int curr = 0;
            foreach (Match match in matchcollection)
            {
                foreach (Capture capture in match.Captures)
                {
                    string s = capture.Value;
                    int indexOfStart = s.IndexOf("(");
                    int indexOftEnd = s.IndexOf(")");
                    string value = string.Empty;
                    // For the capture "value(3.10)", the start is 5 and "(3.10)" has length 6, so
                    // the argument is the 4 characters "3.10".
                    value = s.Substring(indexOfStart + 1, s.Remove(0, indexOfStart).Length - 2);
                    // Match positions refer to the unmodified rule, while each rewrite adds two
                    // quote characters, so curr adds 2 per earlier rewrite. Example: in
                    // "result=value(3.10)+value(4.2);" the second argument starts at 25 in the
                    // original and at 27 after the first rewrite.
                    int val = capture.Index + curr + "value(".Length;
                    var TempRule = Rule.Remove(val, value.Length);
                    // With two arguments only the first is quoted, so visibiltyvalue(3.5,false)
                    // becomes visibiltyvalue("3.5",false) and the second stays a bool.
                    if (value.Contains(','))
                    {
                        string[] ar = value.Split(',');
                        Rule = TempRule.Insert(val, '"' + ar[0] + '"' + ',' + ar[1]);
                        curr = curr + 2;
                    }
                    else
                    {
                        Rule = TempRule.Insert(val, '"' + value + '"');
                        curr = curr + 2;
                    }
                }
            }
            binaryValue = "0000000000000000";
            return RuleHandler.RunScript("using ParameterConverter.ViewModel;using ParameterConverter.Common;using System;\r\n"
                                         + "public class RuleManipulator:IMappingHandler\r\n" + "{\r\npublic object GetValue(object parameter)" + "\r\n{\r\n" + "object result=null;\r\n"
                                         + Rule + "\r\nreturn result;\r\n}\r\n" + "private object value(object parameter)\r\n        {\r\n            return ConversionController.Value(parameter);\r\n         }\r\n\r\nprivate object minvalue(object parameter)\r\n{\r\nreturn ConversionController.MinValue(parameter);\r\n}\r\n\r\nprivate object maxvalue(object parameter)\r\n{\r\nreturn ConversionController.MaxValue(parameter);\r\n}\r\n\r\n       private object X80value(object parameter)\r\n        {\r\n           return ConversionController.ValueX80(parameter);\r\n        }\r\n\r\nprivate object X80minvalue(object parameter)\r\n{\r\nreturn ConversionController.MinValueX80(parameter);\r\n}\r\nprivate object X80maxvalue(object parameter)\r\n{\r\nreturn ConversionController.MaxValueX80(parameter);\r\n}\r\n\r\nprivate object setbit(object value,object bitPosition)\r\n{\r\nreturn ConversionController.SetBit(value,bitPosition);\r\n}\r\nprivate object hextodecimal(object value)\r\n{\r\nreturn ConversionController.HexToDecimalConvert(value);\r\n}\r\n\r\nprivate object visibiltyvalue(object parameter,object visibility)\r\n        {\r\nreturn ConversionController.SetParameterVisibilty(parameter,visibility);\r\n}\r\nprivate object setsourcegroupindex(object Group, object Index)\r\n{\r\nreturn ConversionController.SetSourceGroupIndex(Group, Index);\r\n}\r\n}", "");
        }

        /// <summary>
        /// A target parameter is handled as a list parameter when its ValueNames list has any
        /// items.
        /// </summary>
        private static int getListCount(DriveParameter dp)
        {
            return dp.ValueNames.Count;
        }

        /// <summary>
        /// Runs the query and returns the text of the last column of the last row. With no rows it
        /// returns an empty string, and DBNull also becomes an empty string.
        /// </summary>
        private static string getMappingData(string sql)
        {
            string dbValue = string.Empty;
            DataTable dtMapping = new DataTable();
            dtMapping.Locale = CultureInfo.InvariantCulture;

            dtMapping = SqliteHandler.GetDataTable(sql);
            if (dtMapping.Rows.Count>0)
                {
                    foreach (DataRow row in dtMapping.Rows)
                    {
                        foreach (DataColumn col in dtMapping.Columns)
                        {
                             dbValue = row[col].ToString();                            
                        }
                    }
                }
            return dbValue;
        }

        /// <summary>
        /// Reads the version-specific LookUp options into static fields. Options about the target
        /// are keyed by VersionId1, and options about the source by ParameterFileParser.VersionId1.
        /// Address options are stored as "group.index" text and split into numbers, with a missing
        /// or non-numeric part becoming 0. So "23.1" gives 23 and 1, and "23" gives 23 and 0.
        /// </summary>
        private static void getmappingProperties()
        {
            int x;
            _FBA = int.TryParse(getMappingData("SELECT Value FROM LookUp WHERE Option = 'FBA' and VersionID= " + VersionId1), out x) && x != 0 ? x.ToString(CultureInfo.InvariantCulture) : null;

            int y;
            isNo = int.TryParse(getMappingData("SELECT Value FROM LookUp WHERE Option = 'IsNo' and VersionID= " + VersionId1), out y) && y != 0 ? y.ToString(CultureInfo.InvariantCulture) : null;

            encMod = getMappingData("SELECT Value FROM LookUp WHERE Option = 'EncoderModule' and VersionID= " + ParameterFileParser.VersionId1);
            string[] val1 = encMod != null ? encMod.Split('.') : null;
            int j;
            int cnt = int.TryParse(val1 != null && val1.Length > 0 ? val1[0] : null, out j) ? j : 0;
            int k;
            int dir = int.TryParse(val1 != null && val1.Length > 1 ? val1[1] : null, out k) ? k : 0;
            if (cnt != 0 && dir != 0)
                encMod = encMod;
            else
                encMod = string.Empty;

            // MaximumSpeed and SpeedScaling name the target addresses whose values
            // CalculateParameterValue uses as the denominator and numerator of its scaling ratio.
            string s880in = getMappingData("SELECT Value FROM LookUp WHERE Option = 'MaximumSpeed' and VersionID=" + VersionId1);
            string s880scale = getMappingData("SELECT Value FROM LookUp WHERE Option = 'SpeedScaling' and VersionID=" + VersionId1);
            string[] val2 = s880in != null ? s880in.Split('.') : null;
            string[] val3 = s880scale != null ? s880scale.Split('.') : null;

            int l;
            giD880grp = int.TryParse(val2 != null && val2.Length > 0 ? val2[0] : null, out j) ? j : 0;
            giD880in = int.TryParse(val2 != null && val2.Length > 1 ? val2[1] : null, out k) ? k : 0;
            int n;
            giN880grp = int.TryParse(val3 != null && val3.Length > 0 ? val3[0] : null, out l) ? l : 0;
            giN880in = int.TryParse(val3 != null && val3.Length > 1 ? val3[1] : null, out n) ? n : 0;

            indChkList = getMappingData("Select Value from LookUp Where Option = 'IndexCheckList' and VersionID =" + VersionId1);
            valChkList = getMappingData("Select Value from LookUp Where Option = 'ValueCheckList' and VersionID =" + VersionId1);

            string s800Macro = getMappingData("Select Value from LookUp Where Option = 'ApplicationMacro' and VersionID = " + ParameterFileParser.VersionId1);
            string[] valueMacro = s800Macro != null ? s800Macro.Split('.') : null;
            int p;
            giMacrogrp = int.TryParse(valueMacro != null && valueMacro.Length > 0 ? valueMacro[0] : null, out p) ? p : 0;
            int q;
            giMacroin = int.TryParse(valueMacro != null && valueMacro.Length > 1 ? valueMacro[1] : null, out q) ? q : 0;

            string s800Torq = getMappingData("Select Value from LookUp Where Option = 'TorqueSelector' and VersionID = " + ParameterFileParser.VersionId1);
            string[] valueTs = s800Torq != null ? s800Torq.Split('.') : null;
            giTorqSelgrp = int.TryParse(valueTs != null && valueTs.Length > 0 ? valueTs[0] : null, out j) ? j : 0;
            giTorqSelin = int.TryParse(valueTs != null && valueTs.Length > 1 ? valueTs[1] : null, out k) ? k : 0;
            constSpeedFunction = getMappingData("SELECT Value FROM LookUp WHERE Option = 'ConstantSpeedFunction' and VersionID= " + ParameterFileParser.VersionId1);

            refParams = getMappingData("Select Value from LookUP Where Option = 'ReferrenceParams' and VersionID = " + ParameterFileParser.VersionId1);
            referrenceParams = refParams != null ? refParams.Split(',') : null;
        }

        /// <summary>
        /// Copies a DTGroupInfo row into the shared state: the mapping ID into Id, the old and new
        /// group/index into GlobalProperties, ReferenceID &gt; 0 into isReferred, and the Rule text
        /// into _RuleScript. A missing or null ReferenceID throws on the long cast and counts as
        /// not referred. A null Rule gives null, which callers test with IsNullOrEmpty. With no
        /// row, both ref flags stay as they were.
        /// </summary>
        private static void GetParameterData(ref bool rowFound, ref bool isReferred, DataRow parameterConvertRow)
        {
            if (parameterConvertRow != null)
            {
                // ID is read as long, the SQLite integer type, and narrowed with Convert.ToInt16,
                // which throws OverflowException above 32767. Column lookups ignore case, so
                // NewIndexId finds NewIndexID.
                Id = Convert.ToInt16(parameterConvertRow.Field<long>("ID"));
                GlobalProperties.NewGroupId = parameterConvertRow.Field<int>("NewGroupID").ToString();
                GlobalProperties.NewIndexId = parameterConvertRow.Field<int>("NewIndexId").ToString();
                GlobalProperties.OldGroupId = parameterConvertRow.Field<int>("OldGroupId").ToString();
                GlobalProperties.OldIndexId = parameterConvertRow.Field<int>("OldIndexId").ToString();

                try
                {
                    
                    if (parameterConvertRow.Field<long>("ReferenceID") > 0)
                    {
                        isReferred = true;
                    }
                    else
                    {
                        isReferred = false;
                    }
               
                }
                catch
                {
                    isReferred = false;
                }
                try
                {
                    
                        _RuleScript = parameterConvertRow.Field<string>("Rule");

                   
                }
                catch
                {
                    _RuleScript = string.Empty;
                }

                rowFound = true;
            }
        }

        /// <summary>
        /// Maps a source list value to the target list. Unless IsEnabledList is false, it looks up
        /// NewIndex in ValueList for OldIndex = oldValue and ParameterID = Id; otherwise the value
        /// passes through unchanged. It also sets NewValueName1 from the target list and
        /// OldValueName1 from the source list. Example: "2" with a row mapping 2 to 5 returns "5",
        /// and NewValueName1 names target item 5. Returns an empty string for an empty input, a
        /// missing row or several rows.
        /// </summary>
        private static string getValueForList(string oldValue)
        {
            _groupFlag26 = false;
            string tmp = string.Empty;
            string command = string.Empty;

            NewValueName1 = string.Empty;
            OldValueName1 = string.Empty;

            if (indChkList != null)
            {
                string[] fwList = indChkList.Split(',');
            }

            if (valChkList != null)
            {
                string[] fwvList = valChkList.Split(',');
            }
            
            
            int grpid;
            int.TryParse(GlobalProperties.NewGroupId, NumberStyles.Integer, CultureInfo.InvariantCulture, out grpid);
            int indexid;
            int.TryParse(GlobalProperties.NewIndexId, NumberStyles.Integer, CultureInfo.InvariantCulture, out indexid);

            DriveParameter driveParameter = new DriveParameter();
            if (!string.IsNullOrEmpty(oldValue))
            {
                DataTable dtList = new DataTable();
                dtList.Locale = CultureInfo.InvariantCulture;
                // The value is embedded as a quoted SQL string with single quotes doubled.
                command = "select NewIndex from ValueList where OldIndex='" + oldValue.Replace("'", "''") + "' and ParameterID=" + Id;

                if (IsEnabledList)
                {
                    dtList = SqliteHandler.GetDataTable(command);
                    if (dtList.Rows.Count > 0)
                    {
                        isPresentInDatabase = true;
                        DataRow rowFrmDB = null;
                        try
                        {
                            // SingleOrDefault throws when several rows map the same value. The
                            // empty catch leaves the row null, so the result is empty while
                            // isPresentInDatabase stays true.
                            rowFrmDB = (from p in dtList.AsEnumerable()
                                        select p).SingleOrDefault<DataRow>();
                        }
                        catch
                        {
                        }

                        try
                        {
                            tmp = (rowFrmDB != null ? (rowFrmDB.Field<long>("NewIndex")).ToString() : string.Empty);
                        }
                        catch
                        {
                            tmp = string.Empty;
                            ParameterConverter.Common.Logger.DefaultLogger.Log.LogError("PCT 225: Reading Error  ");
                        }
                    }
                }
                else
                {
                    tmp = oldValue;
                }

                if (!string.IsNullOrEmpty(tmp))
                {
                    try
                    {
                        DriveParameter driverParameter = ParameterFileContent1.ParameterList.Find(x => x.Group == int.Parse(GlobalProperties.NewGroupId, CultureInfo.InvariantCulture) && x.Index == int.Parse(GlobalProperties.NewIndexId, CultureInfo.InvariantCulture));
                        // tmp must be an unsigned number. A parse failure inside the lookup is
                        // swallowed and NewValueName1 stays empty.
                        ValueListItem parameterEntity = driverParameter != null ? driverParameter.ValueNames.Find(x => x.Value == uint.Parse(tmp, CultureInfo.InvariantCulture)) : null;
                        NewValueName1 = parameterEntity != null ? parameterEntity.Name : string.Empty;
                    }
                    catch
                    {
                    }
                }

                // The old name comes from the source parameter at the current source address.
                // int.Parse throws here if those ids are not numbers.
                driveParameter = ParameterFileParser.GetParameterValueFromSource(int.Parse(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), int.Parse(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture));

                if (driveParameter != null)
                {
                    uint value;
                    OldValueName1 = uint.TryParse(oldValue, out value) ? GetOldValueName(driveParameter.ValueNames, Convert.ToUInt32(value, CultureInfo.InvariantCulture)) : string.Empty;
                }
            }
            else if (string.IsNullOrEmpty(tmp))
            {
                tmp = string.Empty;
            }
            return tmp;
        }

        /// <summary>
        /// Parses the object's text as an int. DBNull gives "" and text such as "12.0" or "abc"
        /// fails to parse, so all of these return 0.
        /// </summary>
        private static int ParseObjectToInt(object obj)
        {
            int res;
            return (int.TryParse(obj.ToString(), out res)) ? res : 0;
        }

        /// <summary>
        /// Converts each target parameter in ParameterFileContent1 in place and logs the outcome.
        /// For each parameter it resets the shared flags, asks HasPermutation for a mapping, reads
        /// the source parameter, and picks a value: the wizard choice, the rule result or the
        /// source value. List parameters are then checked against the target's ValueNames, and
        /// numbers against Min and Max. Afterwards, every source parameter not named by a log entry
        /// is logged as not mapped. Cancellation returns at the start of a parameter and skips that
        /// final pass.
        /// </summary>
        private static void sourcePropertyCollector(BackgroundWorker worker, CancelEventArgs e, string[] _exemptionFromWizard, string[] _exemptionFromNullReference, ConversionController.CurrentState state, ref bool IsValueCalculated, ref string cValueStr)
        {
            foreach (DriveParameter dprop in ParameterFileContent1.ParameterList)
            {
                // HasPermutation, the rule helpers and getValueForList change these statics, so
                // they are reset before each parameter.
                flagAIO = true;
                IsEnabledList = true;
                IsEmptyvalue800 = false;
                IsInvalid = false;
                isValuelistToValuelist = false;
                isPresentInDatabase = false;
                ConversionController.IsSetSourceGroupIndex = false;
                ParameterVisibleMode = VisibiltyMode.Visible;

                if (worker.CancellationPending == true)
                {
                    // Cancellation stops the loop here, so no output is written.
                    e.Cancel = true;
                    return;
                }

                // Adds one step per parameter until 90. Mapped parameters add 5 more at the end of
                // their block, without that cap.
                if (state.CurrentProgress < 90)
                {
                    state.CurrentProgress++;
                    worker.ReportProgress(state.CurrentProgress, state);
                    Thread.Sleep(2);
                }

                DriveParameter dpSource = new DriveParameter();

                string sourceDriveValue = string.Empty;
                string currentParameterName = string.Empty;
                IsValueCalculated = false;
                cValueStr = string.Empty;
                object ruleResult = null;

                // The address is passed unpadded, so group 3 index 5 becomes "3" and "5".
                if (HasPermutation(dprop.Group.ToString(CultureInfo.InvariantCulture), dprop.Index.ToString(CultureInfo.InvariantCulture)))
                {
                    // The source address comes from GlobalProperties and may have been redirected
                    // by GetReferedparameter. Convert.ToInt16 accepts padded text such as "03".
                    dpSource = ParameterFileParser.GetParameterValueFromSource(Convert.ToInt16(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), Convert.ToInt16(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture));
                    if (dpSource != null)
                    {
                        currentParameterName = dpSource.Name != null ? dpSource.Name : string.Empty;
                        // ParserLib adjusts the source parameter for the drive before its value is
                        // used. The matching ParserLib reset after the conversion branches runs
                        // only for parameters that reach the end of this block, not for those left
                        // early by continue.
                        ruleResult = ParserLib.DwpACS550Parser.ACS550_UpdateSourceParamIndexforNegativeIndex(ParameterFileContent1.DriveProperties.Name, dpSource, ruleResult);
                    }
                    else
                    {
                        currentParameterName = "--";
                    }

                    string groupIndexSourceDrive = FormatParameter(GlobalProperties.OldGroupId, GlobalProperties.OldIndexId);
                    string groupIndexDestinationDrive = FormatParameter(GlobalProperties.NewGroupId, GlobalProperties.NewIndexId);

                    // In wizard mode, the value chosen in the wizard session is used and no rule
                    // runs here. With no choice, the value stays empty and the parameter is logged
                    // as failed.
                    if (GlobalProperties.Wizard == true)
                    {
                        if (!string.IsNullOrEmpty(WizardValue1))
                        {
                            sourceDriveValue = WizardValue1;
                        }
                    }
                    else if (!string.IsNullOrEmpty(_RuleScript))
                    {

                        // A Hidden result skips the parameter without a log entry. A non-null
                        // result marks the value as rule-produced, so an unmapped list value can
                        // be kept as it is.
                        object scriptResult = executeRuleScript(_RuleScript);
                        if (ParameterVisibleMode == VisibiltyMode.Hidden)
                            continue;
                        if (scriptResult != null)
                        {
                            sourceDriveValue = scriptResult.ToString();
                            isValuelistToValuelist = true;
                        }
                        else
                        {
                            sourceDriveValue = string.Empty;
                        }

                        // When the rule redirected the source address, the logged parameter name
                        // is taken from the redirected source parameter.
                        if (ConversionController.IsSetSourceGroupIndex)
                        {
                            DriveParameter driveParameter = ParameterFileParser.GetParameterValueFromSource(int.Parse(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), int.Parse(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture));
                            currentParameterName = driveParameter != null ? driveParameter.Name : string.Empty;
                        }

                    }
                    else
                    {
                        sourceDriveValue = dpSource != null ? dpSource.Value.ToString() : string.Empty;
                    }

                    // Empty values are not written; each branch logs a failure. The branches
                    // differ only in the source address shown: NotAvailable when the address is
                    // missing or "00.00", the unpadded form such as "3.5" when Value fell back to
                    // the target, and otherwise the formatted address.
                    if (string.IsNullOrEmpty(sourceDriveValue))
                    {
                        if (_exemptionFromNullReference.Contains(groupIndexSourceDrive) && !_groupFlag26)
                        {
                            ConversionController.SetLogInformation(currentStatus: MainWindow.LocalizeText("Failed"), currentGroupIndex800: groupIndexSourceDrive, currentParameterName800: currentParameterName, currentValue800: "--", currentGroupIndex880: groupIndexDestinationDrive, currentValue880: "--", currentMessage: MainWindow.LocalizeText("EmptyValueError"));
                        }
                        else if ((groupIndexSourceDrive == "00.00") || groupIndexSourceDrive.Equals(MainWindow.LocalizeText("NotAvailable")))
                        {
                            ConversionController.SetLogInformation(currentStatus: MainWindow.LocalizeText("Failed"), currentGroupIndex800: MainWindow.LocalizeText("NotAvailable"), currentParameterName800: "--", currentValue800: "--", currentGroupIndex880: groupIndexDestinationDrive, currentValue880: "--", currentMessage: MainWindow.LocalizeText("EmptyValueError"));
                        }
                        else if (IsEmptyvalue800 == true)
                        {
                            ConversionController.SetLogInformation(currentStatus: MainWindow.LocalizeText("Failed"), currentGroupIndex800: (GlobalProperties.OldGroupId + "." + GlobalProperties.OldIndexId), currentParameterName800: currentParameterName, currentValue800: "--", currentGroupIndex880: groupIndexDestinationDrive, currentValue880: "--", currentMessage: MainWindow.LocalizeText("EmptyValueError"));
                        }
                        else
                        {
                            ConversionController.SetLogInformation(currentStatus: MainWindow.LocalizeText("Failed"), currentGroupIndex800: groupIndexSourceDrive, currentParameterName800: currentParameterName, currentValue800: "--", currentGroupIndex880: groupIndexDestinationDrive, currentValue880: "--", currentMessage: MainWindow.LocalizeText("EmptyValueError"));
                        }
                    }
                    else
                    {
                        double max880 = 0.0;
                        double min880 = 0.0;
                        OldValueName1 = string.Empty;
                        NewValueName1 = string.Empty;
                        string convertedValue = string.Empty;

                        // List parameters have three cases. In automatic mode with a list source,
                        // the value is mapped through ValueList. With a non-list source, the
                        // number is written directly. Otherwise, in wizard mode or with no source
                        // parameter, the value is used as given.
                        if (getListCount(dprop) > 0)
                        {
                            DriveParameter sourceParameter = ParameterFileParser.GetParameterValueFromSource(int.Parse(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), int.Parse(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture));
                            if (GlobalProperties.Automatic && !string.IsNullOrEmpty(sourceDriveValue) && sourceParameter != null && sourceParameter.ValueNames.Count > 0)
                            {
                                string listResult = getValueForList(sourceDriveValue);
                                // With a rule-produced value, no mapping result and no ValueList
                                // row, the rule's number is kept and named from the target list.
                                // OldValueName1 is then the source list name of the source's own
                                // value.
                                if (isValuelistToValuelist && listResult.Equals("") && !isPresentInDatabase)
                                {
                                    convertedValue = sourceDriveValue;
                                    try
                                    {
                                        ValueListItem newItem;
                                        if (sourceDriveValue.ToLower().Equals("invalid"))
                                        {
                                            newItem = dprop != null ? dprop.ValueNames.Find(x => x.Value == uint.Parse(dprop.Value.ToString())) : null;
                                        }
                                        else
                                        {
                                            newItem = dprop != null ? dprop.ValueNames.Find(x => x.Value == uint.Parse(sourceDriveValue)) : null;
                                        }
                                        NewValueName1 = newItem != null ? newItem.Name : string.Empty;
                                    }
                                    catch
                                    {
                                    }

                                    DriveParameter oldParameter = ParameterFileParser.GetParameterValueFromSource(int.Parse(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), int.Parse(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture));
                                    if (oldParameter != null)
                                    {
                                        uint value;
                                        OldValueName1 = uint.TryParse(oldParameter.Value.ToString(), out value) ? GetOldValueName(oldParameter.ValueNames, value) : string.Empty;
                                    }
                                }
                                else
                                {
                                    convertedValue = listResult;
                                }
                            }
                            else if (!string.IsNullOrEmpty(sourceDriveValue) && sourceParameter != null && sourceParameter.ValueNames.Count <= 0)
                            {
                                // A non-list source writes its text straight into the target value
                                // and leaves convertedValue empty, so it is logged through the
                                // successful branch below, which shows the raw source value.
                                // "invalid" instead marks the parameter invalid and keeps the
                                // target value. A non-numeric value throws in uint.Parse before
                                // the write; the exception is swallowed and the target stays
                                // unchanged.
                                try
                                {
                                    ValueListItem newItem;
                                    if (sourceDriveValue.ToLower() == "invalid")
                                    {
                                        newItem = dprop != null ? dprop.ValueNames.Find(x => x.Value == uint.Parse(dprop.Value.ToString())) : null;
                                        NewValueName1 = newItem != null ? newItem.Name : string.Empty;
                                        IsInvalid = true;
                                    }
                                    else
                                    {
                                        newItem = dprop != null ? dprop.ValueNames.Find(x => x.Value == uint.Parse(sourceDriveValue)) : null;
                                        NewValueName1 = newItem != null ? newItem.Name : string.Empty;
                                        dprop.Value = sourceDriveValue;
                                    }
                                    OldValueName1 = sourceParameter.Value.ToString();
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                // In wizard mode, or when the source parameter is missing, the
                                // value is taken as a target list number and only named here.
                                convertedValue = sourceDriveValue;
                                DriveParameter targetParameter = ParameterFileContent1.ParameterList.Find(x => x.Group == int.Parse(GlobalProperties.NewGroupId, CultureInfo.InvariantCulture) && x.Index == int.Parse(GlobalProperties.NewIndexId, CultureInfo.InvariantCulture));
                                if (!string.IsNullOrEmpty(convertedValue))
                                {
                                    ValueListItem newItem = targetParameter != null ? dprop.ValueNames.Find(x => x.Value == uint.Parse(convertedValue, CultureInfo.InvariantCulture)) : null;
                                    NewValueName1 = newItem != null ? newItem.Name : string.Empty;
                                }

                                DriveParameter oldParameter = ParameterFileParser.GetParameterValueFromSource(int.Parse(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), int.Parse(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture));
                                if (oldParameter != null)
                                {
                                    uint value;
                                    OldValueName1 = uint.TryParse(oldParameter.Value.ToString(), out value) ? GetOldValueName(oldParameter.ValueNames, value) : string.Empty;
                                }
                            }

                            // An invalid list value is logged as a warning and the target keeps
                            // its value. continue also skips the progress step and the ParserLib
                            // reset.
                            if (IsInvalid)
                            {
                                SetLogInformation(MainWindow.LocalizeText("Warning"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("InvalidSouceValue"));
                                continue;
                            }

                            groupIndexSourceDrive = FormatParameter(GlobalProperties.OldGroupId, GlobalProperties.OldIndexId);

                            if (!string.IsNullOrEmpty(convertedValue))
                            {
                                uint listValue;
                                if (string.IsNullOrEmpty(OldValueName1))
                                {
                                    OldValueName1 = "--";
                                }
                                // When GetReferedparameter cleared flagAIO, the option value (0)
                                // replaces the converted value.
                                if (!flagAIO)
                                {
                                    convertedValue = TempSourceParameterValue.ToString();
                                }
                                // A value without a target list name is logged as invalid.
                                // Otherwise it must parse as uint and exist in the target list to
                                // be written. Example: with list {0 "Off", 1 "On"}, "1" is named
                                // "On" and written, while "7" has no name and is logged as
                                // InvalidValue.
                                bool isListValue = uint.TryParse(convertedValue, out listValue);
                                if (string.IsNullOrEmpty(NewValueName1))
                                {
                                    NewValueName1 = "--";
                                    SetLogInformation(MainWindow.LocalizeText("Failed"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("InvalidValue"));
                                }
                                else if (isListValue)
                                {
                                    if (dprop.ValueNames.Exists(x => x.Value.Equals(listValue)))
                                    {
                                        object previousValue = dprop.Value;
                                        dprop.Value = listValue;
                                        // The log message separates three cases: an unchanged
                                        // target (NoChange), a value with no source list name
                                        // (ChangeByUser), and a regular mapping
                                        // (SuccesfulConversion). Equals compares boxed objects, so
                                        // a previous value stored as a type other than uint does
                                        // not count as unchanged.
                                        if (OldValueName1.Equals("--") && previousValue.Equals(dprop.Value))
                                        {
                                            SetLogInformation(MainWindow.LocalizeText("Succesful"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("NoChange"));
                                        }
                                        else if (OldValueName1.Equals("--"))
                                        {
                                            SetLogInformation(MainWindow.LocalizeText("Succesful"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("ChangeByUser"));
                                        }
                                        else
                                        {
                                            SetLogInformation(MainWindow.LocalizeText("Succesful"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("SuccesfulConversion"));
                                        }
                                    }
                                    else
                                    {
                                        SetLogInformation(MainWindow.LocalizeText("Failed"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("ValueIsOutOfRange"));
                                    }
                                }
                                else if (sourceDriveValue.ToLower().Equals("invalid"))
                                {
                                    SetLogInformation(MainWindow.LocalizeText("Warning"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("InvalidSouceValue"));
                                }
                                else
                                {
                                    SetLogInformation(MainWindow.LocalizeText("Failed"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("InvalidValue"));
                                }
                            }
                            else if (sourceParameter != null && sourceParameter.ValueNames.Count <= 0)
                            {
                                // No converted value from a non-list source means the value was
                                // already written above, so the raw source value is logged as
                                // converted.
                                SetLogInformation(MainWindow.LocalizeText("Succesful"), groupIndexSourceDrive, currentParameterName, sourceParameter.Value != null ? sourceParameter.Value.ToString() : string.Empty, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("SuccesfulConversion"));
                            }
                            else
                            {
                                // No converted value from a list source means the target keeps its
                                // value. A warning then names the target's current list entry, and
                                // any new name found earlier replaces it.
                                ValueListItem currentItem = dprop != null ? dprop.ValueNames.Find(x => x.Value == uint.Parse(dprop.Value.ToString())) : null;
                                string currentName = currentItem != null ? currentItem.Name : string.Empty;
                                OldValueName1 = string.IsNullOrEmpty(OldValueName1) ? "--" : OldValueName1;
                                NewValueName1 = string.IsNullOrEmpty(NewValueName1) ? currentName : NewValueName1;
                                SetLogInformation(MainWindow.LocalizeText("Warning"), groupIndexSourceDrive, currentParameterName, OldValueName1, groupIndexDestinationDrive, NewValueName1, MainWindow.LocalizeText("ValueNotAvailable"));
                            }
                        }
                        else
                        {
                            // Numeric parameters are written only when Min and Max both parse and
                            // the number lies between them, bounds included. Example: with Min 0
                            // and Max 100, "55.5" is accepted and written as 55.5, and "150" is
                            // rejected as out of range. A Min or Max that is null or not a number
                            // sends every value to the invalid branches.
                            bool isValueMax = dprop.Max != null ? double.TryParse(dprop.Max.ToString(), out max880) : false;
                            bool isValueMin = dprop.Min != null ? double.TryParse(dprop.Min.ToString(), out min880) : false;
                            double oldValue;

                            // When flagAIO is false, a referenced option has replaced the value
                            // with TempSourceParameterValue.
                            if (((ConversionController.flagAIO) ? double.TryParse(sourceDriveValue, out oldValue) : double.TryParse(ConversionController.TempSourceParameterValue.ToString(), out oldValue)) && isValueMax && isValueMin)
                            {
                                if ((oldValue >= min880) && (oldValue <= max880))
                                {
                                    double oldValue880 = Convert.ToDouble(dprop.Value);
                                    dprop.Value = oldValue;

                                    // Without a source address, the log shows NotAvailable. It
                                    // reports NoChange when the target already held the number,
                                    // and ChangeByUser otherwise.
                                    if (groupIndexSourceDrive.Equals(MainWindow.LocalizeText("NotAvailable")))
                                    {
                                        if (IsValueCalculated)
                                        {
                                            ConversionController.SetLogInformation(MainWindow.LocalizeText("Succesful"),
                                                                                    groupIndexSourceDrive,
                                                                                    currentParameterName,
                                                                                    OldValueName1,
                                                                                    groupIndexDestinationDrive,
                                                                                    NewValueName1,
                                                                                    MainWindow.LocalizeText("ChangeByUser"));
                                        }
                                        else if (oldValue880.Equals(oldValue))
                                        {
                                            ConversionController.SetLogInformation(MainWindow.LocalizeText("Succesful"),
                                                                                    MainWindow.LocalizeText("NotAvailable"),
                                                                                    "--",
                                                                                    "--",
                                                                                    groupIndexDestinationDrive,
                                                                                    oldValue.ToString(CultureInfo.CurrentCulture),
                                                                                    MainWindow.LocalizeText("NoChange"));
                                        }
                                        else
                                        {
                                            ConversionController.SetLogInformation(MainWindow.LocalizeText("Succesful"),
                                                                                    MainWindow.LocalizeText("NotAvailable"),
                                                                                    "--",
                                                                                    "--",
                                                                                    groupIndexDestinationDrive,
                                                                                    oldValue.ToString(CultureInfo.CurrentCulture),
                                                                                    MainWindow.LocalizeText("ChangeByUser"));
                                        }
                                    }
                                    else if (IsValueCalculated)
                                    {
                                        ConversionController.SetLogInformation(MainWindow.LocalizeText("Succesful"),
                                                                                groupIndexSourceDrive,
                                                                                currentParameterName,
                                                                                cValueStr,
                                                                                groupIndexDestinationDrive,
                                                                                oldValue.ToString(CultureInfo.CurrentCulture),
                                                                                MainWindow.LocalizeText("SuccesfulConversion"));
                                    }
                                    else
                                    {
                                        // The old value is shown by its source list name when the
                                        // source is a list parameter, and as the raw source value
                                        // otherwise. With no source parameter, a warning is logged
                                        // even though the value was written.
                                        DriveParameter parameter = ParameterFileParser.GetParameterValueFromSource(int.Parse(GlobalProperties.OldGroupId, CultureInfo.InvariantCulture), int.Parse(GlobalProperties.OldIndexId, CultureInfo.InvariantCulture));
                                        uint value;
                                        if (parameter != null && parameter.ValueNames.Count > 0)
                                        {
                                            OldValueName1 = uint.TryParse(parameter.Value.ToString(), out value) ? GetOldValueName(parameter.ValueNames, Convert.ToUInt32(value, CultureInfo.InvariantCulture)) : string.Empty;
                                        }

                                        if (dpSource != null && !(OldValueName1.Equals("")))
                                        {
                                            ConversionController.SetLogInformation(MainWindow.LocalizeText("Succesful"),
                                                                        groupIndexSourceDrive,
                                                                        currentParameterName,
                                                                        OldValueName1,
                                                                        groupIndexDestinationDrive,
                                                                        oldValue.ToString(CultureInfo.CurrentCulture),
                                                                        MainWindow.LocalizeText("SuccesfulConversion"));
                                        }
                                        else if (dpSource != null && OldValueName1.Equals(""))
                                        {
                                            ConversionController.SetLogInformation(MainWindow.LocalizeText("Succesful"),
                                                                        groupIndexSourceDrive,
                                                                        currentParameterName,
                                                                        dpSource.Value.ToString(),
                                                                        groupIndexDestinationDrive,
                                                                        oldValue.ToString(CultureInfo.CurrentCulture),
                                                                        MainWindow.LocalizeText("SuccesfulConversion"));
                                        }
                                        else
                                        {
                                            ConversionController.SetLogInformation(MainWindow.LocalizeText("Warning"),
                                                                        groupIndexSourceDrive,
                                                                        currentParameterName,
                                                                        "--",
                                                                        groupIndexDestinationDrive,
                                                                        oldValue.ToString(CultureInfo.CurrentCulture),
                                                                        MainWindow.LocalizeText("ValueNotAvailable"));
                                        }
                                    }
                                }
                                else
                                {
                                    ConversionController.SetLogInformation(MainWindow.LocalizeText("Failed"),
                                                                        groupIndexSourceDrive,
                                                                        currentParameterName,
                                                                        sourceDriveValue,
                                                                        groupIndexDestinationDrive,
                                                                        oldValue.ToString(CultureInfo.CurrentCulture),
                                                                        MainWindow.LocalizeText("ValueIsOutOfRange"));
                                }
                            }
                            else if (sourceDriveValue.ToLower() == "invalid")
                            {
                                // For "invalid" the TryParse above failed, so oldValue is 0 and
                                // the destination column shows 0. The source column shows
                                // dpSource's raw value.
                                SetLogInformation(MainWindow.LocalizeText("Warning"),
                                                    groupIndexSourceDrive,
                                                    currentParameterName,
                                                    dpSource.Value.ToString(),
                                                    groupIndexDestinationDrive,
                                                    oldValue.ToString(CultureInfo.CurrentCulture),
                                                    MainWindow.LocalizeText("InvalidSouceValue"));
                            }
                            else
                            {
                                ConversionController.SetLogInformation(MainWindow.LocalizeText("Failed"),
                                                                     groupIndexSourceDrive,
                                                                     currentParameterName,
                                                                     sourceDriveValue,
                                                                     groupIndexDestinationDrive,
                                                                     "--",
                                                                    MainWindow.LocalizeText("InvalidValue"));
                            }
                        }
                    }
                    // Resets the wrong negative value to 0 as Negative index's result value.
                    ruleResult = ParserLib.DwpACS550Parser.ACS550_ResetNegativeIndexParam(dpSource, ruleResult);
                    //Update next progress
                    state.CurrentProgress = state.CurrentProgress + 5;
                    worker.ReportProgress(state.CurrentProgress, state);
                }
            }

            // Final pass: every source parameter from ParameterFileParser not already named in a
            // log entry is logged as not mapped. The entry shows its list name, its raw value, or
            // the ReadProtected text when the value is empty. Addresses are matched as exact
            // strings in the "GG.II" form.
            notConverted = ParameterFileParser.GetSourceParameterList();

            allGroupIndex880 = new List<string>();

            for (var i = 0; i <= GlobalProperties.LogInfoList.Count() - 1; i++)
            {
                allGroupIndex880.Add(GlobalProperties.LogInfoList[i].GroupIndexSourceDrive);
            }

            foreach (var cg in allGroupIndex880)
            {
                notConverted.RemoveAll(p => p.GroupIndexSourceDrive.Equals(cg));
            }

            for (var i = 0; i <= notConverted.Count - 1; i++)
            {
                OldValueName1 = string.Empty;
                // The address is split at the dot and parsed back to numbers, so "03.05" gives 3
                // and 5.
                string[] paramiter = notConverted[i].GroupIndexSourceDrive.Split(new char[] { '.' });
                DriveParameter driveParameter = ParameterFileParser.GetParameterValueFromSource(int.Parse(paramiter[0]), int.Parse(paramiter[1]));
                if (driveParameter != null && driveParameter.ValueNames.Count > 0)
                {
                    uint value;
                    OldValueName1 = uint.TryParse(driveParameter.Value.ToString(), out value) ? GetOldValueName(driveParameter.ValueNames, Convert.ToUInt32(value, CultureInfo.InvariantCulture)) : string.Empty;
                }

                if (notConverted[i].ValueSourceDrive.Equals(""))
                {
                    ConversionController.SetLogInformation(MainWindow.LocalizeText("NotMapped"), notConverted[i].GroupIndexSourceDrive, driveParameter.Name, MainWindow.LocalizeText("ReadProtected"), "--", "--", MainWindow.LocalizeText("NotGoneForConversion"));
                }
                else if (OldValueName1.Equals(""))
                {
                    ConversionController.SetLogInformation(MainWindow.LocalizeText("NotMapped"), notConverted[i].GroupIndexSourceDrive, driveParameter.Name, notConverted[i].ValueSourceDrive, "--", "--", MainWindow.LocalizeText("NotGoneForConversion"));
                }
                else
                {
                    ConversionController.SetLogInformation(MainWindow.LocalizeText("NotMapped"), notConverted[i].GroupIndexSourceDrive, driveParameter.Name, OldValueName1, "--", "--", MainWindow.LocalizeText("NotGoneForConversion"));
                }
            }
        }

        /// <summary>
        /// One RefParameterOptions row: the redirected source group and index, and the value copied
        /// into TempSourceParameterValue.
        /// </summary>
        private struct SourceParameter
        {
            public int Group;

            public int Index;

            public int DefaultValue;
        }

        #endregion Methods

        #region Inner Classes

        /// <summary>
        /// Progress payload passed as userState to ReportProgress. GenerateOutputFile and
        /// sourcePropertyCollector share one instance, so CurrentProgress keeps growing across both
        /// phases.
        /// </summary>
        internal class CurrentState
        {
            //State
            public int CurrentProgress;

            public string AcceptanceStatus = string.Empty;
        }

        /// <summary>
        /// Rule-controlled visibility of the current parameter. Hidden makes the caller skip the
        /// parameter.
        /// </summary>
        public enum VisibiltyMode
        {
            Nothing,Visible,Hidden
        }
        enum caption
        {

          ID=0 , GID=1

        }
        #endregion Inner Classes

        /// <summary>
        /// First ReferenceParameters row for a mapping. Its ID selects RefParameterOptions rows,
        /// and Group/Index address the source parameter whose value picks the option.
        /// </summary>
        private class ReferenceParameter
        {
            public int Group;
            public long ID;
            public int Index;
        }

        #region "Functions used in RunScript"
        /// <summary>
        /// Parses hexadecimal text into a long, so "1F" gives 31. Convert.ToInt64 with base 16 also
        /// accepts a 0x prefix, and invalid text throws FormatException into the running script.
        /// </summary>
        public static object HexToDecimalConvert(object value)
        {

            return Convert.ToInt64(value.ToString(), 16);
        }
        /// <summary>
        /// Returns the source parameter's current Value at the "group.index" argument, converted by
        /// ConvertType, without the fallback that Value applies. Parts that are not numbers parse
        /// as 0. An argument without a dot, or an address that is not found, gives null.
        /// </summary>
        public static object MaxValue(object parameter)
        {
            object maxValue = null;
            string[] paramarray = parameter.ToString().Split('.');
            if (paramarray != null && paramarray.Length > 1)
            {
                int iParamgroup;
                int.TryParse(paramarray[0], out iParamgroup);
                int iparamIndex;
                int.TryParse(paramarray[1], out iparamIndex);

                var dp = ParameterFileParser.GetParameterValueFromSource(iParamgroup, iparamIndex);
                if (dp != null)
                {
                    maxValue = ConvertType(dp.Value, dp.Type);
                }
            }
            return maxValue;
        }
        /// <summary>
        /// Returns the raw Value of the target parameter at the "group.index" argument from
        /// ParameterFileContent1, or null.
        /// </summary>
        public static object MaxValueX80(object parameter)
        {
            object maxValue = null;
            string[] paramarray = parameter.ToString().Split('.');
            if (paramarray != null && paramarray.Length > 1)
            {
                int iParamgroup;
                int.TryParse(paramarray[0], out iParamgroup);
                int iparamIndex;
                int.TryParse(paramarray[1], out iparamIndex);

                var dp = ParameterFileContent1.ParameterList.Find(x => x.Group == iParamgroup && x.Index == iparamIndex);
                if (dp != null)
                {
                    maxValue = dp.Value;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Same lookup as MaxValue: the source parameter's converted current Value, or null.
        /// </summary>
        public static object MinValue(object parameter)
        {
            object minValue = null;

            string[] paramarray = parameter.ToString().Split('.');
            var paramgroup = 0;
            var paramIndex = 0;
            if (paramarray != null && paramarray.Length > 1)
            {
                int.TryParse(paramarray[0], out paramgroup);
                int.TryParse(paramarray[1], out paramIndex);

                var dp = ParameterFileParser.GetParameterValueFromSource(paramgroup, paramIndex);
                if (dp != null)
                {
                    minValue = ConvertType(dp.Value, dp.Type);
                }
            }
            return minValue;
        }

        /// <summary>
        /// Returns the Min of the target parameter at the "group.index" argument, or null when the
        /// argument has no dot or no such parameter exists.
        /// </summary>
        public static object MinValueX80(object parameter)
        {
            object minValue = null;
            string[] paramarray = parameter.ToString().Split('.');

            if (paramarray != null && paramarray.Length > 1)
            {
                int iparamGroup;
                int.TryParse(paramarray[0], out iparamGroup);
                int paramIndex;
                int.TryParse(paramarray[1], out paramIndex);

                var dp = ParameterFileContent1.ParameterList.Find(x => x.Group == iparamGroup && x.Index == paramIndex);
                if (dp != null)
                {
                    minValue = dp.Min;
                }
            }
            return minValue;
        }
        /// <summary>
        /// Sets one character of binaryValue, counting positions from the right with 0 as the
        /// lowest bit, and returns the 16-bit pattern as a short. Example: from all zeros,
        /// SetBit(1, 0) gives "0000000000000001" = 1, and a following SetBit(1, 3) gives
        /// "0000000000001001" = 9. bitPosition must be a boxed int from 0 to 15. A value that is
        /// not a string of 0s and 1s still changes binaryValue but returns null.
        /// </summary>
        public static object SetBit(object value, object bitPosition)
        {
            Regex _regexForValue = new Regex("^[01]{1,32}$", RegexOptions.Compiled);
            object ruleResult = null;

            var test1 = binaryValue.Remove(binaryValue.Length - 1 - ((int)bitPosition), 1);

            binaryValue = test1.Insert(test1.Length - ((int)bitPosition), value.ToString());
            if (_regexForValue.IsMatch(value.ToString()))
            {
                // Convert.ToInt16 with base 2 reads the pattern as two's complement, so
                // "1000000000000000" gives -32768.
                ruleResult = Convert.ToInt16(binaryValue, 2);
            }
            return ruleResult;
        }
        /// <summary>
        /// Hides the current parameter when the argument names it and visibility is the bool false.
        /// Any other call with a dotted argument makes it visible. The address is compared as text
        /// with the unpadded GlobalProperties ids, so 3.5 matches group 3 index 5 while 03.05 does
        /// not. The visibility argument is returned unchanged.
        /// </summary>
        public static object SetParameterVisibilty(object parameter, object visibilty)
        {
            string[] paramarray = parameter.ToString().Split('.');
            string group = null;
            string index = null;
            if (paramarray != null && paramarray.Length > 1)
            {
                group = paramarray[0];
                index = paramarray[1];
                if (GlobalProperties.NewGroupId.Equals(@group) && GlobalProperties.NewIndexId.Equals(index) && visibilty.Equals(false))
                {
                    ParameterVisibleMode = VisibiltyMode.Hidden;
                }
                else if (GlobalProperties.NewGroupId.Equals(@group) && GlobalProperties.NewIndexId.Equals(index) && visibilty.Equals(true))
                {
                    ParameterVisibleMode = VisibiltyMode.Visible;
                }
                else
                {
                    ParameterVisibleMode = VisibiltyMode.Visible;
                }

            }
            return visibilty;
        }

        /// <summary>
        /// Redirects the source address of the current parameter to the given group and index. It
        /// also turns off the ValueList translation in getValueForList and flags the redirect for
        /// the caller, then returns null.
        /// </summary>
        public static object SetSourceGroupIndex(object Group, object Index)
        {
            GlobalProperties.OldGroupId = Group.ToString();
            GlobalProperties.OldIndexId = Index.ToString();
            IsEnabledList = false;
            IsSetSourceGroupIndex = true;
            return null;
        }

        /// <summary>
        /// Returns the source parameter's current Value at the "group.index" argument, converted by
        /// ConvertType. When nothing numeric is found, meaning null or text that ConvertType left
        /// unchanged, it falls back to ValueX80 for the current target address and sets
        /// IsEmptyvalue800. Example: a Fixed16 value "12.5" returns 12.5, while a text value "abc"
        /// equals its own string form and triggers the fallback.
        /// </summary>
        public static object Value(object parameter)
        {
            object value880 = null;
            string[] paramarray = parameter.ToString().Split('.');
            var paramgroup = 0;
            var paramIndex = 0;
            if (paramarray != null && paramarray.Length > 1)
            {
                int.TryParse(paramarray[0], out paramgroup);
                int.TryParse(paramarray[1], out paramIndex);

                var dp = ParameterFileParser.GetParameterValueFromSource(paramgroup, paramIndex);
                if (dp != null)
                {
                    value880 = ConvertType(dp.Value, dp.Type);

                }
            }
            string oldValue = Convert.ToString(value880);
            if (value880 == null || value880.Equals(oldValue))
            {
                value880 = ValueX80("\"" + GlobalProperties.NewGroupId + "." + GlobalProperties.NewIndexId + "\"");
                IsEmptyvalue800 = true;
            }

            return value880;
        }
        /// <summary>
        /// Returns the raw Value of the target parameter at the "group.index" argument in
        /// ParameterFileContent1. Returns null when the argument has no dot or no such parameter
        /// exists.
        /// </summary>
        public static object ValueX80(object parameter)
        {
            object value880 = null;
            string[] paramarray = parameter.ToString().Split('.');
            if (paramarray != null && paramarray.Length > 1)
            {
                int paramgroup;
                int.TryParse(paramarray[0], out paramgroup);
                int paramIndex;
                int.TryParse(paramarray[1], out paramIndex);

                var dp = ParameterFileContent1.ParameterList.Find(x => x.Group == paramgroup && x.Index == paramIndex);
                if (dp != null)
                {
                    value880 = dp.Value;
                }
            }
            return value880;
        }
        /// <summary>
        /// For every listed type, numeric text becomes a double, so "1500" becomes 1500.0. Text
        /// that does not parse, and any type not listed, is returned unchanged. Bit values also try
        /// long when the double parse fails. double.TryParse uses the current culture, so the
        /// accepted decimal separator follows it.
        /// </summary>
        private static object ConvertType(object value, DriveParameterType valueType)
        {
            object convertedValue = null;
            double cvtVal800;

            switch (valueType)
            {
                case DriveParameterType.Bit:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    else
                    {
                        long cvtVal_x;
                        if (long.TryParse(value.ToString(), out cvtVal_x))
                            convertedValue = cvtVal_x;
                    }
                    break;
                case DriveParameterType.BitString:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.DecLong:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.DecWord:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Fixed16:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Fixed32:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Fixed8:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.FloatLong:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.FloatWord:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.HexLong:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.HexWord:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Latin1:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.MaskedDecWord:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Signed:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Unsigned:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.SignedShort:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.UnsignedShort:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.SignedLong:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.UnsignedLong:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Password:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Date:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.Time:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                case DriveParameterType.DateAndTime:
                    if (double.TryParse(value.ToString(), out cvtVal800))
                    {
                        convertedValue = Convert.ToDouble(cvtVal800);
                    }
                    break;

                default:
                    convertedValue = value;
                    break;
            }
            if (convertedValue != null)
            {
                return convertedValue;
            }
            return value;
        }

        #endregion "Functions used in RunScript"
    }
}
