using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib;
using Core.Lib.Interface;
using System.Windows;
using log4net;
using Core.Properties;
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
