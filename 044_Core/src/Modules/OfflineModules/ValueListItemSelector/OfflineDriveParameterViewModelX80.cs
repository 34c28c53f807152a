/*
 * Offline variant of the X80 parameter view model that adds a NoBackUp flag and sets the parameter
 * type straight on its DriveParameter.
 */
using System;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Utils;
using GarrotroCommWrapper;

namespace Core.Modules.OfflineModules.ValueListItemSelector
{
    public class OfflineDriveParameterViewModelX80 : ParameterViewModelX80
    {
        public bool NoBackUp { get; set; }

        public override void setType(DriveParameterType type)
        {
            this.DriveParameter.Type = type;
        }
    }
}
