using System.Collections.Generic;
using System.Data;
using System.IO;
using ParameterConverter.Model;
using System.Linq;

namespace ParameterConverter.Common
{
    /// <summary>
    /// Process-wide state shared by all screens. Nothing here is synchronised, and values persist
    /// between conversions until they are overwritten.
    /// </summary>
    public static class GlobalProperties
    {
        /// <summary>
        /// The list properties have no initial value and stay null until assigned.
        /// </summary>
        private static List<Parameters> _AvailableParameters;
        private static List<WizardParameterInfo> _WizardParameterData;
        private static List<WizardParameterInfo> _ParameterDataSession;
        private static List<LogInfo> _LogInfoList;
        /// <summary>
        /// These back Automatic and Wizard. Setting either property to true clears the other, so at
        /// most one is true, but both can be false.
        /// </summary>
        static bool auto = false;
        static bool wizards = false;


        /// <summary>
        /// 800 DCFile content
        /// </summary>
        public static List<string> DwpFileContent { get; set; }

        /// <summary>
        /// xml Filecontent
        /// </summary>
        public static string XmlFileContent { get; set; }

        /// <summary>
        /// xml File Path
        /// </summary>
        public static string XmlFile { get; set; }

        /// <summary>
        /// WizardType : 800 or 880 based on the file opened
        /// </summary>
        public static string WizardType { get; set; }

        /// <summary>
        /// Input DCfile name from getofflinedata
        /// </summary>
        public static string InputDCFileName { get; set; }

        /// <summary>
        /// Input DCfile Path
        /// </summary>
        public static string InputDCFilePath { get; set; }

        /// <summary>
        /// OutPut DCfile Path
        /// </summary>
        public static string OutputFilePath { get; set; }

        /// <summary>
        /// OutPut DCfile Name
        /// </summary>
        public static string OutputFileName { get; set; }

        /// <summary>
        /// File extension of the OutPut DC file
        /// </summary>
        public static string OutputFileExtension { get; set; }

        /// <summary>
        /// File extension of the Input  file
        /// </summary>
        public static string InputFileExtension { get; set; }

        /// <summary>
        /// Name of the log file
        /// </summary>
        public static string LogFileName { get; set; }


        /// <summary>
        /// AvailableParameters For 880/800
        /// </summary>
        public static List<Parameters> AvailableParameters
        {
            get { return _AvailableParameters; }
            set { _AvailableParameters = value; }
        }

        /// <summary>
        /// WizardParameterData For 880/800
        /// </summary>
        public static List<WizardParameterInfo> WizardParameterData
        {
            get { return _WizardParameterData; }
            set { _WizardParameterData = value; }
        }


        /// <summary>
        /// Final Parameter Data with destination drive mandatory parameter values
        /// </summary>
        public static List<WizardParameterInfo> ParameterDataSession
        {
            get { return _ParameterDataSession; }
            set { _ParameterDataSession = value; }
        }

        /// <summary>
        /// Conversion log entries
        /// </summary>
        public static List<LogInfo> LogInfoList
        {
            get { return _LogInfoList; }
            set { _LogInfoList = value; }
        }

        /// <summary>
        /// SQL Lookup table
        /// </summary>
        public static DataTable LookupTable { get; set; }

        /// <summary>
        /// For getting XmlParameterChanges
        /// </summary>
        public static string XmlParameterChanges { get; set; }

        /// <summary>
        ///Old800 GroupId
        /// </summary>
        public static string OldGroupId { get; set; }

        /// <summary>
        /// Old880 IndexId/new800 GroupIndex
        /// </summary>
        public static string OldIndexId { get; set; }

        /// <summary>
        /// GroupId Value
        /// </summary>
        public static int SourceParameterValue { get; set; }

        /// <summary>
        /// New880 GroupId
        /// </summary>
        public static string NewGroupId { get; set; }

        /// <summary>
        /// New880 IndexId/880 GroupIndex
        /// </summary>
        public static string NewIndexId { get; set; }



        public static bool IsAcceptFile800 { get; set; }

        public static bool IsAcceptFile880 { get; set; }

        /// <summary>
        /// flag to enable Next button in Wizard mode
        /// </summary>
        public static bool IsEnableNext { get; set; }

        /// <summary>
        /// flag to enable Back button in Wizard mode
        /// </summary>
        public static bool IsEnableBack { get; set; }

        /// <summary>
        /// flag to enable display log button conversion log
        /// </summary>
        public static bool IsDisplayLog { get; set; }

        /// <summary>
        /// flag to if no database file
        /// </summary>
        public static bool DatabaseNotFoundError { get; set; }

        public static bool Automatic
        {
            get
            {

                return auto;
            }
            set
            {
                auto = value;
                // Setting Wizard to false does not call back into Automatic, so the two setters
                // cannot recurse.
                if (value)
                {
                    Wizard = false;
                }
            }
        }

        public static bool Wizard
        {
            get
            {
                return wizards;
            }
            set
            {
                wizards = value;
                // Mirrors Automatic: turning on step-by-step mode turns automatic mode off.
                if (value)
                {
                    Automatic = false;
                }
            }
        }


        public static int DestinationDriveDBVersionID { get; set; }
    }
}
