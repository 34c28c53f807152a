using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib;
using Core.Lib.Interface;
using System.Windows;
using DRAVEVIO.Drives.DriveBase.Uff;
using DRAVEVIO.Drives.DriveBase.Uff.Parameter;
using Core.Lib.Extension;
using DRAVEVIO.Drives.DriveBase.Uff.Download;
using log4net;
using Core.Modules.OfflineModules.Dialogs;
using Core.Lib.Constant;
using Core.Properties;
using Core.Lib.Util;
using Core.Modules.ParameterBrowser.Interface;

namespace Core.Modules.OfflineModules
{
    /// <summary>
    /// Chooses how much of an offline parameter file is downloaded to the drive.
    /// </summary>
    internal enum MacroDownLoadType
    {
        /// <summary>
        /// Only the macros will be loaded
        /// </summary>
        MacrosOnly,

        /// <summary>
        /// Everything will be loaded by starting from the Macros and then followed by other Sets of Parameters.
        /// </summary>
        FullRestore,
    }
}
