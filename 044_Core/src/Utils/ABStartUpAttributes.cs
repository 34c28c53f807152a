using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Core.Lib.Interface;

namespace Core.Utils
{
    /// <summary>
    /// class to tract what to do at program startup - specifically for opening a directory with backup files
    /// </summary>
    public class ABStartUpAttributes : IABStartUpAttributes
    {
        /// <summary>
        /// file system member
        /// </summary>
        private IFileSystem _fileSystem;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="fileSystem">IFileSystem interface</param>
        public ABStartUpAttributes(IFileSystem fileSystem)
        {
            // These defaults mean startup in Normal mode targeting all drives, with no locations
            // and no parameter files, until a file is parsed.
            _fileSystem = fileSystem;
            ABStartUpGiven = false;
            IsActive = false;
            StartUpMode = ABStartUpMode.Normal;
            TargetDriveId = string.Empty;
            TargetDriveIdType = ABTargetDriveIdType.All;
            ParameterFileOpenLocation = string.Empty;
            ParameterFileSaveLocation = string.Empty;
            ParameterFiles = new List<string>();
        }

        /// <summary>
        /// was the directory given via the command line or can we use our default value
        /// </summary>
        public bool ABStartUpGiven { get; set; }

        /// <summary>
        /// usual InstanceIdentifier as given by LogXbx tool e.g. CustomerLine15
        /// </summary>
        public string InstanceIdentifier { get; set; }

        /// <summary>
        /// Is the startup of the program to handle AB files active
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// directory used to look up the parameter files
        /// </summary>
        public string ParameterFileOpenLocation { get; set; }

        /// <summary>
        /// List of parameter files that can be loaded from the given ParameterFileOpenLocation
        /// </summary>
        public List<string> ParameterFiles { get; set; }

        /// <summary>
        /// directory where the parameter files are saved
        /// </summary>
        public string ParameterFileSaveLocation { get; set; }

        /// <summary>
        /// How should the application startup
        /// </summary>
        public ABStartUpMode StartUpMode { get; set; }

        /// <summary>
        /// Target drive ID
        /// </summary>
        public string TargetDriveId { get; set; }

        /// <summary>
        /// type of target drive ID
        /// </summary>
        public ABTargetDriveIdType TargetDriveIdType { get; set; }

        /// <summary>
        /// This is a fixed caption for error notifications, and the setter ignores any value
        /// assigned to it.
        /// </summary>
        public string TitleNotification
        {
            get { return "Exception in AB Startup"; }
            private set { }
        }

        /// <summary>
        /// parses an ab startup file and sets the member variables accordingly
        /// </summary>
        /// <param name="filepath">full absolute filepath</param>
        /// <returns>true if successul</returns>
        public bool ParseABStartupFile(string filepath, out string message, ICustomLogger logger)
        {
            bool success = false;
            FileStream fileStream = null;
            ABStartUpXMLFileItem item = null;
            string errMessage = "Exception in AB Startup during method ProcessStartArguments()! ";

            if (_fileSystem.File.Exists(filepath))
            {
                try
                {
                    // This opens the file directly rather than through _fileSystem. Only the
                    // Exists check above goes through the abstraction, so a mocked file system
                    // cannot supply the content.
                    fileStream = new FileStream(filepath, FileMode.Open);

                    XmlSerializer xs = new XmlSerializer(typeof(ABStartUpXMLFileItem));
                    XmlReader xr = XmlReader.Create(fileStream);
                    item = (ABStartUpXMLFileItem)xs.Deserialize(xr);
                    success = true;
                }
                catch (Exception e)
                {
                    // Any open or XML error is reported through message. The property values set
                    // before this call are left unchanged.
                    errMessage = errMessage + "File parsing aborted: " + e.Message;
                    success = false;
                }
                finally
                {
                    if (fileStream != null)
                    {
                        // clean up
                        fileStream.Close();
                    }
                }
            }
            else
            {
                // A missing file gives no detail beyond the generic prefix in errMessage.
                success = false;
            }

            if (success)
            {
                // This runs before the null check on item, so it is only reached when
                // deserialization succeeded. The save location must name an existing directory, or
                // the whole file is rejected and IsActive stays false.
                if (!IsParameterFileLocationValid(item))
                {
                    // The save location is cleared on rejection, while the other properties keep
                    // their earlier values.
                    ParameterFileSaveLocation = string.Empty;
                    message = "Parameterfile save location missmatch";
                    return false;
                }

                if (item != null)
                {
                    ParameterFileSaveLocation = item.ParameterFileSaveLocation;

                    if (!string.IsNullOrEmpty(item.ParameterFileOpenLocation))
                    {
                        ParameterFileOpenLocation = item.ParameterFileOpenLocation;
                    }
                    else
                    {
                        // With no open location given, files are opened from the save location,
                        // which has already been checked to exist.
                        ParameterFileOpenLocation = item.ParameterFileSaveLocation;
                    }

                    switch (item.StartUpMode)
                    {
                        // The comparison is exact and case-sensitive. Any other value, including a
                        // missing one, selects Normal.
                        case "Magnodrive":
                        {
                            StartUpMode = ABStartUpMode.Magnodrive;
                            break;
                        }
                        default:
                        {
                            StartUpMode = ABStartUpMode.Normal;
                            break;
                        }
                    }

                    //Set target drive ID type
                    if (string.IsNullOrEmpty(item.TargetDriveId))
                    {
                        TargetDriveId = string.Empty;
                        TargetDriveIdType = ABTargetDriveIdType.All;
                    }
                    else if (item.TargetDriveId.StartsWith("[") && item.TargetDriveId.EndsWith("]"))
                    {
                        // Brackets mark line scope and are stripped, so "[Line15]" yields
                        // TargetDriveId "Line15". A value of just "[]" yields an empty id with
                        // LineScope. A single "[" matches both StartsWith and EndsWith, so
                        // Substring(1, -1) throws, and nothing here catches it.
                        TargetDriveId = item.TargetDriveId.Substring(1, item.TargetDriveId.Length - 2);
                        TargetDriveIdType = ABTargetDriveIdType.LineScope;
                    }
                    else if (item.TargetDriveId.StartsWith("{") && item.TargetDriveId.EndsWith("}"))
                    {
                        // Braces mark a unit backup and are stripped the same way: "{Drive3}"
                        // yields "Drive3" with UnitBackup. A lone "{" throws just as a lone "["
                        // does.
                        TargetDriveId = item.TargetDriveId.Substring(1, item.TargetDriveId.Length - 2);
                        TargetDriveIdType = ABTargetDriveIdType.UnitBackup;
                    }
                    else
                    {
                        // Any other non-empty id, with no bracket or brace pair, is dropped and
                        // the scope falls back to all drives.
                        TargetDriveId = string.Empty;
                        TargetDriveIdType = ABTargetDriveIdType.All;
                    }

                    // A missing identifier clears any earlier value, so a stale instance name is
                    // not carried over.
                    if (!string.IsNullOrEmpty(item.InstanceIdentifier))
                    {
                        InstanceIdentifier = item.InstanceIdentifier;
                    }
                    else
                    {
                        InstanceIdentifier = string.Empty;
                    }

                    if (!string.IsNullOrEmpty(ParameterFileOpenLocation) && !string.IsNullOrEmpty(item.ParameterFiles))
                    {
                        // Split never returns an empty array, so the Length == 0 branch below is
                        // never taken. "a.par;;b.par" gives three entries, and the empty one
                        // becomes the directory path plus a trailing backslash, which File.Exists
                        // reports as false.
                        string[] abStartUpFileExtensions = item.ParameterFiles.Split(';');

                        if (abStartUpFileExtensions.Length == 0)
                        {
                            ParameterFiles.Clear();
                        }
                        else
                        {
                            string verLocPar = string.Empty;

                            int count = 0;

                            while (count < abStartUpFileExtensions.Length)
                            {
                                string ext = abStartUpFileExtensions[count];
                                count++;

                                // Each entry is joined with a backslash, so entries are file names
                                // relative to the open location. Only files that exist are kept;
                                // missing ones are skipped without any message.
                                verLocPar = ParameterFileOpenLocation + "\\" + ext;

                                if (_fileSystem.File.Exists(verLocPar))
                                {
                                    // Entries are appended to the existing list. Parsing a second
                                    // file adds to the files already found rather than replacing
                                    // them.
                                    ParameterFiles.Add(verLocPar);
                                }
                            }
                        }
                    }
                }

                // IsActive is only ever set to true here. A later failed parse does not reset it.
                IsActive = success;
                message = string.Empty;
                return success;
            }
            else
            {
                message = errMessage;
                return success;
            }
        }

        /// <summary>
        /// DO NOT USE FROM OUTSIDE THIS CLASS!!
        /// checks if the save location for the parameter files is valid
        /// </summary>
        /// <param name="item">startup file item</param>
        /// <returns>true if the location is valid</returns>
        private bool IsParameterFileLocationValid(ABStartUpXMLFileItem item)
        {
            if (string.IsNullOrEmpty(item.ParameterFileSaveLocation))
            {
                return false;
            }

            if (_fileSystem.Directory.Exists(item.ParameterFileSaveLocation))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
