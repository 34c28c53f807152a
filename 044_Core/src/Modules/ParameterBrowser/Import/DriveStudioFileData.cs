/*
 * Bundles what a parse of a drive studio file produced: the parameter groups and the drive
 * properties, both set once in the constructor and read-only to callers.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.Import
{
    public class DriveStudioFileData
    {
        #region Constructor
        public DriveStudioFileData(List<IDriveParameterGroup> parameterGroupList, DriveProperties driveProperties)
        {
            this.ParameterGroupList = parameterGroupList;
            this.DriveProperties = driveProperties;
        }
        #endregion

        #region Public Properties
        public DriveProperties DriveProperties { get; private set; }

        public List<IDriveParameterGroup> ParameterGroupList { get; private set; }
        #endregion
    }
}
