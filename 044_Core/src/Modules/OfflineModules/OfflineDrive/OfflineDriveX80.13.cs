using Core.Lib.Interface;
using System;
using System.ComponentModel.Composition;
using cfg = Core.Properties.Settings;
using System.Runtime.ExceptionServices;
using Core.Lib.BaseClass;
using System.Windows;
using Core.Lib;
using Ionic.Zip;
using DRAVEVIO.Drives.DriveBase;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using ActiproSoftware.Windows.Controls.Wizard;
using System.Timers;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IRadiusAuthenticatedDrive
    {
        /// <summary>
        /// Pairs a parameter group with an index. As a struct it is copied by value, and default
        /// equality compares both fields, so two instances with the same group and index count as
        /// equal.
        /// </summary>
        internal struct GrpIndex { public int Group; public int Index; }

        /// <summary>
        /// Like GrpIndex, but BlockGroup marks whether the group is written as a block rather than
        /// entry by entry.
        /// </summary>
        internal struct BlockGrpIndex { public int Group; public bool BlockGroup; public int Index; }
    }
}
