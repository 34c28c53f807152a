/*
 * Holds one drive parameter's description and offline value in plain settable properties, with no
 * logic or validation.
 */
using Core.Lib.BaseClass;
using System.Collections.Generic;

namespace Core.Modules.CustomParameterBrowser
{
    public class CustomParameterDTO
    {
        public int DisplayDecimals { get; set; }
        public string DriveAddress { get; set; }
        public int Group { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Both this and the string OfflineValue hold the offline value, and nothing here keeps the
        /// two in step.
        /// </summary>
        public object OfflineObjectValue { get; set; }
        public string OfflineValue { get; set; }
        public string ParameterType { get; set; }
        public DriveParameterType Type { get; set; }
        public List<ValueListItem> ValueNames { get; set; }
        public bool IsBluetoothDrive { get; set; }
    }
}
