/*
 * Holds the display and value details of one custom parameter as a plain data object. It is
 * normally filled from a CustomParameterDTO through the explicit conversion below, which copies
 * each shared property one to one.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;

namespace Core.Modules.CustomParameterBrowser
{
    public class ParameterData
    {
        public int DisplayDecimals { get; set; }

        public bool IsBluetoothDrive { get; set; }

        public string Name { get; set; }

        public object OfflineObjectValue { get; set; }

        public DriveParameterType ParameterType { get; set; }

        public List<ValueListItem> ValueNames { get; set; }

        /// <summary>
        /// Convert custom parameter DTO to drive parameter model
        /// </summary>
        /// <param name="input">CustomParameterDTO</param>
        public static explicit operator ParameterData(CustomParameterDTO input)
        {
            // A null DTO converts to null instead of throwing, so callers must check the result of
            // the cast.
            if (input == null)
            {
                return null;
            }
            var paramVM = new ParameterData();
            paramVM.Name = input.Name;
            paramVM.OfflineObjectValue = input.OfflineObjectValue;
            paramVM.ParameterType = input.Type;
            // Only the list reference is assigned, so this object and the DTO share one ValueNames
            // list.
            paramVM.ValueNames = input.ValueNames;
            paramVM.DisplayDecimals = input.DisplayDecimals;
            paramVM.IsBluetoothDrive = input.IsBluetoothDrive;
            return paramVM;
        }

        public ParameterData() { }
    }
}
