/*
 * Implements IDriveParameter as an inert placeholder that reads and writes nothing. Get-only
 * members such as DataInfo, EDSDataType, NativeDataType, UnitId and the raw default, minimum and
 * maximum are never assigned, so they keep their type defaults. Settable members hold whatever the
 * caller stores, without checks.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.CustomParameterBrowser
{
    /// <summary>
    /// Used to represent a parameter that does not exist on the drive and should not exist nor appear in the parameter browser.
    /// </summary>
    public class MissingParameter : IDriveParameter
    {
        #region Properties

        public string OpcAddress { get; }

        public bool BitMask { get; set; }

        public List<string> BitNames { get; set; }

        /// <summary>
        /// Reported as never changing, so code that polls changing values has nothing to do for
        /// this placeholder.
        /// </summary>
        public bool ContChanging => false;

        public uint DataInfo { get; }

        public object DefaultValue { get; set; }

        public int DisplayDecimals { get; set; }

        public int EDSDataType { get; }

        public int Group { get; set; }

        public int Index { get; set; }

        public bool IsAtDefault { get; set; }

        public bool IsList { get; set; }

        public bool IsLocked { get; set; }

        public bool IsReadOnlyWhenStartActive { get; set; }

        public bool IsSignal { get; set; }

        public bool IsSource { get; set; }

        public object Max { get; set; }

        public object Min { get; set; }

        public string Name { get; set; }

        public ParameterNativeDataType NativeDataType { get; }

        public bool NoCompare { get; set; }

        public bool Online { get; set; }

        public ParameterList ParameterList { get; set; }

        public int ParameterSetIndex { get; set; }

        public object RawDefaultValue { get; }
        public object RawMax { get; }
        public object RawMin { get; }
        public object RawValue { get; set; }

        public DriveParameterType Type { get; set; }

        public string Unit{ get; set; }

        public int UnitId { get; }

        public object Value { get; set; }

        public List<ValueListItem> ValueNames { get; set; }

        public bool WriteOnlyToDefaultValue { get; set; }

        /// <summary>
        /// Always reports success, so a write to this placeholder never shows as failed.
        /// </summary>
        public bool WriteResult => true;
        #endregion

        #region Methods

        /// <summary>
        /// No write error is ever recorded, so there is nothing to clear.
        /// </summary>
        public void ClearWriteError()
        { }

        /// <summary>
        /// Reads nothing from a drive; Value and RawValue keep whatever was last assigned.
        /// </summary>
        public void Refresh()
        { }

        /// <summary>
        /// Does not copy DefaultValue into Value, and IsAtDefault is left unchanged.
        /// </summary>
        public void SetToDefault()
        { }

        #endregion // Methods

        #region Constructors

        public MissingParameter()
        {
            // Only ValueNames is created empty here; BitNames stays null until a caller sets it.
            this.ValueNames = new List<ValueListItem>();
        }

        /// <summary>
        /// The address is kept in OpcAddress; with the parameterless constructor it stays null.
        /// </summary>
        public MissingParameter(string address) : this()
        {
            this.OpcAddress = address;
        }
        #endregion // Constructors

    }
}
