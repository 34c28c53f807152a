using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;

namespace EDSExporter
{
    /// <summary>
    ///     POCO to save all the data that constitutes an EDS header.
    /// </summary>
    public class EdsHeaderData
    {
        private string dateFormat = "MM-dd-yyyy";

        private readonly List<string> headerAttributes = new List<string>
        {
            "minAdapterVersion",
            "maxAdapterVersion",
            "drive",
            "application",
            "option",
            "minFirmwareVersion",
            "maxFirmwareVersion"
        };

        /// <summary>
        /// Captured once when the object is created, so every date and time field shows the same
        /// instant, and later calls do not advance it.
        /// </summary>
        private DateTime now = DateTime.Now;
        private string timeFormat = "HH:mm:ss";

        /// <summary>
        ///     Gets or sets the application.
        ///     Does it make sense to have anything else besides Standard in the EDS export?
        ///     Included for InterActions sake.
        /// </summary>
        /// <value>
        ///     The application.
        /// </value>
        public string Application { get; set; }

        /// <summary>
        ///     Gets or sets the created by.
        /// </summary>
        /// <value>
        ///     The created by.
        /// </value>
        public string CreatedBy { get; set; }

        /// <summary>
        ///     Gets the creation date.
        /// </summary>
        /// <value>
        ///     The creation date.
        /// </value>
        public string CreationDate
        {
            get { return now.ToString(dateFormat); }
        }

        /// <summary>
        ///     Gets the creation time.
        /// </summary>
        /// <value>
        ///     The creation time.
        /// </value>
        public string CreationTime
        {
            get
            {
                // A new DateTimeFormatInfo is culture-invariant, so the time separator does not
                // follow the machine culture.
                var dtInfo = new DateTimeFormatInfo();
                return now.ToString(timeFormat, dtInfo);
            }
        }

        /// <summary>
        ///     Gets or sets the date format string.
        /// </summary>
        /// <value>
        ///     The date format string.
        /// </value>
        public string DateFormatString
        {
            get { return dateFormat; }
            set { dateFormat = value; }
        }

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>
        ///     The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        ///     Gets or sets the name of the device - Only used for IEC Exports
        /// </summary>
        /// <value>
        ///     The name of the device.
        /// </value>
        public string DeviceName { get; set; }

        /// <summary>
        ///     Gets or sets the drive.
        ///     The drive designation ie. ACS880
        /// </summary>
        /// <value>
        ///     The drive.
        /// </value>
        public string Drive { get; set; }

        /// <summary>
        ///     Gets or sets the extra description.
        ///     Used for InterAction only
        /// </summary>
        /// <value>
        ///     The extra description.
        /// </value>
        public string ExtraDescription { get; set; }

        /// <summary>
        ///     Gets or sets the name of the file.
        /// </summary>
        /// <value>
        ///     The name of the file.
        /// </value>
        public string FileName { get; set; }

        /// <summary>
        ///     Gets or sets the file version major.
        /// </summary>
        /// <value>
        ///     The file version major.
        /// </value>
        public string FileVersionMajor { get; set; }

        /// <summary>
        ///     Gets or sets the file version minor.
        /// </summary>
        /// <value>
        ///     The file version minor.
        /// </value>
        public string FileVersionMinor { get; set; }

        /// <summary>
        ///     Gets or sets the firmware version.
        /// </summary>
        /// <value>
        ///     The firmware version.
        /// </value>
        public string FirmwareVersion { get; set; }

        /// <summary>
        ///     The attributes that always must be limiting for a given option
        /// </summary>
        public List<string> GetHeaderAttributes
        {
            get { return headerAttributes; }
        }

        /// <summary>
        ///     Gets the modification date.
        /// </summary>
        /// <value>
        ///     The modification date.
        /// </value>
        public string ModificationDate
        {
            get { return CreationDate; }
        }

        /// <summary>
        ///     Gets the modification time.
        /// </summary>
        /// <value>
        ///     The modification time.
        /// </value>
        public string ModificationTime
        {
            get { return CreationTime; }
        }

        /// <summary>
        ///     Gets the modified by.
        /// </summary>
        /// <value>
        ///     The modified by.
        /// </value>
        public string ModifiedBy
        {
            get { return CreatedBy; }
        }

        /// <summary>
        ///     Gets or sets the option.
        /// </summary>
        /// <value>
        ///     The option.
        /// </value>
        public string Option { get; set; }

        /// <summary>
        ///     Gets or sets the option version major.
        /// </summary>
        /// <value>
        ///     The option version major.
        /// </value>
        public string OptionVersionMajor { get; set; }

        /// <summary>
        ///     Gets or sets the option version minor.
        /// </summary>
        /// <value>
        ///     The option version minor.
        /// </value>
        public string OptionVersionMinor { get; set; }

        /// <summary>
        ///     Gets or sets the product code.
        ///     Used for IEC exports only
        /// </summary>
        /// <value>
        ///     The product code.
        /// </value>
        public string ProductCode { get; set; }

        /// <summary>
        ///     Gets or sets the time format string.
        /// </summary>
        /// <value>
        ///     The time format string.
        /// </value>
        public string TimeFormatString
        {
            get { return timeFormat; }
            set { timeFormat = value; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [use16 bit file name].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [use16 bit file name]; otherwise, <c>false</c>.
        /// </value>
        public bool Use16BitFileName { get; set; }

        /// <summary>
        ///     Checks the specified element for allowed attributes based on adapter and firmware revision
        /// </summary>
        /// <param name="el">The element.</param>
        /// <returns>True if element is accepted or false if not</returns>
        public bool attributeCheck(XElement el)
        {
            var hasDrive = false;
            var appVal = string.Empty;
            var optVal = string.Empty;
            if (el.Attribute("drive") != null)
            {
                var driveVal = el.Attribute("drive").Value;
                if (!driveVal.Equals(Drive, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                hasDrive = true;
            }

            if (el.Attribute("application") != null)
            {
                appVal = el.Attribute("application").Value;
                if (!appVal.Equals(Application, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            if (el.Attribute("option") != null)
            {
                optVal = el.Attribute("option").Value;
                if (!optVal.Equals(Option, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            // Firmware limits are checked only when the element names a drive. Option version
            // limits are checked on every element.
            if (hasDrive && !checkFirmwareVersion(el))
            {
                return false;
            }

            return checkOptionVersion(el);
        }

        /// <summary>
        ///     Checks all headerattributes present on node for matching against version information
        /// </summary>
        /// <param name="el">The element to check</param>
        /// <param name="nodesToRemove">List of elements that shall be removed</param>
        public void checkHeaderNodes(XElement el, List<XElement> nodesToRemove)
        {
            //check element if it has header attributes
            if (el != null)
            {
                if (attributeCheck(el))
                {
                    if (el.HasElements)
                    {
                        foreach (var node in el.Elements())
                        {
                            checkHeaderNodes(node, nodesToRemove);
                        }
                    }
                }
                else
                {
                    nodesToRemove.Add(el);
                }
            }
        }

        /// <summary>
        ///     Checks the element for header attributes.
        /// </summary>
        /// <param name="el">The element to check.</param>
        /// <returns>True if it has attributes, false if else.</returns>
        public bool containsHeaderAttributes(XElement el)
        {
            var result = false;
            if (el.HasAttributes)
            {
                foreach (var att in GetHeaderAttributes)
                {
                    if (el.Attribute(att) != null)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     Creates the name of the file for EDS files.
        /// </summary>
        /// <param name="extension">The specific extension for the device.</param>
        /// <returns>
        ///     The exact filename
        /// </returns>
        public string CreateFileName(string extension)
        {
            var sb = new StringBuilder();
            var res = string.Empty;
            if (Use16BitFileName)
            {
                res = "16bit_";
            }

            if (!string.IsNullOrWhiteSpace(Drive))
            {
                sb.Append(Drive);
            }

            if (!string.IsNullOrWhiteSpace(Application))
            {
                sb.Append("_" + Application);
            }

            if (!string.IsNullOrWhiteSpace(FirmwareVersion))
            {
                sb.Append("_" + FirmwareVersion);
            }

            if (!string.IsNullOrWhiteSpace(Option))
            {
                sb.Append("_" + Option);
            }

            if (!string.IsNullOrWhiteSpace(OptionVersionMajor))
            {
                sb.Append("_" + OptionVersionMajor);
            }

            if (!string.IsNullOrWhiteSpace(OptionVersionMinor))
            {
                sb.Append("." + OptionVersionMinor);
            }

            if (!string.IsNullOrWhiteSpace(ExtraDescription))
            {
                sb.Append("_" + ExtraDescription);
            }

            if (!string.IsNullOrWhiteSpace(res))
            {
                sb.Append("_" + res);
            }
            else
            {
                sb.Append("_");
            }

            sb.AppendFormat("filerev{0}.{1}.{2}", FileVersionMajor, FileVersionMinor, extension);
            return sb.ToString();
        }

        public string FillHeaderData(string header)
        {
            var items = GetItems();
            var sb = new StringBuilder(header);
            foreach (var item in items)
            {
                var searchStr = item.Key;
                var replaceStr = item.Value;
                sb.Replace(searchStr, replaceStr);
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Removes the specified headerattributes from the element
        /// </summary>
        /// <param name="el">The element to remove attributes from.</param>
        public void removeHeaderAttributes(XElement el)
        {
            if (el.HasAttributes)
            {
                foreach (var att in GetHeaderAttributes)
                {
                    var xat = el.Attribute(att);
                    if (xat != null)
                    {
                        xat.Remove();
                    }
                }
            }
        }

        private bool checkFirmwareVersion(XElement el)
        {
            var result = true;
            if (!string.IsNullOrWhiteSpace(FirmwareVersion))
            {
                //Convert string to an integer array for comparison.
                var firmVer = FirmwareVersion.TrimStart(new char[] {'v'}).Split(new char[] {'.'});
                if (el.Attribute("minFirmwareVersion") != null)
                {
                    var minFirm = el.Attribute("minFirmwareVersion").Value.Split(new char[] {'.'});
                    // Only the shorter number of parts is compared. Example: firmware 2.1.3
                    // against a minimum of 2.1 compares 2.1 with 2.1.
                    var minLength = Math.Min(minFirm.Length, firmVer.Length);
                    var firmInt = convertStringArrayToInt(firmVer, minLength);
                    var minVal = convertStringArrayToInt(minFirm, minLength);
                    if (firmInt == -1 || minVal == -1 || firmInt < minVal)
                    {
                        result = false;
                    }
                }

                if (el.Attribute("maxFirmwareVersion") != null)
                {
                    var maxFirm = el.Attribute("maxFirmwareVersion").Value.Split(new char[] {'.'});
                    var minLength = Math.Min(maxFirm.Length, firmVer.Length);
                    var firmInt = convertStringArrayToInt(firmVer, minLength);
                    var maxVal = convertStringArrayToInt(maxFirm, minLength);
                    if (firmInt == -1 || maxVal == -1 || firmInt > maxVal)
                    {
                        result = false;
                    }
                }
            }
            else
            {
                // With no firmware version set, any element that names a drive is rejected.
                result = false;
            }

            return result;
        }

        private bool checkOptionVersion(XElement el)
        {
            var result = true;
            if (!string.IsNullOrWhiteSpace(OptionVersionMajor))
            {
                //Convert string to an short for comparison.
                int major = int.Parse(OptionVersionMajor);
                int minor = string.IsNullOrWhiteSpace(OptionVersionMinor) ? 0 : int.Parse(OptionVersionMinor);
                int optVer = (256*major) + minor;
                if (el.Attribute("minAdapterVersion") != null)
                {
                    var minOpt = el.Attribute("minAdapterVersion").Value.Split(new char[] {'.'});
                    // Adapter limits need at least two parts and only the first two are used,
                    // which matches the packing above.
                    var minVal = convertStringArrayToInt(minOpt, 2);
                    if (minVal == -1 || optVer < minVal)
                    {
                        result = false;
                    }
                }

                if (el.Attribute("maxAdapterVersion") != null)
                {
                    var maxOpt = el.Attribute("maxAdapterVersion").Value.Split(new char[] {'.'});
                    var maxVal = convertStringArrayToInt(maxOpt, 2);
                    if (maxVal == -1 || optVer > maxVal)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Packs up to four parts into one int, one byte per part with the most significant part
        /// first. Example: ["2","11"] with length 2 gives 523. It returns -1 for a length outside
        /// 1..4 or for too few parts.
        /// </summary>
        private int convertStringArrayToInt(string[] array, int length)
        {
            var result = 0;

            if (length > 0 && length <= 4)
            {
                if (array.Length >= length)
                {
                    for (var i = 0; i < length; i++)
                    {
                        result = result + (int.Parse(array[i]) << ((length - 1 - i)*8));
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///     Gets the items that are used in the headertemplate
        /// </summary>
        /// <returns>
        ///     Dictionary with search string as the key and the value to replace with as the value
        /// </returns>
        private Dictionary<string, string> GetItems()
        {
            var result = new Dictionary<string, string>
            {
                {"%@filename@%", FileName},
                {"%@createdby@%", CreatedBy},
                {"%@modifiedby@%", ModifiedBy},
                {"%@creationdate@%", CreationDate},
                {"%@modificationdate@%", ModificationDate},
                {"%@creationtime@%", CreationTime},
                {"%@modificationtime@%", ModificationTime},
                {"%@description@%", Description},
                {"%@fileversionmajor@%", FileVersionMajor},
                {"%@fileversionminor@%", FileVersionMinor},
                {"%@optionversionmajor@%", OptionVersionMajor},
                {"%@optionversionminor@%", OptionVersionMinor},
                {"%@application@%", Application},
                {"%@productcode@%", ProductCode},
                {"%@drive@%", Drive},
                {"%@devicename@%", DeviceName}
            };
            return result;
        }
    }
}
