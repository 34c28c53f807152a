/*
 * Holds one parameter row for the wizard: the source value, the destination group index and value,
 * a value to set, a default, numeric Min and Max bounds, and an optional pick list with its chosen
 * item. Every member is a plain settable property with no validation.
 */
using System.Collections.Generic;
using Core.Lib.BaseClass;

namespace ParameterConverter.Model
{
    public class WizardParameterInfo
    {
        public string GroupIndex800
        {
            get;
            set;
        }
        public string ParName
        {
            get;
            set;
        }
        public string Unit
        {
            get;
            set;
        }
        public string SourceDriveParameterValue
        {
            get;
            set;
        }
        public string GroupIndexDestinationDrive
        {
            get;
            set;
        }
        public string ValueDestinationDrive
        {
            get;
            set;
        }
        public string SetValue
        {
            get;
            set;
        }
        public string DefaultValue
        {
            get;
            set;
        }
        public string GroupName
        {
            get;
            set;
        }
        public double Min
        {
            get;
            set;
        }
        public double Max
        {
            get;
            set;
        }
        public int GroupId
        {
            get;
            set;
        }
        /// <summary>
        /// SelectValue is independent of ValueList; nothing here keeps it one of the list's items.
        /// </summary>
        public ValueListItem SelectValue
        {
            get;
            set;
        }
        public List<ValueListItem> ValueList
        {
            get;
            set;
        }
        public bool IsList
        {
            get;
            set;
        }
        public bool IsInvalid
        {
            get;
            set;
        }
        /// <summary>
        /// ValueList starts as an empty list so items can be added at once, though a caller can
        /// still assign null to it.
        /// </summary>
        public WizardParameterInfo()
        {
            ValueList = new List<ValueListItem>();
        }
    }
}
