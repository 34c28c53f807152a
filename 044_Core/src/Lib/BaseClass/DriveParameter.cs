/*
 * Plain serializable record for one drive parameter: ids tying it to a drive and a
 * ParameterViewModel, its index, unit, name and type, and its value and default value, each kept
 * in an interpreted and a raw form. The value fields are dynamic, so no type is checked when they
 * are assigned.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OfflineModules.ValueListItemSelector;
using Core.Services.TraceService;
using Core.Utils;
using GarrotroCommWrapper;

namespace Core.Lib.BaseClass
{
    [Serializable]
    public class DriveParameter
    {
        #region Attributes and Properties

        public int ID { get; set; }
        public int DriveID { get; set; }
        public int ParameterViewModelID { get; set; }
        public string Unit { get; set; }
        public int ParameterIndex { get; set; }

        public string Name { get; set; }
        public dynamic Value { get; set; }
        public dynamic DefaultValue { get; set; }
        public dynamic RawDefaultValue { get; set; }
        public dynamic RawValue { get; set; }

        public DriveParameterType Type { get; set; }

        #endregion

        #region Methods



        #endregion

        #region Custom Serialisation
        #endregion
    }
}
