/*
 * Wraps one drive parameter of an offline X80 drive for the parameter browser. It packs an
 * instance number into the index, tests for default values with a small tolerance, and sets values
 * through the offline drive. Both value setters follow the same order: write the value, flag the
 * parameter-set macro, clear IsDummy, ask the drive whether the parameter system changed, notify,
 * then set IsDummy again if a parameter-set value is back at its default. On any exception IsDummy
 * is restored and the error is logged. Internal helpers let a loader fill in the list entries,
 * type and unit of the underlying DriveParameter.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Modules.ParameterBrowser.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace Core.Modules.OfflineModules.OfflineDrive
{
   public class OfflineDriveParameterViewModelX80 : ParameterViewModelACSX80
    {

        #region Base X80 overrides

        public string FamilyName;
        public int RestoreType;

        /// <summary>
        /// isDummy goes to IsDummy and alwaysCopy to the field exposed by AlwaysCopy; the parameter
        /// itself is handled by the base class.
        /// </summary>
        public OfflineDriveParameterViewModelX80(IDriveParameter parameter, bool isDummy = false, bool alwaysCopy = false) : base(parameter)
        {
            IsDummy = isDummy;
            this.alwaysCopy = alwaysCopy;
        }

        /// <summary>
        /// Description text of the parameter from the drive's language files, and its text id.
        /// </summary>
        public string DescriptionToolTip { get; set; }

        public int DescriptionId { get; set; }

        public override int Index
        {
            get
            {
                // A positive instance number goes into the upper 16 bits. For example,
                // Parameter.Index 5 with instance 2 gives 5 + (2 << 16) = 131077. A null or zero
                // instance returns the plain index.
                if (UniqueInstanceNumber.HasValue && UniqueInstanceNumber > 0)
                {
                    return Parameter.Index + ((int)UniqueInstanceNumber.Value << 16);
                }
                return Parameter.Index;
            }
            // Writes the raw index without packing, and only when the parameter is a
            // DriveParameter; any other parameter ignores the write.
            set
            {
                if (Parameter is DriveParameter param)
                {
                    param.Index = value;
                }
            }
        }

        public override bool IsAtDefault
        {
            get
            {
                // Signals always count as being at their default.
                if (Parameter.IsSignal)
                {
                    return true;
                }

                return Math.Abs((double)(Convert.ToDouble(Parameter.Value, NumberFormatInfo.InvariantInfo) -
                     Convert.ToDouble(Parameter.DefaultValue, NumberFormatInfo.InvariantInfo))) < 3e-06;
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
        }


        public bool NoBackUp { get; set; }

            public override Dictionary<string, ParameterViewModel> ParameterMapSetValues
        {
            get
            {
                // Uses the packed Index. It returns null when the parent source is not an
                // OfflineDriveParameterSourceX80.
                return (ParentParameterSource as OfflineDriveParameterSourceX80)?.GetParameterSetMapValues(Group, Index);
            }
        }


        public override string Unit
        {
            get
            {
                return base.Unit;
            }
        }

        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Keeps the prior IsDummy so the catch block can restore it.
                bool isDummy = IsDummy;
                try
                {
                    string driveName = ParentParameterSource.DriveProperties.Name;

                    // Is null when the named drive is not an OfflineDriveX80; then the system
                    // check is skipped and notification always happens.
                    OfflineDriveX80 offlineDrive = OfflineDriveSelector.Instance.Server.GetDrive(driveName) as OfflineDriveX80;
                    bool notifyValue = true;

                    base.Value = value;

                    if (Parameter.ParameterSetIndex > 0)
                    {
                        (ParentParameterSource as OfflineDriveParameterSourceX80)?.SetMacroDirtyFlag(Parameter.ParameterSetIndex, true);
                    }

                    // Cleared before the check so that the default test below can set it again.
                    IsDummy = false;

                    if (offlineDrive != null)
                    {
                        // A true result suppresses the ValueAsObject notification. The call may
                        // also update UniqueInstanceNumber, which changes Index.
                        notifyValue = !offlineDrive.CheckParameterSystemChange(Parameter, ref UniqueInstanceNumber);
                    }

                    if (notifyValue)
                    {
                        OnPropertyChanged("ValueAsObject");
                    }

                    // Only parameter-set entries return to the dummy state when they are at their
                    // default.
                    if (Parameter.ParameterSetIndex > 0)
                    {
                        if (IsAtDefault)
                        {
                            IsDummy = true;
                        }

                        OnPropertyChanged("IsAtDefault");
                    }

                }
                catch (Exception ex)
                {
                    IsDummy = isDummy;
                    Logger.Instance.Error($"OfflineDriveParameterViewModelX80.Value: {ex.Message}");
                }
            }
        }

        public override object ValueAsObject
        {
            get
            {
                return Parameter.Value;
            }
            set
            {
                string driveName = string.Empty;
                OfflineDriveX80 offlineDrive = null;
                bool isDummy = IsDummy;

                try
                {
                    // Unlike the Value setter, the raw value is written and the macro is flagged
                    // before the drive lookup. A failing lookup therefore leaves the new value in
                    // place.
                    Parameter.Value = value;
                    if (Parameter.ParameterSetIndex > 0)
                    {
                        (ParentParameterSource as OfflineDriveParameterSourceX80)?.SetMacroDirtyFlag(Parameter.ParameterSetIndex, true);
                    }

                    driveName = ParentParameterSource.DriveProperties.Name;

                    offlineDrive = OfflineDriveSelector.Instance.Server.GetDrive(driveName) as OfflineDriveX80;
                    bool notifyValue = true;

                    IsDummy = false;

                    if (offlineDrive != null)
                    {
                        notifyValue = !offlineDrive.CheckParameterSystemChange(Parameter, ref UniqueInstanceNumber);
                    }

                    if (notifyValue)
                    {
                        // This setter also notifies PropertyName1 and PropertyName2, which the
                        // Value setter does not.
                        OnPropertyChanged("PropertyName1");
                        OnPropertyChanged("PropertyName2");
                        OnPropertyChanged("ValueAsObject");
                    }

                    if (Parameter.ParameterSetIndex > 0)
                    {
                        if (IsAtDefault)
                        {
                            IsDummy = true;
                        }

                        OnPropertyChanged("IsAtDefault");
                    }

                }
                catch (Exception ex)
                {
                    IsDummy = isDummy;
                    Logger.Instance.Error($"OfflineDriveParameterViewModelX80.ValueAsObject: {ex.Message}");
                }
            }
        }
            #endregion

        #region Private Fields
        private bool alwaysCopy = false;
        #endregion Private Fields

        #region Public Properties

        internal bool AlwaysCopy
        {
            get
            {
                return alwaysCopy;
            }
            set
            {
                alwaysCopy = value;
            }
        }
        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// A null list, or a parameter that is not a DriveParameter, leaves the parameter
        /// unchanged. Otherwise the list replaces any earlier one and marks the parameter as a
        /// list.
        /// </summary>
        internal void setParameterList(List<ValueListItem> lst)
        {
            if (Parameter is DriveParameter offlineParameter && lst != null)
            {
                offlineParameter.ParameterList = new ParameterList(lst.ToArray());
                offlineParameter.IsList = true;
            }
        }

        /// <summary>
        /// Only takes effect on a DriveParameter.
        /// </summary>
        internal void setType(DriveParameterType type)
        {
            if (Parameter is DriveParameter param)
            {
                param.Type = type;
            }
        }

        /// <summary>
        /// Sets UnitId on a DriveParameter; other parameter types ignore it.
        /// </summary>
        internal void setUnidID(int ID)
        {

            if (Parameter is DriveParameter param)
            {
                param.UnitId = ID;
            }

        }
        #endregion Internal Methods

    }
}
